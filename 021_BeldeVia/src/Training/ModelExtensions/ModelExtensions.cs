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
            List<double> sortedY = model.Nodes.Select((INode n) => n.Position.Y).OrderBy((double d) => (d)).ToList();
            double[] gaps = new double[sortedY.Count - 1];
            for (int i = 0; i < sortedY.Count - 1; i++)
            {
                gaps[i] = sortedY[i + 1] - sortedY[i];
            }

            // A gap larger than half the mean node size starts a new line; for example a mean size
            // of 20 splits lines at gaps over 10.
            double lineStep = model.Nodes.Average((INode n) => n.Size) / 2.0;
            List<double> breaks = new List<double>();
            for (int j = 0; j < gaps.Length; j++)
            {
                if (gaps[j] > lineStep)
                {
                    breaks.Add(sortedY[j + 1]);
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
                double leftLine = breaks.First((double b) => b > l.Position.Y);
                double rightLine = breaks.First((double b) => b > r.Position.Y);
                if (leftLine != rightLine)
                {
                    return leftLine.CompareTo(rightLine);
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

            var fieldings = new List<List<string>>();
            var positionSums = new List<Vector>();
            var directionSums = new List<Vector>();
            var poses = new List<double[]>();
            foreach (INode node in model.Nodes)
            {
                // There is one accumulator per node; match features are assumed to share the
                // model's node order and count.
                positionSums.Add(new Vector(0.0, 0.0));
                directionSums.Add(new Vector(0.0, 0.0));
                fieldings.Add(new List<string>());
            }

            foreach (SortedViewKey sortedViewKey in sortedViewKeys)
            {
                IBlueView blueView = database.GetMarking(sortedViewKey).Views[sortedViewKey.Index];
                var models = labeled ? ((IBlueLabeledView)blueView).LabeledMatches : blueView.Matches;
                foreach (INodeModelMatch match in models.OfType<INodeModelMatch>().Where((INodeModelMatch m) => m.ModelName == model.Name && m.Score > matchThreshold))
                {
                    poses.Add(new double[6]
                    {
                        match.Orientation,
                        match.Scale,
                        match.AspectRatio,
                        match.Shear,
                        match.Position.X / blueView.Size.Width,
                        match.Position.Y / blueView.Size.Height
                    });

                    Matrix matrix = match.Pose;
                    // The inverse pose maps feature positions back into model coordinates before
                    // they are averaged.
                    matrix.Invert();
                    for (int i = 0; i < match.Features.Count; i++)
                    {
                        IFeature feature = match.Features[i];
                        if (feature.Name != "")
                        {
                            fieldings[i].Add(feature.Name);
                        }

                        positionSums[i] += (Vector)matrix.Transform(feature.Position);
                        // Angles are averaged as unit vectors so that values near plus or minus pi
                        // do not cancel out.
                        directionSums[i] += matrix.Transform(new Vector(Math.Cos(feature.Angle), Math.Sin(feature.Angle)));
                    }
                }
            }

            Interval[] ranges = new Interval[6];
            for (int j = 0; j < 6; j++)
            {
                // Each range starts at the first match, which exists because an empty view list
                // has already thrown.
                ranges[j] = new Interval(poses[0][j], poses[0][j]);
            }

            foreach (double[] pose in poses)
            {
                for (int k = 0; k < 6; k++)
                {
                    ranges[k].Extend(pose[k]);
                }
            }

            for (int l = 0; l < 6; l++)
            {
                // Rounding to four decimals removes float noise before snapping; for example
                // 1.00000001 becomes 1.0 instead of ceiling to 1.05.
                ranges[l].Upper = Math.Round(ranges[l].Upper * 10000.0) * 0.0001;
                ranges[l].Lower = Math.Round(ranges[l].Lower * 10000.0) * 0.0001;
                // Angle snaps outward to 5 degrees and the other parameters to 0.05; for example a
                // scale of 0.93 to 1.02 becomes 0.90 to 1.05.
                double step = ((l > 0) ? 0.05 : 5.0.DegreesToRadians());
                ranges[l].Upper = Math.Ceiling(ranges[l].Upper / step) * step;
                ranges[l].Lower = Math.Floor(ranges[l].Lower / step) * step;
            }

            if (searchSpace)
            {
                model.SearchSpace.Angle = ranges[0];
                model.SearchSpace.Scale = ranges[1];
                model.SearchSpace.AspectRatio = ranges[2];
                model.SearchSpace.Shear = ranges[3];
                model.SearchSpace.X = ranges[4];
                model.SearchSpace.Y = ranges[5];
            }

            for (int m = 0; m < model.Nodes.Count; m++)
            {
                INode node = model.Nodes[m];
                if (nodeFielding)
                {
                    node.Fielding = fieldings[m];
                }

                if (nodePosition)
                {
                    // Dividing by the view count, not the match count, assumes one match per view.
                    node.Position = (Point)(positionSums[m] / sortedViewKeys.Count);
                }

                if (nodeOrientation && node.Oriented)
                {
                    Vector vector = directionSums[m] / sortedViewKeys.Count;
                    node.Angle = Math.Atan2(vector.Y, vector.X);
                }
            }
        }
    }
}
