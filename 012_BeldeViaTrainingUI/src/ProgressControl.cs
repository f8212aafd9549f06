using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Progress of a job running in the background; set from the job's thread.
    /// </summary>
    public interface IProgressControl
    {
        string Description { get; set; }
        double Position { get; set; }
        double TargetLength { get; set; }
        string Unit { get; set; }
        /// <summary>Format of one scaled amount, e.g. "{0:0.0}".</summary>
        string ProgressFormat { get; set; }
        /// <summary>Factor from Position/TargetLength to the shown amount; the default shows bytes as MB.</summary>
        double ScalingFactor { get; set; }
    }

    public interface IProgressControlFactory
    {
        IProgressControl Create(Action<IProgressControl, CancellationToken> run);
        IProgressControl Create(Action<IProgressControl> run);
    }

    /// <summary>
    /// Status bar content that runs its job on a worker thread as soon as it is created and shows
    /// "description  position / target unit" with a bar; the cancel button cancels the job's token.
    /// </summary>
    public class ProgressControl : UserControl, IProgressControl
    {
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private readonly ProgressBar bar = new ProgressBar { Width = 100, Height = 14, Margin = new Thickness(0, 0, 6, 0) };
        private readonly TextBlock text = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        private readonly Button cancel = new Button { Content = "\u2715", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(4, 0, 4, 0) };
        private string description = string.Empty, unit = string.Empty, progressFormat = "{0:0.0}";
        private double position, targetLength, scalingFactor = 1.0 / (1024 * 1024);

        public ProgressControl(Action<IProgressControl> run) : this((p, token) => run(p))
        {
            cancel.Visibility = Visibility.Collapsed;
        }

        public ProgressControl(Action<IProgressControl, CancellationToken> run)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(bar);
            panel.Children.Add(text);
            panel.Children.Add(cancel);
            Content = panel;
            cancel.Click += (o, e) => { cancellation.Cancel(); cancel.IsEnabled = false; };
            Task = Task.Run(() => run(this, cancellation.Token));
        }

        /// <summary>The running job.</summary>
        public Task Task { get; }

        public string Description { get => description; set { description = value ?? string.Empty; Refresh(); } }
        public double Position { get => position; set { position = value; Refresh(); } }
        public double TargetLength { get => targetLength; set { targetLength = value; Refresh(); } }
        public string Unit { get => unit; set { unit = value ?? string.Empty; Refresh(); } }
        public string ProgressFormat { get => progressFormat; set { progressFormat = value; Refresh(); } }
        public double ScalingFactor { get => scalingFactor; set { scalingFactor = value; Refresh(); } }

        /// <summary>The text shown next to the bar, e.g. "Exporting  1.5 / 12.0 MB".</summary>
        public string ProgressText => TargetLength > 0
            ? $"{Description}  {string.Format(ProgressFormat, Position * ScalingFactor)} / {string.Format(ProgressFormat, TargetLength * ScalingFactor)} {Unit}".TrimEnd()
            : Description;

        private void Refresh()
        {
            var shown = ProgressText;
            var max = TargetLength;
            var value = Math.Min(Position, TargetLength);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                text.Text = shown;
                bar.IsIndeterminate = max <= 0;
                bar.Maximum = max > 0 ? max : 1;
                bar.Value = max > 0 ? value : 0;
            }));
        }
    }

}
