/*
 * Training Green database that narrows Tool, Parameters and GetMarking to Green types and adds
 * tagging by filter, similarity references and heatmap conversion.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Training
{
    public interface IGreenDatabase : IToolDatabase, IDatabase
    {
        new IGreenTool Tool { get; }
        new IGreenDatabaseParameters Parameters { get; }

        void Tag(string filter, string value, bool extractFromFilename = false);

        new IGreenMarking GetMarking(FrameKey frameKey);

        void UpdateUnknownViews(string filter);

        /// <summary>
        /// Each result pairs one point sequence with a sequence of point sequences for the given
        /// view and threshold.
        /// </summary>
        IEnumerable<Tuple<IEnumerable<Point>, IEnumerable<IEnumerable<Point>>>> HeatmapToPolygons(ViewKey viewKey, double threshold);

        void HeatmapToLabels(string redToolName, double threshold, string[] allowedTags);

        void SetSimilarityReference(string filter);
    }
}
