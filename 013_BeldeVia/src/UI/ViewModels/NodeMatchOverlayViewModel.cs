/*
 * Adds node geometry for drawing to the read-match overlay: the match pose as a WPF matrix, the
 * node and feature positions as point collections, and a stroke width scaled to the match. Setting
 * the match notifies all four.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public class NodeMatchOverlayViewModel : ReadMatchOverlayViewModel, INodeMatchOverlayViewModel
    {
        public NodeMatchOverlayViewModel(IBlueViewOverlayViewModel parent) : base(parent) { }

        protected override void SetMatch(IMatch value)
        {
            base.SetMatch(value);
            RaisePropertyChanged("Pose");
            RaisePropertyChanged("Points");
            RaisePropertyChanged("FeaturePoints");
            RaisePropertyChanged("StrokeThickness");
        }

        public new INodeModelMatch Match
        {
            get { return base.Match as INodeModelMatch; }
            set { base.Match = value; }
        }

        public System.Windows.Media.Matrix Pose { get { return Match.Pose.wpf(); } }
        public PointCollection Points { get { return new PointCollection(Match.NodePoints.Select(f => f.toPoint())); } }
        /// <summary>
        /// Features are read through IMatch because the Match property here hides the base one with
        /// a narrower type.
        /// </summary>
        public PointCollection FeaturePoints { get { return new PointCollection((Match as IMatch).Features.Select(f => f.Position.toPoint())); } }
        /// <summary>
        /// Divides 2 by the match scale, so larger scales give thinner strokes.
        /// </summary>
        public double StrokeThickness { get { return 2 / Match.Scale; } }
    }
}
