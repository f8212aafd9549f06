/*
 * Keeps a colour as hue, saturation and value and exposes it to a picker dialog both as RGB
 * channels and as a hex string. Every input path (the constructor, swatch clicks, the hex string,
 * the RGB channels) goes through setHSVfromRGB, while the shader rectangle goes through
 * updateSaturationValue. Both end in onColorChanged, which rebuilds selectedColor with
 * convertHSVToRGB and raises change notifications for every derived property. Mouse commands
 * forward view events to the shader handlers, and those handlers turn pointer positions into
 * saturation and value.
 */
using BeldeVia.UI;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ColorPicker : DialogViewModel
    {
        /// <summary>
        /// Only onColorChanged writes this, always with alpha 255.
        /// </summary>
        private Color? selectedColor;
        private Color? hueColor;
        /// <summary>
        /// Hue is in degrees, and setHSVfromRGB yields values from 0 up to but not including 360;
        /// saturation and value run from 0 to 1.
        /// </summary>
        private double _hue;
        private double _saturation;
        private double _value;
        /// <summary>
        /// Converts the starting colour to HSV so that every component and selectedColor are filled
        /// before the view binds; the commands then pass view events on to the handler methods
        /// below.
        /// </summary>
        public ColorPicker(Color? color)
        {
            setHSVfromRGB((byte)(color?.R), (byte)(color?.G), (byte)(color?.B));
            // commands
            ColorSwatchClicked = new RelayCommand<Color?>((swatchColor) =>
            {
                setHSVfromRGB((byte)(swatchColor?.R), (byte)(swatchColor?.G), (byte)(swatchColor?.B));
            });
            ShaderMouseLeftButtonDownCommand = new RelayCommand<MouseEventArgs>((e) =>
            {
                ShaderMouseLeftButtonDown(e);
            });
            ShaderMouseMoveCommand = new RelayCommand<MouseEventArgs>((e) =>
            {
                ShaderMouseMove(e);
            });
            ShaderMouseLeftButtonUpCommand = new RelayCommand<MouseEventArgs>((e) =>
            {
                ShaderMouseLeftButtonUp(e);
            });
            SliderThumbMouseEnterCommand = new RelayCommand<MouseEventArgs>((e) =>
            {
                SliderThumbMouseEnter(e);
            });
        }

        public Color? SelectedColor
        {
            get { return selectedColor; }
        }

        public string ColorString
        {
            get
            {
                // Color.ToString gives "#AARRGGBB", so the substring starting at index 3 drops the
                // hash and the alpha pair, e.g. "#FFFF8000" becomes "#FF8000".
                var colorString = SelectedColor.ToString();
                // 'ARGB' to 'RGB'
                colorString = "#" + colorString.Substring(3, 6);
                return colorString;
            }
            set
            {
                // Any format ColorConverter accepts works here, and the result passes through HSV,
                // so the stored colour is rebuilt from the converted components.
                var color = (Color)ColorConverter.ConvertFromString(value);
                setHSVfromRGB(color.R, color.G, color.B);
            }
        }

        public Color HueColor
        {
            get
            {
                // Pure hue at full saturation and value, used as the base colour of the shader
                // area.
                return convertHSVToRGB(Hue, 1, 1);
            }
            set
            {
                if (hueColor != value)
                {
                    hueColor = value;
                }
                RaisePropertyChanged(nameof(HueColor));
            }
        }

        public int Red
        {
            get { return (byte)SelectedColor?.R; }
            set
            {
                // Only a real change to the channel triggers a round trip through HSV, which
                // avoids recomputing the colour when bindings write back the same number.
                if ((int?)SelectedColor?.R != (byte)value)
                {
                    // The other two channels are read from the current colour, so only this one
                    // channel changes.
                    setHSVfromRGB(value, Green, Blue);
                }
            }
        }

        public int Green
        {
            get { return (byte)SelectedColor?.G; }
            set
            {
                if ((int?)SelectedColor?.G != (byte)value)
                {
                    setHSVfromRGB(Red, value, Blue);
                }
            }
        }

        public int Blue
        {
            get { return (byte)SelectedColor?.B; }
            set
            {
                if ((int?)SelectedColor?.B != (byte)value)
                {
                    setHSVfromRGB(Red, Green, value);
                }
            }
        }

        public double Hue
        {
            get { return _hue; }
            set
            {
                if (_hue != value)
                {
                    _hue = value;
                }
                RaisePropertyChanged(nameof(Hue));
                // HueColor depends only on Hue, so it has to be notified here as well.
                RaisePropertyChanged(nameof(HueColor));
                // Recomputes the colour with whatever saturation and value are current when the
                // hue changes.
                onColorChanged();
            }
        }

        public double Saturation
        {
            get { return _saturation; }
            set
            {
                if (_saturation != value)
                {
                    _saturation = value;
                }
                RaisePropertyChanged(nameof(Saturation));
            }
        }

        public double Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                }
                RaisePropertyChanged(nameof(Value));
            }
        }

        public LinearGradientBrush ColorSpectrum
        {
            get
            {
                return generateColorSpectrum();
            }
        }

        public List<Color> Palette
        {
            get
            {
                return new List<Color>
                {
                    (Color)ColorConverter.ConvertFromString("#1F77B4"),
                    (Color)ColorConverter.ConvertFromString("#FF7F0E"),
                    (Color)ColorConverter.ConvertFromString("#2CA02C"),
                    (Color)ColorConverter.ConvertFromString("#D62728"),
                    (Color)ColorConverter.ConvertFromString("#9467BD"),
                    (Color)ColorConverter.ConvertFromString("#8C564B"),
                    (Color)ColorConverter.ConvertFromString("#E377C2"),
                    (Color)ColorConverter.ConvertFromString("#7F7F7F"),
                    (Color)ColorConverter.ConvertFromString("#BCBD22"),
                    (Color)ColorConverter.ConvertFromString("#17BECF")
                };
            }
        }

        public void onColorChanged()
        {
            // Single place that turns the HSV state into the RGB colour; every RGB-facing property
            // reads from the result.
            selectedColor = convertHSVToRGB(Hue, Saturation, Value);
            RaisePropertyChanged(nameof(SelectedColor));
            RaisePropertyChanged(nameof(Red));
            RaisePropertyChanged(nameof(Green));
            RaisePropertyChanged(nameof(Blue));
            RaisePropertyChanged(nameof(ColorString));
        }

        /// <summary>
        /// Standard sextant HSV-to-RGB conversion with h in degrees and s and v from 0 to 1, e.g.
        /// (30, 1, 1): h becomes 0.5, i is 0 and f is 0.5, so p is 0 and t is 0.5, giving r 1, g
        /// 0.5, b 0, which comes out as 255, 128, 0.
        /// </summary>
        public Color convertHSVToRGB (double h, double s, double v)
        {
            double r = 0, g = 0, b = 0;
            // With no saturation the hue plays no part, so the result is grey at level v.
            if (s == 0)
            {
                r = v;
                g = v;
                b = v;
            }
            else
            {
                // 360 degrees is the same hue as 0, so it is mapped to sextant 0 instead of
                // producing sextant 6.
                if (h == 360)
                {
                    h = 0;
                }
                else { h = h / 60; }
                int i = (int)Math.Truncate(h);
                var f = h - i;
                var p = v * (1 - s);
                var q = v * (1 - s * f);
                var t = v * (1 - s * (1 - f));

                switch (i)
                {
                    case 0:
                        r = v;
                        g = t;
                        b = p;
                        break;
                    case 1:
                        r = q;
                        g = v;
                        b = p;
                        break;
                    case 2:
                        r = p;
                        g = v;
                        b = t;
                        break;
                    case 3:
                        r = p;
                        g = q;
                        b = v;
                        break;
                    case 4:
                        r = t;
                        g = p;
                        b = v;
                        break;
                    default:
                        r = v;
                        g = p;
                        b = q;
                        break;
                }
            }
            // Each channel is scaled to 0..255 and rounded; alpha is always opaque.
            return System.Windows.Media.Color.FromArgb(255, (byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
        }

        /// <summary>
        /// Inverse of convertHSVToRGB, e.g. (255, 128, 0): max 255, min 0, so s is 1; red is the
        /// maximum, so delta is 128/255 (about 0.502) and h is about 30.1, and Value is 1.
        /// </summary>
        public void setHSVfromRGB(int r, int g, int b)
        {
            double max, min;
            double h, s;
            var delta = 0.0;
            max = Math.Max(Math.Max(r, g), b);
            min = Math.Min(Math.Min(r, g), b);
            double diff = max - min;

            if (max == 0)
            {
                s = 0;
            }
            else
            {
                s = diff / max;
            }
            // Greys have no defined hue, so it is set to 0.
            if (s == 0)
            {
                h = 0;
            }
            else
            {
                if (r == max)
                {
                    delta = (double)(g - b) / diff;
                }
                else if (g == max)
                {
                    delta = (double)2 + (b - r) / diff;
                }
                else if (b == max)
                {
                    delta = (double)4 + (r - g) / diff;
                }
                h = delta * 60;
                // A red maximum with blue above green gives a negative delta, which is wrapped
                // into the range 0 to 360.
                if (h < 0)
                {
                    h += 360;
                }
            }
            Hue = h;
            Saturation = s;
            Value = max / 255.0;
            // The Hue setter has already recomputed the colour using the old saturation and value;
            // this call recomputes it once all three components are set.
            onColorChanged();
        }

        /// <summary>
        /// Clamps the pointer into the rectangle and maps X to saturation and Y to value, flipped
        /// so the top edge is full brightness, e.g. a 200×100 rectangle with the point at (50, 25)
        /// gives saturation 0.25 and value 0.75.
        /// </summary>
        public void updateColorShade(System.Windows.Point p, Rectangle colorShaderCanvas)
        {
            if (p.X < 0)
            {
                p.X = 0;
            }
            if (p.Y < 0)
            {
                p.Y = 0;
            }

            if (p.X > colorShaderCanvas.ActualWidth)
            {
                p.X = colorShaderCanvas.ActualWidth;
            }
            if (p.Y > colorShaderCanvas.ActualHeight)
            {
                p.Y = colorShaderCanvas.ActualHeight;
            }

            p.X = p.X / colorShaderCanvas.ActualWidth;
            p.Y = p.Y / colorShaderCanvas.ActualHeight;
            updateSaturationValue(p.X, 1 - p.Y);
        }

        public void updateSaturationValue(double s, double v)
        {
            Saturation = s;
            Value = v;
            onColorChanged();
        }

        /// <summary>
        /// Samples the hue wheel every 60 degrees, giving 0 to 300, then repeats red at the end so
        /// the strip wraps, which makes seven colours in total.
        /// </summary>
        public List<Color> generateHSVSpectrum()
        {
            var spectrum = new List<Color>();
            int incr = 60;
            for (int hue = 0; hue < 360; hue += incr)
            {
              spectrum.Add(convertHSVToRGB(hue, 1, 1));
            }
            spectrum.Add(convertHSVToRGB(0, 1, 1));
            return spectrum;
        }
           

        public LinearGradientBrush generateColorSpectrum()
        {
            var brush = new LinearGradientBrush();
            brush.StartPoint = new System.Windows.Point(0, 0.5);
            brush.EndPoint = new System.Windows.Point(1, 0.5);
            brush.ColorInterpolationMode = ColorInterpolationMode.SRgbLinearInterpolation;
            var list = generateHSVSpectrum();
            // Seven colours give even stops 1/6 apart from 0 to 1.
            double offset = 1.0 / (list.Count - 1);
            int i = 0;
            for (; i < list.Count; i++)
            {
                brush.GradientStops.Add(new GradientStop(list[i], i * offset));
            }
            // Pins the last stop to exactly 1.0 so that rounding in i * offset cannot leave the
            // right edge short.
            brush.GradientStops[i - 1].Offset = 1.0;
            return brush;
        }

        public RelayCommand<Color?> ColorSwatchClicked { get; internal set; }
        public RelayCommand<MouseEventArgs> ShaderMouseLeftButtonDownCommand { get; internal set; }
        public RelayCommand<MouseEventArgs> ShaderMouseMoveCommand { get; internal set; }
        public RelayCommand<MouseEventArgs> ShaderMouseLeftButtonUpCommand { get; internal set; }
        public RelayCommand<MouseEventArgs> SliderThumbMouseEnterCommand { get; internal set; }

        /// <summary>
        /// Capturing the mouse keeps move events coming while a drag goes outside the rectangle;
        /// updateColorShade clamps those outside points to the edge.
        /// </summary>
        public void ShaderMouseLeftButtonDown(MouseEventArgs e)
        {
            var source = e.OriginalSource as Rectangle;
            if (source != null)
            {
                var p = e.GetPosition(source);
                updateColorShade(p, source);
                source.CaptureMouse();
                e.Handled = true;
            }
        }

        public void ShaderMouseMove(MouseEventArgs e)
        {
            var source = e.OriginalSource as Rectangle;
            // Moves only count as dragging while the left button is held.
            if (source != null && e.LeftButton == MouseButtonState.Pressed)
            {
                var p = e.GetPosition(source);
                updateColorShade(p, source);
                // Makes WPF refresh the mouse state after the colour update.
                Mouse.Synchronize();
            }
        }

        /// <summary>
        /// Ends the drag that began on button-down by giving up the capture.
        /// </summary>
        public void ShaderMouseLeftButtonUp(MouseEventArgs e)
        {
            var source = e.OriginalSource as Rectangle;
            if (source != null)
            {
                source.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// If the pointer enters a slider thumb with the left button already held, this raises a
        /// MouseLeftButtonDown on the thumb so it reacts as if it had been pressed.
        /// </summary>
        public void SliderThumbMouseEnter(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);
                args.RoutedEvent = System.Windows.UIElement.MouseLeftButtonDownEvent;

                var source = e.OriginalSource as System.Windows.Controls.Primitives.Thumb;
                source.RaiseEvent(args);
            }
        }
    }
}
