/*
 * Code-behind for a tool pill that binds its toggle button to the parent's selected tool and
 * supports dragging and dropping pills. A drag carries the pill's tool, or its stream when the
 * pill has no tool. Drag-over allows Move only for a dragged tool that is not this tool, its
 * parent or one of its ancestors. A drop moves the dragged tool onto this pill's tool and shows a
 * message box when the move fails.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	using Point = System.Windows.Point;

	public partial class ToolPill : UserControl, INotifyPropertyChanged
	{
		public ToolPill()
		{
			// Bindings are set whenever the DataContext changes, and only for chain pill view
			// models. The converter is given this pill as its Parent.
			DataContextChanged += (sender, args) =>
			{
				if (DataContext is IToolChainPillViewModelBase)
				{
					toolButton.SetBinding(
						ToggleButton.IsCheckedProperty,
						new Binding("Parent.Tool")
						{
							Mode = BindingMode.TwoWay,
							Converter = new SelectToolConverter { Parent = this }
						});

					// Naming the group after the parent's stream puts the pills of one stream into
					// a single radio group.
					toolButton.SetBinding(
						RadioButton.GroupNameProperty,
						new Binding("Parent.Stream.Name"));
				}
			};

			InitializeComponent();

			// Shared by the two handlers below: mouse-down records the press point, and mouse-move
			// measures its distance from it.
			var startPoint = new Point();
			PreviewMouseLeftButtonDown += (o, e) =>
			{
				startPoint = e.GetPosition(null);
			};

			PreviewMouseMove += (o, e) =>
			{
				// Passive parents never start a drag.
				if (ViewModel.Parent.IsPassive)
				{
					return;
				}

				var mousePos = startPoint - e.GetPosition(null);

				if (e.LeftButton != MouseButtonState.Pressed)
				{
					return;
				}

				// Movement within the system minimum drag distance on both axes starts no drag;
				// for example, 2 px each way stays below a minimum of 4.
				if (Math.Abs(mousePos.X) <=
					SystemParameters.MinimumHorizontalDragDistance &&
					Math.Abs(mousePos.Y) <=
					SystemParameters.MinimumVerticalDragDistance)
				{
					return;
				}

				// A pill without a tool drags its stream under the stream format; otherwise its
				// tool goes under the tool format.
				if (Tool == null)
				{
					DragDrop.DoDragDrop(
						this,
						new DataObject("raltefenStreamUuid", ViewModel.Parent.Stream),
						DragDropEffects.Move);

					return;
				}

				DragDrop.DoDragDrop(
					this,
					new DataObject("raltefenToolUuid", Tool),
					DragDropEffects.Move);
			};

			var dragOver = new DragEventHandler((o, e) =>
			{
				// The default is no drop, and only tool data can change it to Move.
				e.Effects = DragDropEffects.None;

				if (e.Data.GetDataPresent("raltefenToolUuid"))
				{
					var tool = (ITool)e.Data.GetData("raltefenToolUuid");

					try
					{
						// This tool pill has no tool attached and the dragged tool is not presented in
						// this stream or tool chain
						if ((Tool == null && tool.Parent != null)     ||
						    (Tool != tool && Tool != tool.Parent         &&
						     Tool.Type    != ToolType.BlueRead     &&
						     !tool.Children.Descendants.Contains(Tool)))
						{
							e.Effects = DragDropEffects.Move;
						}
					}
					catch
					{
						// ignore
					}
				}

				e.Handled = true;
			});

			// One handler serves both DragEnter and DragOver, so the allowed effect is the same on
			// entry and while hovering.
			DragOver += dragOver;
			DragEnter += dragOver;

			Drop += (o, e) =>
			{
				var tool = (ITool)e.Data.GetData("raltefenToolUuid");
				try
				{
					// Tool is null for a pill without a tool, so Move then receives null.
					tool.Move(Tool);
				}
				catch (BeldeVia.Exception exception)
				{
					BeldeVia.UI.WindowService.ShowMessageBox(
						exception.Message,
						BeldeVia.UI.Properties.Resources.StreamCommands_MoveTool,
						MessageBoxButton.OK,
						MessageBoxImage.Hand);
				}
			};
		}

		public IToolChainPillViewModelBase ViewModel =>
			DataContext as IToolChainPillViewModelBase;

		public ITool Tool
		{
			get
			{
				// Null unless the view model is a tool pill view model, which is how stream-only
				// pills are told apart.
				if (!(ViewModel is IToolChainToolPillViewModel viewModel))
				{
					return null;
				}

				return viewModel.Tool;
			}
		}

		private void RaisePropertyChanged(string prop)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
