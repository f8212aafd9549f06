using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI.ViewModels
{
    /// <summary>
    /// Overlay for supervised results. It always reports multiclass display and exposes the
    /// per-class score maps and scores.
    /// </summary>
    public class SupervisedRedViewOverlayViewModel : RedViewOverlayViewModel
    {
        public SupervisedRedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {

        }

        public override void Update()
        {
            // The base update runs first, then the bindings for the score maps and multiclass flag
            // are told to re-read.
            base.Update();
            RaisePropertyChanged(nameof(FilteredScoreMaps));
            RaisePropertyChanged(nameof(MulticlassDisplay));
        }

        public List<IMapViewModel> FilteredScoreMaps
        {
            get
            {
                // Each read wraps every filtered map in a new MapViewModel, so bound lists get
                // fresh objects.
                return new List<IMapViewModel>(GetView().FilteredScoreMaps.Select(map => new MapViewModel(map)));
            }
        }

        public override bool MulticlassDisplay
        { 
            get
            {
                return true;
            }
        }

        public List<Tuple<string, string, double>> Scores
        {
            get
            {
                var scores = new List<Tuple<string, string, double>>();

                var regions = GetView().Regions.Select((IRegion o) => o.Name).ToHashSet();

                var originalScores = GetView().Scores;

                foreach (var score in originalScores)
                {
                    // Every score key must match the name of a score map. First throws
                    // InvalidOperationException when none does.
                    scores.Add(new Tuple<string, string, double>(score.Key, GetView().ScoreMaps.First((IMap o) => o.Name == score.Key).Color, score.Value));

                }

                return scores;
            }
        }
    }
}
