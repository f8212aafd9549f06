/*
 * Adds node-model geometry to a read match. Each new match raises notifications for the pose,
 * point sets and stroke width, which are rebuilt from the match on every read.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI.ViewModels
{
    public class NodeMatchOverlayViewModel : ReadMatchOverlayViewModel, INodeMatchOverlayViewModel
    {
        public NodeMatchOverlayViewModel(IBlueViewOverlayViewModel parent) : base(parent)
        {
        }

        protected override void SetMatch(IMatch value)
        {
            base.SetMatch(value);

            RaisePropertyChanged(nameof(Pose));
            RaisePropertyChanged(nameof(Points));
            RaisePropertyChanged(nameof(FeaturePoints));
            RaisePropertyChanged(nameof(StrokeThickness));
        }

        /// <summary>
        /// Reads back as null when the stored match is not a node-model match.
        /// </summary>
        public new INodeModelMatch Match { get => base.Match as INodeModelMatch; set => base.Match = value; }

        public Matrix Pose => Match.Pose.wpf();

        public PointCollection Points => new PointCollection(Match.NodePoints.Select(f => f.toPoint()));

        public PointCollection FeaturePoints => new PointCollection(Match.Features.Select(f => f.Position.toPoint()));

        /// <summary>
        /// Divides by the match scale, so Scale 4 gives 0.5 and Scale 0.5 gives 4.
        /// </summary>
        public double StrokeThickness => 2 / Match.Scale;
    }
}
