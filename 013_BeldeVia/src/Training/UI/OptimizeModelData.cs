/*
 * Dialog model with a labeled-matches flag, a match threshold and four further flags, none of them
 * change-notifying.
 */
namespace BeldeVia.Training.UI
{
    internal class OptimizeModelData : DialogViewModel
    {
        public bool LabeledMatches { get; set; }
        public double MatchThreshold { get; set; }
        public bool SearchSpace { get; set; }
        public bool NodeFielding { get; set; }
        public bool NodePosition { get; set; }
        public bool NodeOrientation { get; set; }
    }
}
