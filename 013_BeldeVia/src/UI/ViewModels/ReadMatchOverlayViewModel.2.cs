/*
 * Adds a bounding rectangle and a display string to a match overlay. Setting a match clears the
 * cached string and notifies bindings. The string is chosen on first read between the prettified
 * and plain forms, according to an application setting.
 */
using System;
using System.Linq;
using System.Windows;

using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI.ViewModels
{
    public class ReadMatchOverlayViewModel : MatchOverlayViewModel, IReadMatchOverlayViewModel
    {
        private string featureString = null;

        public ReadMatchOverlayViewModel(IBlueViewOverlayViewModel parent) : base(parent)
        {
        }

        protected override void SetMatch(IMatch value)
        {
            base.SetMatch(value);

            featureString = null;
            RaisePropertyChanged(nameof(FeatureString));
            RaisePropertyChanged(nameof(BoundingRect));
        }

        public new IReadModelMatch Match { get => base.Match as IReadModelMatch; set => base.Match = value; }

        public Rect BoundingRect
        {
            get
            {
                // The rectangle is seeded at the first feature's position, so at least one feature
                // is required, since First throws on an empty sequence.
                var rect = new Rect(Match.Features.First().Position.wpf(), new Size(0, 0));

                foreach (var feature in Match.Features)
                {
                    var pos = feature.Position.wpf();
                    // Each feature's half size is padded by 5% of its smaller side. For a 40 by 20
                    // feature that is 1, giving corners at the position plus and minus (21, 11).
                    var padding = Math.Min(feature.Size.Width, feature.Size.Height) * 0.05;
                    var halfSize = feature.Size.toVector() / 2 + new System.Windows.Vector(padding, padding) ;
                    
                    rect.Union(pos + halfSize);
                    rect.Union(pos - halfSize);
                }

                return rect;
            }
        }

        public virtual string FeatureString { get => featureString ?? (featureString = Properties.Settings.Default.PrettifyMatchFeatureStrings ? Match.PrettifiedString : Match.FeatureString);
            // Always throws, so the string can only change through a new match.
            set => throw new InvalidOperationException("Cannot rename this string at runtime");
        }
    }
}
