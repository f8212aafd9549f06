/*
 * A WPF window that edits the models of one tool, with at most one window per tool. Open creates a
 * window or reuses the existing one. Setting Tool subscribes to that tool's parameter-change and
 * closing events and selects its first model. Setting Model clears the node selection and redraws.
 * Commands registered in the constructor add and remove models and nodes, move the origin,
 * optimize and reorder. Mouse handlers rotate the whole model or drag one node, previewing with
 * render transforms until release. Most edits run inside tool.Parameters.DeferChangedSignal()
 * scopes, and parameter changes under "models/" plus the current model name redraw the view on the
 * dispatcher thread.
 */
namespace BeldeVia.Training.UI
{
    using global::BeldeVia.Training.ModelExtensions;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class ModelEditor : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Registry of open editors, one per tool. Each entry is removed when its window's Closed
        /// event fires, so Open can reuse a window instead of creating a second one for the same
        /// tool.
        /// </summary>
        private static List<ModelEditor> modelEditors = new List<ModelEditor>();

        /// <summary>
        /// Defaults to false. Open binds it to a same-named property of the application object only
        /// when that object's type declares one.
        /// </summary>
        public static readonly DependencyProperty IsExpertModeProperty = DependencyProperty.Register("IsExpertMode", typeof(bool), typeof(ModelEditor), new PropertyMetadata(false));

        /// <summary>
        /// Returns the editor whose Tool equals the given tool if one exists. Otherwise it creates,
        /// registers and owns a new one under the main window. In both cases the window is shown
        /// and brought to the front.
        /// </summary>
        public static ModelEditor Open(IBlueTool tool)
        {
            ModelEditor me = modelEditors.FirstOrDefault(q => q.Tool == tool);
            if (me == null)
            {
                me = new ModelEditor() { Tool = tool };
                modelEditors.Add(me);
                // Removing the window on Closed keeps the static list from holding closed windows.
                // The lambda captures the new window.
                me.Closed += (o, e) => modelEditors.Remove(me);
                // This reflection check lets any Application subclass opt in. The binding is set
                // only when the running application exposes IsExpertMode; otherwise the default
                // false stays.
                if (Application.Current.GetType().GetProperty(nameof(IsExpertMode)) != null)
                {
                    me.SetBinding(IsExpertModeProperty, new System.Windows.Data.Binding(nameof(IsExpertMode)) { Source = Application.Current });
                }
                me.Owner = Application.Current.MainWindow;
            }

            me.Show();
            me.Activate();

            return me;
        }

        /// <summary>
        /// The constructor is private, so windows are created only through Open. The window is its
        /// own DataContext so XAML bindings reach Tool, Model, NodeSelection, Points and the info
        /// strings. The command lambdas read the tool field when they run, not at construction, so
        /// they act on whatever tool is current.
        /// </summary>
        private ModelEditor()
        {
            this.InitializeComponent();

            this.DataContext = this;

            // A TextBox that still has keyboard focus may hold an edit its binding has not yet
            // pushed to the source, so it is pushed explicitly here. Setting Tool to null
            // afterwards unsubscribes from the tool's events and clears Model.
            Closing += (o, e) =>
            {
                if (Keyboard.FocusedElement is TextBox b)
                {
                    var bindingExpression = b.GetBindingExpression(TextBox.TextProperty);
                    if (bindingExpression != null && !b.IsReadOnly && b.IsEnabled)
                    {
                        bindingExpression.UpdateSource();
                    }
                }
                Tool = null;
            };

            //commands for menu and toolbar
            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.AddModel,
                                                       (o, e) => 
                                                       {
                                                           // Finds the first free name: the plain resource name
                                                           // first, then the Model0 format filled with 2, 3 and
                                                           // so on. For example, if the base name and the
                                                           // variant with 2 both exist, the loop stops at 3.
                                                           // The new model becomes the current one.
                                                           var baseName = Properties.Resources.Model;
                                                           var i = 2;
                                                           while (tool.Models.Names.Contains(baseName))
                                                           {
                                                               baseName = string.Format(Properties.Resources.Model0, i++);
                                                           }
                                                           Model = tool.Models.Add(baseName, ModelType.BlueModel);
                                                       }, (o, e) => e.CanExecute = true));

            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.RemoveModel,
                                                       (o, e) => 
                                                       {
                                                           // Confirmation is asked only when a node model has
                                                           // nodes; empty or non-node models are removed
                                                           // without a prompt. Afterwards the first remaining
                                                           // model, or null, becomes current.
                                                           if (Model is INodeModel nm && nm.Nodes.Count > 0 && MessageBox.Show(Window.GetWindow(this), string.Format(Properties.Resources.RemoveModel0FromTool, Model.Name), Properties.Resources.RemoveModel, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                                                               return;

                                                           tool.Models.Remove(Model.Name);
                                                           Model = tool.Models.FirstOrDefault();
                                                       }, (o, e) => e.CanExecute = Model != null));

            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.AddNode,
                                                       (o, e) => 
                                                       {
                                                           // A new node added after an existing one gets the
                                                           // previous last node's values through NodeValues. It
                                                           // is then shifted right by twice its size so it does
                                                           // not cover that node. For example, size 5 at (10,
                                                           // 0) gives (20, 0). A first node keeps whatever Add
                                                           // gives it.
                                                           var ns = ((INodeModel)Model).Nodes;
                                                           var n = ns.Add();
                                                           
                                                           if (ns.Count > 1)
                                                           {
                                                               using (tool.Parameters.DeferChangedSignal())
                                                               {
                                                                   new NodeValues(ns[ns.Count - 2]).Assign(n);
                                                                   var pos = n.Position;
                                                                   pos.X += 2d * n.Size;
                                                                   n.Position = pos;
                                                               }

                                                               DrawModel();
                                                           }
                                                       }, (o, e) => e.CanExecute = Model is INodeModel));

            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.RemoveNodes,
                                                       (o, e) => 
                                                       {
                                                           // Indices are removed from highest to lowest. The
                                                           // selection is sorted by Index in
                                                           // nodeList_SelectionChanged and reversed here, so
                                                           // removing one node never shifts the index of a node
                                                           // still to be removed.
                                                           foreach (var i in NodeSelection.Nodes.Select(n => n.Index).Reverse().ToList())
                                                           {
                                                               ((INodeModel)Model).Nodes.Remove(i);
                                                           }
                                                           NodeSelection = null;
                                                           DrawModel();
                                                       }, (o, e) => e.CanExecute = NodeSelection != null));

            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.MoveOrigin,
                                                       (o, e) => 
                                                       {
                                                           // The command parameter picks the point that becomes
                                                           // the new origin. "centerOfGravity" averages the
                                                           // selected positions and "centerOfBoundingBox" takes
                                                           // the centre of their box; any other value leaves
                                                           // (0,0). Every node of the model, not only the
                                                           // selected ones, is then shifted by that vector.
                                                           var tag = e.Parameter as string;
                                                           var origin = new Vector(0d, 0d);
                                                           if (tag == "centerOfGravity")
                                                           {
                                                               foreach (var n in NodeSelection.Nodes)
                                                               {
                                                                   origin += (Vector)n.Position;
                                                               }
                                                               // The sum is divided by the count of selected list
                                                               // items. For example, (0,0) and (4,2) give (2,1).
                                                               origin /= nodeList.SelectedItems.Count;
                                                           }
                                                           else if (tag == "centerOfBoundingBox")
                                                           {
                                                               // Starting from a zero-size rectangle at the first
                                                               // selected position means the box covers only
                                                               // selected positions. For example, (1,1) and (5,3)
                                                               // give centre (3,2).
                                                               var r = new Rect(NodeSelection.Nodes.First().Position, new Size());
                                                               foreach (var n in NodeSelection.Nodes)
                                                               {
                                                                   r.Union(n.Position);
                                                               }
                                                               origin = (Vector)r.TopLeft + (Vector)r.Size / 2d;
                                                           }

                                                           using (tool.Parameters.DeferChangedSignal())
                                                           {
                                                               foreach (var n in ((INodeModel)Model).Nodes)
                                                               {
                                                                   n.Position -= origin;
                                                               }
                                                           }
                                                       }, (o, e) => e.CanExecute = Model != null && NodeSelection != null));

            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.Optimize,
                                                       (o, e) => 
                                                       {
                                                           // Preset dialog values are a match threshold of 0.9
                                                           // with labeled matches and node positions enabled.
                                                           // If the dialog does not return true, nothing is
                                                           // optimized.
                                                           var opd = new OptimizeModelData()
                                                           {
                                                               MatchThreshold = 0.9,
                                                               LabeledMatches = true,
                                                               NodePosition = true
                                                           };

                                                           var d = new Dialog()
                                                           {
                                                               Title = Properties.Resources.ModelEditorCommands_Optimize,
                                                               DataContext = opd,
                                                               Owner = this
                                                           };

                                                           bool? result = d.ShowDialog();
                                                           if (!result.Value)
                                                               return;

                                                           try
                                                           {
                                                               // The wait cursor is reset in finally. Exceptions
                                                               // from the optimization are shown as a warning
                                                               // instead of propagating. The optimization uses
                                                               // Tool.Database and the options chosen in the
                                                               // dialog.
                                                               Mouse.OverrideCursor = Cursors.Wait;
                                                               var n = Model as INodeModel;
                                                               using (tool.Parameters.DeferChangedSignal())
                                                               using (n.Nodes.DeferChangedSignal())
                                                               {
                                                                   ModelExtensions.Optimize(n, Tool.Database, opd.LabeledMatches, opd.MatchThreshold, opd.SearchSpace, opd.NodeFielding, opd.NodePosition, opd.NodeOrientation);
                                                               }
                                                           }
                                                           catch (Exception ex)
                                                           {
                                                               MessageBox.Show(this, ex.Message, Properties.Resources.ModelEditorCommands_Optimize, MessageBoxButton.OK, MessageBoxImage.Warning);
                                                           }
                                                           finally
                                                           {
                                                               Mouse.OverrideCursor = null;
                                                           }
                                                       }, (o, e) => e.CanExecute = Model is INodeModel m && m.Nodes.Count > 0));

            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.MoveBack,
                                                       (o, e) => 
                                                       {
                                                           using (tool.Parameters.DeferChangedSignal())
                                                           {
                                                               // Moves the single selected node to the end of the
                                                               // list. Its values are captured, the node is
                                                               // removed, a new node is appended and the values are
                                                               // assigned to it. Nodes that followed it move down
                                                               // one index.
                                                               var n = NodeSelection.Nodes.First();
                                                               var nv = new NodeValues(n);
                                                               var nl = ((INodeModel)Model).Nodes;
                                                               nl.Remove(n.Index);
                                                               n = nl.Add();
                                                               nv.Assign(n);
                                                           }
                                                       }, (o, e) => e.CanExecute = NodeSelection != null && NodeSelection.IsSingle));

            CommandBindings.Add(new SaveCommandBinding(ModelEditorCommands.Reorder,
                                                       (o, e) => 
                                                       {
                                                           // CanExecute requires at least two nodes. Both the
                                                           // tool parameters and the node list defer their
                                                           // change signals around the reorder.
                                                           var m = (INodeModel)Model;
                                                           using (tool.Parameters.DeferChangedSignal())
                                                           using (m.Nodes.DeferChangedSignal())
                                                           {
                                                               m.Reorder();
                                                           }
                                                       }, (o, e) => e.CanExecute = Model is INodeModel m && m.Nodes.Count > 1));
        }
                
        /// <summary>
        /// Switching tools unsubscribes the old tool's handlers before subscribing the new one's,
        /// so only one tool's Changed and Closing events reach this window. Assigning null only
        /// unsubscribes. Every assignment also resets Model to the tool's first model, or null.
        /// </summary>
        public IBlueTool Tool
        {
            get => tool;
            set
            {
                if (tool != null)
                {
                    tool.Parameters.Changed -= Update;
                    tool.Closing -= ToolClosing;
                }
                tool = value;
                RaisePropertyChanged(nameof(Tool));
                if (tool != null)
                {
                    tool.Parameters.Changed += Update;
                    tool.Closing += ToolClosing;
                }
                Model = tool?.Models.FirstOrDefault();
            }
        }

        /// <summary>
        /// Every assignment, even of the same model, clears the node selection and redraws.
        /// </summary>
        public IModel Model
        {
            get => model;
            set
            {
                model = value;
                RaisePropertyChanged(nameof(Model));
                NodeSelection = null;
                DrawModel();
            }
        }

        public NodeSelection NodeSelection
        {
            get => nodeSelection;
            set
            {
                nodeSelection = value;
                RaisePropertyChanged(nameof(NodeSelection));
            }
        }

        /// <summary>
        /// May be raised off the UI thread, which is why the redraw goes through Dispatcher.Invoke.
        /// Only parameter names starting with "models/" followed by the current model's name
        /// trigger it, as a prefix match.
        /// </summary>
        void Update(string name)
        {
            if (model != null && name.StartsWith("models/" + Model.Name))
            {
                Dispatcher.Invoke(() => DrawModel());
            }
        }

        /// <summary>
        /// Closes the window on the UI thread when the tool closes. Closing then runs the Closing
        /// handler, which detaches from the tool.
        /// </summary>
        void ToolClosing(ITool tool, ClosingEventArgs args)
        {
            Dispatcher.Invoke(() => Close());
        }

        /// <summary>
        /// Points and InfoString are refreshed first so bindings update even for non-node models.
        /// For node models, the canvas is sized to the bounding rectangle and shifted by its
        /// top-left corner. Stroke thickness is 0.5% of the geometric mean of width and height: a
        /// 100×400 box gives sqrt(40000) = 200, so thickness 1. Angle and scale controls appear
        /// from two nodes; aspect ratio and shear appear from three.
        /// </summary>
        private void DrawModel()
        {
            RaisePropertyChanged(nameof(Points));
            RaisePropertyChanged(nameof(InfoString));

            if (!(Model is INodeModel m))
                return;

            var r = BoundingRect;
            modelDesign.RenderTransform = new TranslateTransform(-r.Left, -r.Top);
            modelDesign.Width = r.Width;
            modelDesign.Height = r.Height;

            var thickness = 0.005 * Math.Sqrt(modelDesign.Width * modelDesign.Height);
            axis.StrokeThickness = polygon.StrokeThickness = thickness;

            searchSpaceAngle.Visibility = searchSpaceScale.Visibility = m.Nodes.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            searchSpaceAspectRatio.Visibility = searchSpaceShear.Visibility = m.Nodes.Count > 2 ? Visibility.Visible : Visibility.Collapsed;
        }

        public event PropertyChangedEventHandler PropertyChanged;


        private IBlueTool tool;

        private IModel model;

        private NodeSelection nodeSelection;

        /// <summary>
        /// While not null, this text overrides the computed InfoString. The drag handlers set it
        /// during a drag and reset it to null on release.
        /// </summary>
        private string infoString;

        /// <summary>
        /// Covers each node's position widened by its Size in every direction. For example, a
        /// size-1 node at (0,0) and a size-2 node at (4,0) give x from -1 to 6 and y from -2 to 2.
        /// With no nodes, a 2×2 box around the origin is returned.
        /// </summary>
        public Rect BoundingRect
        {
            get
            {
                if (Model is INodeModel m && m.Nodes.Count > 0)
                {
                    var r = new Rect(m.Nodes.First().Position, new Size());
                    foreach (var n in m.Nodes)
                    {
                        var p = (Point)n.Position;
                        var o = n.Size;
                        r.Union(p - new Vector(o, o));
                        r.Union(p + new Vector(o, o));
                    }
                    return r;
                }
                return new Rect(-1d, -1d, 2d, 2d);
            }
        }

        /// <summary>
        /// Node positions in list order, or null for a non-node model. A new collection is built on
        /// every read.
        /// </summary>
        public PointCollection Points
        {
            get
            {
                if (!(Model is INodeModel))
                    return null;
                return new PointCollection((Model as INodeModel).Nodes.Select(n => n.Position));
            }
        }

        /// <summary>
        /// Explicit text wins. Otherwise, with exactly one node selected, shows that node's label
        /// using the list's selected index; with any other selection it is null.
        /// </summary>
        public string InfoString
        {
            get
            {
                if (infoString != null)
                    return infoString;

                if (NodeSelection != null && NodeSelection.IsSingle)
                    return string.Format(Properties.Resources.Node0, nodeList.SelectedIndex);
                return null;
            }
            set
            {
                infoString = value;
                RaisePropertyChanged(nameof(InfoString));
            }
        }

        private string hintMessage;

        public string HintMessage
        {
            get => hintMessage;
            set
            {
                hintMessage = value;
                RaisePropertyChanged(nameof(HintMessage));
            }
        }

        private void closeWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void renameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            modelRenameBox.Visibility = Visibility.Collapsed;
        }

        private void renameModel(object sender, RoutedEventArgs e)
        {
            modelRenameBox.Visibility = Visibility.Visible;
            modelRenameBox.SelectAll();
            modelRenameBox.Focus();
        }

        /// <summary>
        /// A message is shown only when a validation error is added, not when one is cleared.
        /// </summary>
        private void modelRenameBox_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
                MessageBox.Show(Window.GetWindow(this), e.Error.Exception.Message, Properties.Resources.RenamingModel, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Return pushes the rename to the source explicitly. The box is hidden here, whereas
        /// losing focus collapses it.
        /// </summary>
        private void modelRenameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var be = modelRenameBox.GetBindingExpression(TextBox.TextProperty);
                be.UpdateSource();
                modelRenameBox.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// When a node is pressed, true rotates the whole model and false drags the selected node.
        /// </summary>
        public bool MouseDragRotates { get; set; }

        /// <summary>
        /// Captures the mouse to the node's canvas so moves and the release are still received when
        /// the pointer leaves it. If a ListBox takes the capture, it is taken back. Each press adds
        /// move and release handlers that remove themselves on release.
        /// </summary>
        private void NodeMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var nodeCanvas = (Canvas)sender;
            var contentPresenter = (ContentPresenter)nodeCanvas.TemplatedParent;
            nodeCanvas.CaptureMouse();
            nodeCanvas.LostMouseCapture += (o, a) =>
            {
                if (Mouse.Captured is ListBox)
                    nodeCanvas.CaptureMouse();
            };

            if (MouseDragRotates)
            {
                var mouseDown = e.GetPosition(modelDesign);
                HintMessage = Properties.Resources.PressShiftToSnapTo5;

                MouseEventHandler mouseMoveHandler = (o, a) =>
                {
                    var pos = a.GetPosition(modelDesign);
                    // The angle in degrees is the change in the pointer's polar angle around the
                    // canvas origin since the press. For example, pressing at (1,0) and moving to
                    // (0,1) gives 90. With Shift alone held, the angle snaps to multiples of 5, so
                    // 47 becomes 45.
                    var angle = (Math.Atan2(pos.Y, pos.X) - Math.Atan2(mouseDown.Y, mouseDown.X)) * 180d / Math.PI;
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        angle = Math.Round(angle / 5d) * 5d;
                    }

                    rotateTransform.Angle = angle;
                    InfoString = string.Format(Properties.Resources.RotateBy0F1, angle);
                };

                MouseButtonEventHandler mouseUpHandler = null;
                mouseUpHandler = (o, a) =>
                {
                    nodeCanvas.MouseMove -= mouseMoveHandler;
                    nodeCanvas.PreviewMouseLeftButtonUp -= mouseUpHandler;

                    // On release the previewed rotation is applied to the data. Each position is
                    // transformed, and oriented nodes also get the angle added in radians. The
                    // transform is then reset to 0 so the preview is not applied on top of the new
                    // positions.
                    using (tool.Parameters.DeferChangedSignal())
                    {
                        foreach (var node in ((INodeModel)Model).Nodes)
                        {
                            node.Position = rotateTransform.Transform(node.Position);
                            if (node.Oriented)
                            {
                                node.Angle += rotateTransform.Angle * Math.PI / 180d;
                            }
                        }
                    }
                    rotateTransform.Angle = 0d;
                    InfoString = HintMessage = null;
                };

                nodeCanvas.MouseMove += mouseMoveHandler;
                nodeCanvas.PreviewMouseLeftButtonUp += mouseUpHandler;
            }
            else
            {
                // Dragging works only on the node currently selected in the list. Pressing any
                // other node just captures the mouse.
                if (!(nodeCanvas.DataContext is INode node && node == nodeList.SelectedItem))
                    return;

                var translateTransform = new TranslateTransform();
                contentPresenter.RenderTransform = translateTransform;

                var mouseDown = e.GetPosition(modelDesign);
                // The number of decimals shown depends on model size: max(0, 2 − log10 of the
                // geometric mean of the bounding box), rounded. A 100×100 box gives 0 decimals and
                // a 1×1 box gives 2. That number is formatted into the resource to build a second
                // format string.
                var format = string.Format(Properties.Resources.Position0F0, Math.Round(Math.Max(0d, 2 - Math.Log10(Math.Sqrt(BoundingRect.Width * BoundingRect.Height)))));

                // Shift snaps the offset to a grid one tenth of the node's size. For example, size
                // 5 gives a step of 0.5, so an offset of 1.3 becomes 1.5.
                var gridStep = node.Size / 10;
                HintMessage = string.Format(Properties.Resources.PressShiftToSnapTo0, gridStep);

                MouseEventHandler mouseMoveHandler = (o, a) =>
                {
                    var offset = a.GetPosition(modelDesign) - mouseDown;
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        offset.X = Math.Round(offset.X / gridStep) * gridStep;
                        offset.Y = Math.Round(offset.Y / gridStep) * gridStep;
                    }

                    // While dragging, only the render transform moves; the node's Position changes
                    // once, on release.
                    translateTransform.X = offset.X;
                    translateTransform.Y = offset.Y;
                    InfoString = string.Format(format, node.Position + offset);
                };

                MouseButtonEventHandler mouseUpHandler = null;
                mouseUpHandler = (o, a) =>
                {
                    nodeCanvas.MouseMove -= mouseMoveHandler;
                    nodeCanvas.PreviewMouseLeftButtonUp -= mouseUpHandler;
                    // The preview transform is cleared before the same offset is added to
                    // Position, so the node is not displaced twice.
                    contentPresenter.RenderTransform = Transform.Identity;
                    node.Position += new Vector(translateTransform.X, translateTransform.Y);
                    InfoString = HintMessage = null;
                };

                nodeCanvas.MouseMove += mouseMoveHandler;
                nodeCanvas.PreviewMouseLeftButtonUp += mouseUpHandler;
            }
        }

        /// <summary>
        /// Ends the capture taken on press. The drag handlers' PreviewMouseLeftButtonUp runs before
        /// this bubbling handler.
        /// </summary>
        private void Canvas_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var nodeCanvas = (Canvas)sender;
            nodeCanvas.ReleaseMouseCapture();
        }

        public bool IsExpertMode
        {
            get => (bool)GetValue(IsExpertModeProperty);
            set => SetValue(IsExpertModeProperty, value);
        }

        /// <summary>
        /// Marking the request handled stops the list from scrolling items into view on its own.
        /// </summary>
        private void ListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Builds the selection sorted by Index, which RemoveNodes relies on. An empty selection
        /// becomes null, which disables the selection commands. InfoString is refreshed because its
        /// text depends on the selection.
        /// </summary>
        private void nodeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NodeSelection = nodeList.SelectedItems.Count > 0 ? new NodeSelection { Tool = Tool, Nodes = nodeList.SelectedItems.Cast<INode>().OrderBy(n => n.Index).ToList() } : null;
            RaisePropertyChanged(nameof(InfoString));
        }

        /// <summary>
        /// Clicking the grid background clears the list selection, and SelectionChanged then sets
        /// NodeSelection to null.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            nodeList.SelectedIndex = -1;
        }

        private void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }


    }
}
