/*
 * Adds a ShowLabels setting, on by default, to the shared drawing context; the two subclasses only
 * give the viewer and the explorer types of their own.
 */
using System;

using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public class DrawingContext : BeldeVia.UI.DrawingContext, IDrawingContext
    {
        public Boolean ShowLabels { get { return _ShowLabels; } set { this.Set(ref _ShowLabels, value); } }
        private Boolean _ShowLabels = true;
    }

    public class ToolViewerDrawingContext : DrawingContext
    {
    }

    public class DatabaseExplorerDrawingContext : DrawingContext
    {
    }
}
