/*
 * Drives a spinner of eight named lines arranged by compass direction, stepping a highlight around
 * the wheel with a frame animation. The constructor gathers the lines from the markup in clockwise
 * order, builds one frame per line, then renders the first state. LineColor repaints every line's
 * stroke, and AnimationSpeed scales playback through the animation's speed ratio.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BeldeVia.Training.UI.Spinner.Animation;

namespace BeldeVia.Training.UI.Spinner
{
    public partial class SpinningWheelThrobber : UserControl
    {
        /// <summary>
        /// Clockwise from north; the frame indices below rely on this order and count.
        /// </summary>
        private readonly List<Line> _lines;

        private Brush _lineColor = Brushes.Black;

        public SpinningWheelThrobber()
        {
            // Must run first: the line fields used in the list are created here.
            InitializeComponent();
            _lines = new List<Line> { lineNorth, lineNorthEast, lineEast, lineSouthEast, lineSouth, lineSouthWest, lineWest, lineNorthWest };
            InitAnimation();
            _frameAnimation.Render();
        }

        [Category("Custom")]
        public Brush LineColor
        {
            get => _lineColor;
            set
            {
                // Skips repainting when the same brush is assigned again.
                if (_lineColor == value)
                    return;

                foreach (var line in _lines)
                {
                    line.Stroke = value;
                }
                _lineColor = value;
            }
        }

        [Category("Custom")]
        public double AnimationSpeed
        {
            get { return _frameAnimation.SpeedRatio; }
            set
            {
                if (_frameAnimation.SpeedRatio != value)
                {
                    _frameAnimation.SpeedRatio = value;
                }
            }
        }
        
        private void InitAnimation()
        {
            var keyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(0));
            // One quarter second per line, so eight lines give a two-second cycle.
            _frameAnimation.Duration = new System.Windows.Duration(System.TimeSpan.FromSeconds(_lines.Count * 0.25));
            var opacity = 0.2.ToString();
            for (int j = 0; j < _lines.Count; j++)
            {
                var frame = new AnimationFrame();
                _frameAnimation.Frames.Add(frame);
                frame.KeyTime = keyTime;
                keyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(keyTime.TimeSpan + System.TimeSpan.FromSeconds(0.25));
                var current = j;
                // For j = 0 with eight lines: previous is 7, next is 1, and circlePrevious is 4,
                // the line opposite.
                var next = (j + 1) % _lines.Count;
                var previous = (j + _lines.Count - 1) % _lines.Count;
                var circlePrevious = (j + 4) % _lines.Count;

                // Neighbours get Y2 of -14 and the current line -16, so the current line reaches
                // further; opacity is 1 for the current line and 0.2 for the next and the opposite
                // line.
                frame.Add(new System.Windows.Setter(Line.Y2Property, -14, _lines[previous].Name));
                frame.Add(new System.Windows.Setter(Line.Y2Property, -16, _lines[current].Name));
                frame.Add(new System.Windows.Setter(Line.Y2Property, -14, _lines[next].Name));
                frame.Add(new System.Windows.Setter(OpacityProperty, opacity, _lines[circlePrevious].Name));
                frame.Add(new System.Windows.Setter(OpacityProperty, "1", _lines[current].Name));
                frame.Add(new System.Windows.Setter(OpacityProperty, opacity, _lines[next].Name));
            }
        }
    }
}
