/*
 * Caches the match's feature string, using the prettified form when the setting asks for it. Also
 * computes a rectangle around all features with a small margin. Setting a new match clears the
 * cache and notifies both properties.
 */
using System.Linq;
using System.Windows;
using System;

namespace BeldeVia.UI.ViewModels
{
    public class ReadMatchOverlayViewModel : MatchOverlayViewModel, IReadMatchOverlayViewModel
    {
        public ReadMatchOverlayViewModel(IBlueViewOverlayViewModel parent) : base(parent) { }

        protected override void SetMatch(IMatch value)
        {
            base.SetMatch(value);
            // Cleared after base.SetMatch, so the next read builds the string from the new match.
            featureString = null;
            RaisePropertyChanged("FeatureString");
            RaisePropertyChanged("BoundingRect");
        }

        public new IReadModelMatch Match
        {
            get { return base.Match as IReadModelMatch; }
            set { base.Match = value; }
        }

        public System.Windows.Rect BoundingRect
        {
            get
            {
                // Starts as a zero-size rectangle at the first feature; First throws if the match
                // has no features.
                System.Windows.Rect rect = new System.Windows.Rect((Match as IMatch).Features.First().Position.wpf(), new System.Windows.Size(0, 0));
                foreach (var feature in (Match as IMatch).Features)
                {
                    System.Windows.Point position = feature.Position.wpf();
                    // The margin is 5% of the smaller side. A 40 by 20 feature gives a margin of
                    // 1, so its half size grows from (20, 10) to (21, 11).
                    double mmin = Math.Min(feature.Size.Width, feature.Size.Height) * 0.05;
                    var halfSize = (feature.Size.toVector() / 2) + new System.Windows.Vector(mmin, mmin);
                    rect.Union(position + halfSize);
                    rect.Union(position - halfSize);
                }
                return rect;
            }
        }

        private string featureString = null;
        /// <summary>
        /// The setter always throws, so the string is read-only for bindings.
        /// </summary>
        public virtual string FeatureString { get { return featureString ?? (featureString = Properties.Settings.Default.PrettifyMatchFeatureStrings ? Match.PrettifiedString : Match.FeatureString); } set { throw new BeldeVia.InvalidOperationException("Cannot rename this string at runtime"); } }
    }
}
