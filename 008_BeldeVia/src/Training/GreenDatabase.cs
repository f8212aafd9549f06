/*
 * Wraps library calls for a green tool's database and turns their results into change
 * notifications or plain objects. Tagging, unknown-view updates and similarity references first
 * list the view keys matching a filter, then call the library, then signal those keys as changed.
 * HeatmapToPolygons parses the library's XML reply into outer and inner point rings.
 * HeatmapToLabels writes labels into another tool, named by the caller, so it signals that tool's
 * database instead of this one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    using System;

    internal class GreenDatabase : ToolDatabase, IGreenDatabase
    {
        internal GreenDatabase(Tool tool)
            : base(tool)
        {
            // Parameters are created here for the tool, and the explicit interface property
            // exposes them through a cast to IGreenDatabaseParameters.
            Parameters = new GreenDatabaseParameters(tool);
        }


        IGreenDatabaseParameters IGreenDatabase.Parameters => Parameters as IGreenDatabaseParameters;
        
        public GreenTool Tool => tool as GreenTool;

        IGreenTool IGreenDatabase.Tool => Tool;

        public void Tag(string filter, string value, bool extractFromFilename = false)
        {
            // The matching keys are captured before the library call, so the notification covers
            // the views that matched the filter when tagging began.
            List<ViewKey> _vks = List(filter, "", true).Cast<ViewKey>().ToList();
            libraryAccess.GreenTagViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, value, extractFromFilename, null);
            SignalChanged(_vks, true);
            // Tagging can alter the tool's tag thresholds, so listeners on the tool parameters are
            // notified under that property name.
            tool.ParametersBase.SignalChanged("TagThresholds");
            tool.ParametersBase.SignalChanged("TagThresholds");
            tool.ParametersBase.RaisePropertyChanged("TagThresholds");
            tool.ParametersBase.RaisePropertyChanged("TagThresholds");
        }

        public new IGreenMarking GetMarking(FrameKey frameKey)
        {
            return base.GetMarking(frameKey) as IGreenMarking;
        }

        public void UpdateUnknownViews(string filter)
        {
            List<ViewKey> _vks = List(filter, "", true).Cast<ViewKey>().ToList();
            libraryAccess.UpdateUnknownViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, null);
            SignalChanged(_vks, true);
        }

        public IEnumerable<Tuple<IEnumerable<Point>, IEnumerable<IEnumerable<Point>>>> HeatmapToPolygons(ViewKey viewKey, double threshold)
        {
            // The reply is an XML string with polygon elements anywhere in the document, each
            // carrying an outer_points attribute and optional inner children with a points
            // attribute.
            string polygons = libraryAccess.GreenHeatmapToPolygons(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), threshold, null);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(polygons);
            XmlNodeList nodes = doc.SelectNodes("//polygon");
            var list = new List<Tuple<IEnumerable<Point>, IEnumerable<IEnumerable<Point>>>>();

            foreach (XmlElement node in nodes)
            {
                var points = new List<Point>();
                var innerList = new List<System.Collections.ObjectModel.ReadOnlyCollection<Point>>();

                // Coordinates are split on both spaces and commas, so "1,2 3,4" yields the tokens
                // 1, 2, 3, 4 and the points (1,2) and (3,4); a trailing odd token is skipped by
                // the Length - 1 bound.
                string[] tmp = node.GetAttribute("outer_points").Split(' ', ',');
                for (int i = 0; i < tmp.Length - 1; i += 2)
                {
                    // Invariant culture is used so a decimal point parses the same on every
                    // locale.
                    points.Add(new Point(
                                         double.Parse(tmp[i], CultureInfo.InvariantCulture),
                                         double.Parse(tmp[i + 1], CultureInfo.InvariantCulture)));
                }

                // Each inner element becomes one read-only ring, so a polygon with two inner
                // elements yields two hole lists.
                foreach (XmlElement child in node.SelectNodes("inner"))
                {
                    var innerPoints = new List<Point>();

                    tmp = child.GetAttribute("points").Split(' ', ',');
                    for (int i = 0; i < tmp.Length - 1; i += 2)
                    {
                        innerPoints.Add(new Point(
                                                  double.Parse(tmp[i], CultureInfo.InvariantCulture),
                                                  double.Parse(tmp[i + 1], CultureInfo.InvariantCulture)));
                    }

                    innerList.Add(new System.Collections.ObjectModel.ReadOnlyCollection<Point>(innerPoints));
                }

                list.Add(new Tuple<IEnumerable<Point>, IEnumerable<IEnumerable<Point>>>(points, innerList));
            }

            return list;
        }

        public void HeatmapToLabels(string redToolName, double threshold, string[] allowedTags)
        {
            libraryAccess.GreenHeatmapToLabels(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, redToolName, threshold, string.Join("\n", allowedTags), null);
            // A null key list is passed because the labels can touch any view of the target tool.
            tool.Stream.Tools[redToolName].Database.SignalChanged(null, true);
        }

        public void SetSimilarityReference(string filter)
        {
            // This uses List with only the filter, unlike Tag and UpdateUnknownViews, which pass
            // an empty string and true as well.
            var viewKeys = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.GreenDatabaseSetSimilarityReferenceViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter);
            SignalChanged(viewKeys, true);
        }

    }

}
