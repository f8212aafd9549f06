using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BeldeVia.Training.ModelExtensions
{
    /// <summary>
    /// Feature values of the extension <see cref="NodeValues"/>
    /// </summary>
    public class NodeValues
    {
        private List<string> names;

        private Point position;

        private bool oriented;

        private double angle;

        private double size;

        public NodeValues(INode node)
        {
            names = node.Fielding;
            position = node.Position;
            oriented = node.Oriented;
            angle = node.Angle;
            size = node.Size;
        }


        public void Assign(INode node)
        {
            node.Fielding = names;
            node.Position = position;
            node.Oriented = oriented;
            node.Angle = angle;
            node.Size = size;
        }
    }

    /// <summary>
    /// Contains extension methods to the model tool.
    /// </summary>
    public static class ModelExtensions
    {
        /// <summary>
        /// Reorders the nodes of a model and adds a <see cref="IFeature.Name"/> (also known as fielding to each Node).
        ///
        /// </summary>
        /// <param name="model">Model tool</param>
        /// <remarks> Re-order nodes in a model so that nodes are sorted in reading order. Nodes that are on the same line get assigned the same field name.</remarks>
        public static void Reorder(this INodeModel model)
        {
            // Sorted Y positions; an empty model makes the array size below negative and throws.
            List<double> list = model.Nodes.Select((INode n) => n.Position.Y).OrderBy((double d) => (d)).ToList();
            double[] array = new double[list.Count - 1];
            for (int i = 0; i < list.Count - 1; i++)
            {
                array[i] = list[i + 1] - list[i];
            }

            // A gap larger than half the mean node size starts a new line; for example a mean size
            // of 20 splits lines at gaps over 10.
            double lineStep = model.Nodes.Average((INode n) => n.Size) / 2.0;
            List<double> breaks = new List<double>();
            for (int j = 0; j < array.Length; j++)
            {
                if (array[j] > lineStep)
                {
                    breaks.Add(list[j + 1]);
                }
            }

            // The sentinel ensures every Y finds a break greater than itself, so First never
            // throws.
            breaks.Add(double.MaxValue);
            var nodes = new List<INode>(model.Nodes);

            nodes.Sort(delegate (INode l, INode r)
            {
                // The first break above a node's Y identifies its line; nodes are ordered by line,
                // then by X.
                double num2 = breaks.First((double b) => b > l.Position.Y);
                double num3 = breaks.First((double b) => b > r.Position.Y);
                if (num2 != num3)
                {
                    return num2.CompareTo(num3);
                }
                else
                {
                    return l.Position.X.CompareTo(r.Position.X);
                }
            });
            // Values are captured before any assignment so that writing to a node never overwrites
            // data still to be read.
            List<NodeValues> nodeValues = nodes.Select((INode n) => new NodeValues(n)).ToList();
            for (int k = 0; k < nodeValues.Count; k++)
            {
                // The sorted values are written back into the existing nodes by position, so the
                // nodes stay in place and only their contents move.
                nodeValues[k].Assign(model.Nodes[k]);
            }
        }

        /// <summary>
        /// This will set the nodes as being key points that are found in almost each image. This can increase speed and quality of the model tool.
        /// </summary>
        /// <param name="model">Model tool</param>
        /// <param name="database">Database that is used to extract the feature information from</param>
        /// <param name="labeled">If true the labeled matches are extracted else the normal matches are used.</param>
        /// <param name="matchThreshold">All matches below this threshold are ignored. </param>
        /// <param name="searchSpace">If true, search space will be optimized</param>
        /// <param name="nodeFielding">If true, node fielding will be optimized</param>
        /// <param name="nodePosition">If true, node position will be optimized</param>
        /// <param name="nodeOrientation">If true, node orientation will be optimized</param>
        public static void Optimize(this INodeModel model, IBlueDatabase database, bool labeled, double matchThreshold, bool searchSpace, bool nodeFielding, bool nodePosition, bool nodeOrientation)
        {
            string filter = String.Format(CultureInfo.InvariantCulture,
                                          "match{0}[{1}]/score > {2}",
                                          labeled ? "!" : "",
                                          model.Name,
                                          matchThreshold);

            var sortedViewKeys = database.List(filter);

            if (sortedViewKeys.Count == 0)
            {
                throw new InvalidOperationException(String.Format(Extensions.Properties.Resources.NoMatchesFoundToOptimizeModel0, model.Name));
            }

            int num = 0;
            var list2 = new List<List<string>>();
            var list3 = new List<Vector>();
            var list4 = new List<Vector>();
            var list5 = new List<double[]>();
            foreach (INode node in model.Nodes)
            {
                // There is one accumulator per node; match features are assumed to share the
                // model's node order and count.
                list3.Add(new Vector(0.0, 0.0));
                list4.Add(new Vector(0.0, 0.0));
                list2.Add(new List<string>());
            }

            foreach (SortedViewKey sortedViewKey in sortedViewKeys)
            {
                IBlueView blueView = database.GetMarking(sortedViewKey).Views[sortedViewKey.Index];
                var models = labeled ? ((IBlueLabeledView)blueView).LabeledMatches : blueView.Matches;
                foreach (INodeModelMatch item in models.OfType<INodeModelMatch>())
                {
                    list5.Add(new double[6]
                    {
                        item.Orientation,
                        item.Scale,
                        item.AspectRatio,
                        item.Shear,
                        item.Position.X / (double)blueView.Size.Width,
                        item.Position.Y / (double)blueView.Size.Height
                    });

                    Matrix matrix = item.Pose;
                    // The inverse pose maps feature positions back into model coordinates before
                    // they are averaged.
                    matrix.Invert();
                    for (int i = 0; i < item.Features.Count; i++)
                    {
                        IFeature feature = item.Features[i];
                        if (feature.Name != "")
                        {
                            list2[i].Add(feature.Name);
                        }

                        list3[i] += (Vector)matrix.Transform(feature.Position);
                        // Angles are averaged as unit vectors so that values near plus or minus pi
                        // do not cancel out.
                        list4[i] += matrix.Transform(new Vector(Math.Cos(feature.Angle), Math.Sin(feature.Angle)));

                        num++;
                    }
                }
            }

            Interval[] array = new Interval[6];
            for (int j = 0; j < 6; j++)
            {
                // Each range starts at the first match, which exists because an empty view list
                // has already thrown.
                array[j] = new Interval(list5[0][j], list5[0][j]);
            }

            foreach (double[] item2 in list5)
            {
                for (int k = 0; k < 6; k++)
                {
                    array[k].Extend(item2[k]);
                }
            }

            for (int l = 0; l < 6; l++)
            {
                // Rounding to four decimals removes float noise before snapping; for example
                // 1.00000001 becomes 1.0 instead of ceiling to 1.05.
                array[l].Upper = Math.Round(array[l].Upper * 10000.0) * 0.0001;
                array[l].Lower = Math.Round(array[l].Lower * 10000.0) * 0.0001;
                // Angle snaps outward to 5 degrees and the other parameters to 0.05; for example a
                // scale of 0.93 to 1.02 becomes 0.90 to 1.05.
                double num2 = ((l > 0) ? 0.05 : 5.0.DegreesToRadians());
                array[l].Upper = Math.Ceiling(array[l].Upper / num2) * num2;
                array[l].Lower = Math.Floor(array[l].Lower / num2) * num2;
            }

            if (searchSpace)
            {
                model.SearchSpace.Angle = array[0];
                model.SearchSpace.Scale = array[1];
                model.SearchSpace.AspectRatio = array[2];
                model.SearchSpace.Shear = array[3];
                model.SearchSpace.X = array[4];
                model.SearchSpace.Y = array[5];
            }

            for (int m = 0; m < (model.Nodes as IModelItemList<INode>).Count; m++)
            {
                INode node2 = (model.Nodes as IModelItemList<INode>)[m];
                if (nodeFielding)
                {
                    node2.Fielding = list2[m];
                }

                if (nodePosition)
                {
                    // Dividing by the view count, not the match count, assumes one match per view.
                    node2.Position = (Point)(list3[m] / (double)sortedViewKeys.Count);
                }

                if (nodeOrientation && node2.Oriented)
                {
                    Vector vector = list4[m] / (double)sortedViewKeys.Count;
                    node2.Angle = Math.Atan2(vector.Y, vector.X);
                }
            }
        }
    }
}
