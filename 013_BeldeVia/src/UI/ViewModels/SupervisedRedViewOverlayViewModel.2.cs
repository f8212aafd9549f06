/*
 * Red overlay for supervised results that always shows multiclass output. Update adds
 * notifications for the filtered score maps and the multiclass flag. Scores pairs each per-class
 * score with the color of the score map that has the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BeldeVia.UI;


namespace BeldeVia.UI.ViewModels
{
    public class SupervisedRedViewOverlayViewModel : RedViewOverlayViewModel, IRedLegacyViewOverlayViewModel
    {
        public SupervisedRedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
        }

        public override void Update()
        {
            base.Update();
            RaisePropertyChanged(nameof(FilteredScoreMaps));
            RaisePropertyChanged(nameof(MulticlassDisplay));
        }

        /// <summary>
        /// New map wrappers are built on each read, so their cached opacity masks last only as long
        /// as that list.
        /// </summary>
        public List<IMapViewModel> FilteredScoreMaps => new List<IMapViewModel>(GetView().FilteredScoreMaps.Select(map => new MapViewModel(map)));

        public override bool MulticlassDisplay => true;

        public List<Tuple<string, string, double>> Scores
        {
            get
            {
                var scores = new List<Tuple<string, string, double>>();
                var regions = GetView().Regions.Select(o => o.Name).ToHashSet();
                var returnScores = GetView().Scores;
                foreach (var score in returnScores)
                {
                    // First requires a score map whose name matches every score key, and throws
                    // otherwise.
                    scores.Add(new Tuple<string, string, double>(score.Key, GetView().ScoreMaps.First(o => o.Name == score.Key).Color, score.Value));
                }
                return scores;
            }
        }
    }
}
