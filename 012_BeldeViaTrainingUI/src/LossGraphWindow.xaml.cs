/*
 * Shows a training tool's loss history as an OxyPlot line with a red best-epoch marker, beside a
 * data grid of the same entries. UpdateTool switches tools: it unhooks and clears the previous
 * one, then subscribes to LossGraphUpdated while training runs or loads saved data for a ready
 * tool; only GreenStandard and RedStandard tools get a graph. Live updates take only entries whose
 * Index exceeds _LastIndex, add them on the UI thread and then advance _LastIndex. Closing only
 * hides the window, so one instance and its plot are reused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using BeldeVia.UI;
using BeldeVia.Training;
using BeldeVia.Common.Utilities;
using System.Windows.Threading;
using BeldeVia.Logging;
using AForge;

namespace BeldeVia.Training.UI
{
	/// <summary>
	/// Window that contains the loss graphs UI.
	/// </summary>
	public partial class LossGraphWindow : Window, INotifyPropertyChanged
	{
		private bool _IsAutoScroll;
		private LineSeries _LineSeries;
		/// <summary>
		/// Index of the newest loss entry already shown in grid and plot; zero means nothing is
		/// shown, so the next live update takes every entry with Index above zero.
		/// </summary>
		private uint _LastIndex;
		private bool _IsZoomAndPan;

		private NLog.ILogger logger;

		public ITool CurrentTool { get; set; }
		public string ProgressEpochs { get; set; }
		public PlotModel DataPlot { get; set; }
		public bool IsAutoScroll
		{
			get => _IsAutoScroll;
			set => _IsAutoScroll = value;
		}

		public bool IsZoomAndPan
		{
			get => _IsZoomAndPan;
			set
			{
				_IsZoomAndPan = value;
				SetAxisZoomAndPanMode(value);
			}
		}
		/// <summary>
		/// Only this property raises PropertyChanged; the others reach bindings when UpdateTool
		/// resets DataContext.
		/// </summary>
		public bool ShowGraph { get => _ShowGraph; set { _ShowGraph = value; RaisePropertyChanged("ShowGraph"); } }
		private bool _ShowGraph = true;
		public ObservableCollection<ILossGraphData> ListLossGraphData { get; private set; }

		/// <summary>
		/// Serializes UpdateRealtimeLossData; the lock covers the filtering and the queuing of UI
		/// work, not the queued work, which runs later on the dispatcher.
		/// </summary>
		private object LockUpdateLoss = new object();

		public LossGraphWindow()
		{
			InitializeComponent();
			// The native window handle exists only from SourceInitialized on, so the minimize
			// button is removed then.
			this.SourceInitialized += (x, y) => WindowExtensions.HideMinimizeButtons(this);
			InitLossGraph();
			logger = RalteFenLogManager.GetLogger(this.GetType());
		}

		/// <summary>
		/// Cancelling the close keeps this instance, its plot and its tool subscriptions alive for
		/// the next Show.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Prevent this window from closing. Hide it instead.
			e.Cancel = true;
			this.Hide();
		}

		private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!IsVisible)
				return;

			if (CurrentTool == null)
				return;

			if (CurrentTool.Status.IsBusy)
				return;
				
			var lossDatas = CurrentTool.GetLossGraphData(false);
			// Only an empty list triggers the warning; a null result shows nothing.
			if (lossDatas != null && lossDatas.Count() == 0)
			{
				var messageBoxService = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>();
				messageBoxService.Show(BeldeVia.UI.Properties.Resources.LossGraph_TheLossOfAToolTrainedInTheOlderVersion, BeldeVia.UI.Properties.Resources.LossGraphCaption_LossDataDoesntExist, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
	
		}

		/// <summary>
		/// Update the current tool of this window.
		/// </summary>
		/// <param name="tool"></param>
		public void UpdateTool(ITool tool, bool isForceUpdate = false)
		{
			// Skips when the ObjectID is unchanged unless forced; two nulls also compare equal, so
			// passing null while no tool is set does nothing.
			if ((this.CurrentTool?.ObjectID == tool?.ObjectID) && !isForceUpdate)
				return;

			// Unsubscribes from the previous tool and nulls CurrentTool before anything new is
			// hooked up, so no handler stays on an old tool.
			ClearGraphData();

			// A null tool also fails this test, since tool?.Type is then null, so the graph is
			// hidden.
			if (!(tool?.Type == ToolType.GreenStandard || tool?.Type == ToolType.RedStandard))
			{
				ShowGraph = false;
				CurrentTool = null;
				DataContext = null;
				DataContext = this;
				return;
			}

			ShowGraph = true;
			IsZoomAndPan = false;
			CurrentTool = tool;

			// ClearGraphData has just set ItemsSource to null, so this always builds a fresh
			// collection and binds the grid to it.
			if (ListLossGraphData == null || dgStatus.ItemsSource == null)
			{
				ListLossGraphData = new ObservableCollection<ILossGraphData>();
				dgStatus.ItemsSource = ListLossGraphData;
			}

			if (tool.Status.Training.IsBusy)
			{
				// Draws the entries recorded so far before subscribing, so later events continue
				// from the current _LastIndex.
				UpdateRealtimeLossData(null, null);

				CurrentTool.LossGraphUpdated += UpdateRealtimeLossData;
			}
			else if (tool.Status.IsReady)
			{
				LoadSavedGraphData();
			}
			else
			{
				ShowGraph = false;
			}

			CurrentTool.Modified += CurrentTool_Modified;

			// Setting DataContext to null and back makes bindings re-read the properties that
			// raise no change notification.
			DataContext = null;
			DataContext = this;
		}

		/// <summary>
		/// When an idle tool leaves the ready state, the shown data is wiped on the UI thread and
		/// the graph hidden; CurrentTool and its subscriptions stay.
		/// </summary>
		private void CurrentTool_Modified(ITool tool, bool reset)
		{
			if (CurrentTool == null)
				return;

			if (tool.Status.IsBusy)
				return;

			//Reset Loss Graph
			if (!tool.Status.IsReady)
			{
				DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					this._LastIndex = 0;
					this.ListLossGraphData?.Clear();
					this.dgStatus.ItemsSource = null;
					this._LineSeries?.Points?.Clear();
					this.DataPlot?.Annotations?.Clear();
					this.DataPlot?.InvalidatePlot(true);

					this.ShowGraph = false;
					this.IsZoomAndPan = false;
				});
			}
		}

		#region Loss Graph
		// Creates and initializes the loss graphs for training.
		private void InitLossGraph()
		{
			// Both axes start with zoom and pan off until SetAxisZoomAndPanMode enables them; the
			// single LineSeries made here is reused for every tool.
			DataPlot = new PlotModel
			{
				PlotAreaBorderColor = OxyColors.Black,
				PlotAreaBackground = OxyColors.White,
				PlotAreaBorderThickness = new OxyThickness(1)
			};


			var xAxis = new LinearAxis
			{
				Title = BeldeVia.UI.Properties.Resources.LossGraph_Loss_Graph_Epoch,
				Position = AxisPosition.Bottom,
				MajorGridlineStyle = LineStyle.Dot,
				MinorGridlineStyle = LineStyle.Dot,
				MajorGridlineColor = OxyColors.Gray,
				TicklineColor = OxyColors.Gray,
				IsZoomEnabled = false,
				IsPanEnabled = false
			};
			DataPlot.Axes.Add(xAxis);

			var yLossAxis = new LinearAxis()
			{
				Title = BeldeVia.UI.Properties.Resources.LossGraph_Loss_Graph_Loss,
				MajorGridlineStyle = LineStyle.Dot,
				MinorGridlineStyle = LineStyle.Dot,
				MajorGridlineColor = OxyColors.Gray,
				MaximumPadding = 0.05,
				MinimumPadding = 0.05,
				TicklineColor = OxyColors.Gray,
				IsZoomEnabled = false,
				IsPanEnabled = false
			};
			DataPlot.Axes.Add(yLossAxis);

			_LineSeries = new LineSeries()
			{
				Title = "",
				StrokeThickness = 1,
				Color = OxyColors.Blue,
			};
			DataPlot.Series.Add(_LineSeries);
		}

		/// <summary>
		/// Clear all previous loss graph data
		/// </summary>
		private void ClearGraphData()
		{
			// Resetting the index to zero makes the next live update take the whole list again.
			_LastIndex = 0;
			this.ListLossGraphData?.Clear();
			this.dgStatus.ItemsSource = null;
			_LineSeries?.Points?.Clear();
			DataPlot?.Annotations?.Clear();
			DataPlot?.InvalidatePlot(true);

			if (this.CurrentTool != null)
			{
				this.CurrentTool.LossGraphUpdated -= UpdateRealtimeLossData;
				this.CurrentTool.Modified -= CurrentTool_Modified;
				this.CurrentTool = null;
			}
		}

		/// <summary>
		/// Loade previous loss graph data
		/// </summary>
		private void LoadSavedGraphData()
		{
			// An empty list hides the graph and warns only while the window is visible; null hides
			// it silently; otherwise a copy of the list is drawn.
			var lossDatas = CurrentTool.GetLossGraphData(false);
			if (lossDatas != null && lossDatas.Count() == 0)
			{
				ShowGraph = false;
				if (this.IsVisible)
				{
					var messageBoxService = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>();
					messageBoxService.Show(BeldeVia.UI.Properties.Resources.LossGraph_TheLossOfAToolTrainedInTheOlderVersion, BeldeVia.UI.Properties.Resources.LossGraphCaption_LossDataDoesntExist, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				}
				return;
			}

			if (lossDatas == null)
			{
				ShowGraph = false;
				return;
			}

			this.UpdateSavedLossData(new List<ILossGraphData>(lossDatas));
		}

		/// <summary>
		/// Initialize loss graph
		/// </summary>
		public void InitRealtimeLossData()
		{
			// Queued on the dispatcher; the grid is rebound to the same ListLossGraphData so it
			// shows the cleared collection.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this.ListLossGraphData?.Clear();
				this.dgStatus.ItemsSource = null;
				this.dgStatus.ItemsSource = this.ListLossGraphData;
				this._LastIndex = 0;
			    this._LineSeries.Points.Clear();
                this.DataPlot.Annotations.Clear();
                this.DataPlot.InvalidatePlot(true);

                //when Mark Ready, there is no invocation of the other "LossGraphUpdated -=" operation
                this.ShowGraph = true;
                if (this.CurrentTool != null)
                {
                    // Removing a handler that is not attached does nothing, so this pair leaves
                    // exactly one subscription however often it runs.
                    this.CurrentTool.LossGraphUpdated -= UpdateRealtimeLossData;
                    this.CurrentTool.LossGraphUpdated += UpdateRealtimeLossData;
                }
			}));
		}

		/// <summary>
		/// Update loss graph data
		/// </summary>
		private void UpdateRealtimeLossData(object sender, EventArgs e)
		{

			lock (LockUpdateLoss)
			{
				if (CurrentTool == null || CurrentTool.ListRealtimeLossGraph == null)
				{
					return;
				}

                // With an empty progress description and an idle tool, no points are added; only
                // the best-epoch marker from the last entry is redrawn.
                if (CurrentTool.Progress.Description.Equals("") && !CurrentTool.Status.IsBusy)
				{
					var lossData = CurrentTool.ListRealtimeLossGraph.LastOrDefault();
					if (lossData != null)
					{
						DisplayBestLossEpochPoint(lossData.MinEpoch, lossData.MinLoss);
						this.DataPlot.InvalidatePlot(false);
					}
					return;
				}
                
				// The query is deferred: the Count in the log and the foreach on the UI thread
				// each filter against _LastIndex as it stands when they run.
				var updateLossGraph = CurrentTool.ListRealtimeLossGraph.Where(a => a.Index > _LastIndex);


				//Debug
				if (this.Visibility == Visibility.Visible)
				{
					logger.Info(string.Format("[UpdateRealtimeLossData]ListRealtimeLossGraph.Count: {0}, ", CurrentTool.ListRealtimeLossGraph.Count)
						+ string.Format("updateLossGraph.Count: {0}", updateLossGraph.Count()));
				}

				DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					// The tool may have been cleared between queuing and running this callback.
					if (CurrentTool == null || CurrentTool.ListRealtimeLossGraph == null)
					{
						return;
					}

					foreach (var item in updateLossGraph)
					{
						ListLossGraphData.Add(item);
						// Series[0] is _LineSeries, the only series this class adds to DataPlot.
						DataPoint p = new DataPoint(item.CurrentEpoch, item.CurrentLoss);
						(DataPlot?.Series[0] as LineSeries)?.Points?.Add(p);
					}

					DataPlot.InvalidatePlot(true);

					if (IsAutoScroll)
					{
						// The grid holds the same entry objects, so ScrollIntoView finds the last
						// one.
						var lastData = CurrentTool?.ListRealtimeLossGraph?.LastOrDefault() ?? null;
						if (lastData != null)
							dgStatus.ScrollIntoView(lastData);
					}

					//Debug
					if (this.Visibility == Visibility.Visible)
					{
						logger.Info(string.Format("[UpdateRealtimeLossData]ListLossGraphData.Count: {0}", ListLossGraphData.Count));
					}

					var last = ListLossGraphData.LastOrDefault();
					// Example: with entries 1 to 5 shown, _LastIndex is 5; a list later holding 1
					// to 7 adds 6 and 7 and sets it to 7.
					_LastIndex = last == null ? 0 : last.Index;
				});
			}
		}

		/// <summary>
		/// Update saved loss data
		/// </summary>
		/// <param name="listLossGraph"> List of loss graph.</param>
		public void UpdateSavedLossData(List<ILossGraphData> listLossGraph)
		{
			// Plot rebuilding is queued at Background priority, while the grid is rebound at once
			// on the calling thread to its own copy of the list, not to ListLossGraphData.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				DataPlot.Series.Clear();
				DataPlot.Annotations.Clear();

				if (listLossGraph != null && listLossGraph.Count > 0)
				{
					_LineSeries.Points.Clear();
					listLossGraph.ForEach(element =>
					{
						_LineSeries.Points.Add(new DataPoint(element.CurrentEpoch, element.CurrentLoss));
					});
				}

				// Re-adds the reused series after the Clear above, keeping it at index 0.
				DataPlot.Series.Add(_LineSeries);
				var lastData = listLossGraph.LastOrDefault();
				// The marker uses the best epoch and loss stored on the last entry.
				DisplayBestLossEpochPoint(lastData.MinEpoch, lastData.MinLoss);

				DataPlot?.InvalidatePlot(true);
			}), DispatcherPriority.Background);


			dgStatus.ItemsSource = null;
			dgStatus.ItemsSource = new ObservableCollection<ILossGraphData>(listLossGraph);
			dgStatus.ScrollIntoView(listLossGraph.Last());
		}

		private void SetAxisZoomAndPanMode(bool enabled)
		{
			foreach (var item in DataPlot?.Axes)
			{
				item.IsZoomEnabled = enabled;
				item.IsPanEnabled = enabled;
				// Resetting each axis when zoom and pan are turned off returns the view to the
				// full data range.
				if (!enabled) item.Reset();
			}
			DataPlot.InvalidatePlot(false);
		}

		/// <summary>
		/// Display best loss epoch point
		/// </summary>
		/// <param name="x">Best Epoch</param>
		/// <param name="y">Best Loss</param>
		public void DisplayBestLossEpochPoint(double x, double y)
		{
			// Clearing first keeps a single best-point marker on the plot.
			DataPlot?.Annotations.Clear();

			var pa = new PointAnnotation()
			{
				Fill = OxyColors.Red,
				X = x,
				Y = y,
				ToolTip = $"{BeldeVia.UI.Properties.Resources.LossGraph_Status_Best_Epoch}: {x}\r\n" +
				$"{BeldeVia.UI.Properties.Resources.LossGraph_Status_Best_Loss}: {y}"
			};

			pa.MouseDown -= PointAnnotation_MouseDown;
			pa.MouseDown += PointAnnotation_MouseDown;

			DataPlot?.Annotations.Add(pa);
		}

		private void PointAnnotation_MouseDown(object sender, OxyMouseDownEventArgs e)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				var pa = sender as PointAnnotation;
				if (pa == null)
				{
					return;
				}

				// Selects the first row whose epoch equals the marker's X exactly; this class sets
				// ItemsSource only to an ObservableCollection or null, and null gives no match.
				var listItem = ((ObservableCollection<ILossGraphData>)dgStatus.ItemsSource)?.Where(a => a.CurrentEpoch == pa.X).FirstOrDefault() ?? null;
				if (listItem != null)
				{
					dgStatus.SelectedItem = listItem;
					dgStatus.ScrollIntoView(listItem);
				}
			});

		}
		#endregion

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string prop)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}
		#endregion
	}

	/// <summary>
	/// Extensions to WPF Window class to manipulate minimize button
	/// </summary>
	static class WindowExtensions
	{
		const int GWL_STYLE = -16;
		const int WS_MINIMIZEBOX = 0x20000;

		[DllImport("user32.dll")]
		static extern int GetWindowLong(IntPtr hwnd, int index);

		[DllImport("user32.dll")]
		static extern int SetWindowLong(IntPtr hwnd, int index, int value);

		internal static void HideMinimizeButtons(this Window window)
		{
			IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
			var currentStyle = GetWindowLong(hwnd, GWL_STYLE);

			// Clears only the minimize-box bit and keeps every other style bit of the window.
			SetWindowLong(hwnd, GWL_STYLE, (currentStyle & ~WS_MINIMIZEBOX));
		}
	}
}
