/*
 * Editor for a node model drawn as a set of points. Each command edits node positions, angles,
 * count or order and then refreshes the drawing properties and command states through RefreshView.
 * Edits run inside the tool parameters' DeferChangedSignal scope, and some also inside the node
 * collection's scope. Tool parameter changes whose name falls under this model also refresh the
 * view. NodeSelection, SelectedIndex and MouseDragRotates are set from outside and decide which
 * nodes a command touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.ModelExtensions;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    using Rect = System.Windows.Rect;
    using Size = System.Windows.Size;
    using Vector = System.Windows.Vector;

    public class NodeModelEditorViewModel : ModelEditorViewModelBase
    {
        public NodeModelEditorViewModel(IBlueTool tool, IModel model) : base(tool, model)
        {
            // A drag completion is accepted only after a drag start: DragInitiatedCommand enables
            // it and DragCompleted disables it again, so each started drag completes at most once.
            DragInitiatedCommand = new RelayCommand(() => CanExecuteDragCompleted = true);
            DragCompletedCommand = new RelayCommand<Func<Point, Point>>(DragCompleted, o => CanExecuteDragCompleted);
            AddNodeCommand = new RelayCommand(AddNode);
            RemoveNodesCommand = new RelayCommand(RemoveNodes, () => NodeSelection != null);
            MoveOriginCommand = new RelayCommand<string>(MoveOrigin, what => Model != null && NodeSelection != null);
            OptimizeModelCommand = new RelayCommand(OptimizeModel,
                () => HasAtLeastNNodes(1));
            MoveBackCommand =
                new RelayCommand(MoveBack, () => NodeSelection != null);
            ReorderCommand = new RelayCommand(Reorder, () => HasAtLeastNNodes(2));
        }

        public void DragCompleted(Func<Point, Point> transformer)
        {
            CanExecuteDragCompleted = false;

            // In rotate mode every node is moved by the transformer, and oriented nodes also turn
            // by the angle of the transformed point (100, 0). For a pure 90 degree rotation about
            // the origin, that point maps to (0, 100), Atan2 gives pi/2, and each oriented angle
            // grows by pi/2.
            if (MouseDragRotates)
            {
                using (Tool.Parameters.DeferChangedSignal())
                {
                    foreach (INode node in Model.Nodes)
                    {
                        if (transformer != null)
                        {
                            node.Position = transformer(node.Position);
                            Point onePixelRightFromOrigin = transformer(new Point(100, 0));
                            double rotation = Math.Atan2(onePixelRightFromOrigin.Y, onePixelRightFromOrigin.X);
                            if (node.Oriented)
                                node.Angle += rotation;
                        }
                    }
                }
            }
            else
            {
                using (Tool.Parameters.DeferChangedSignal())
                {
                    // Without rotation only the node at SelectedIndex moves, so SelectedIndex must
                    // point at an existing node here.
                    if (transformer != null)
                    {
                        Model.Nodes[SelectedIndex].Position = transformer(Model.Nodes[SelectedIndex].Position);
                    }
                }
            }

            RefreshView();
        }

        public void AddNode()
        {
            var nodes = Model.Nodes;
            var newNode = nodes.Add();
            // A node added to a non-empty model copies the values of the node before it and is
            // then shifted right by twice its size; a previous node at (10, 5) with size 3 gives a
            // new node at (16, 5).
            if (nodes.Count > 1)
            {
                using (Tool.Parameters.DeferChangedSignal())
                {
                    new NodeValues(nodes[nodes.Count - 2]).Assign(newNode);

                    var position = newNode.Position;
                    position.X += 2 * newNode.Size;
                    newNode.Position = position;
                }
            }

            RefreshView();
        }

        public void RemoveNodes()
        {
            // Indices are copied into a list before any removal and then removed from last to
            // first in selection order. With an ascending selection, earlier removals never shift
            // the indices still to be removed.
            foreach (int index in NodeSelection.ModelItems.Select(n => n.Index).Reverse().ToList())
            {
                Model.Nodes.Remove(index);
            }

            NodeSelection = null;

            RefreshView();
        }

        public void MoveOrigin(string what)
        {
            if (NodeSelection.ModelItems.Count == 0)
            {
                return;
            }

            Vector offset = new Vector(0, 0);

            // The centre of gravity is the mean of the selected positions: (0, 0) and (4, 2) give
            // (2, 1).
            if (what == "centerOfGravity")
            {
                foreach (INode modelItem in NodeSelection.ModelItems)
                {
                    offset += (Vector)modelItem.Position.wpf();
                }

                offset = offset / NodeSelection.ModelItems.Count;
            }
            else if (what == "centerOfBoundingBox")
            {
                // The box starts as a zero-size rect at the first selected position and grows to
                // contain the others. For (0, 0), (4, 2) and (1, 5) it spans 0..4 by 0..5, giving
                // a centre of (2, 2.5). Any other value of what leaves the offset at zero.
                Rect bbox = new Rect(NodeSelection.ModelItems.First().Position.wpf(), new Size(0, 0));
                foreach (INode modelItem in NodeSelection.ModelItems)
                {
                    bbox.Union(modelItem.Position.wpf());
                }

                offset = (Vector)bbox.TopLeft + (Vector)bbox.Size / 2;
            }

            using (Tool.Parameters.DeferChangedSignal())
            {
                // Every node, selected or not, is shifted by the same offset, so the chosen point
                // becomes the model origin and the shape is kept.
                foreach (INode node in Model.Nodes)
                {
                    node.Position -= offset.raltefen();
                }
            }

            RefreshView();
        }

        public void OptimizeModel()
        {
            OptimizeModelData optimizeModelData = new OptimizeModelData()
            {
                MatchThreshold = 0.9,
                LabeledMatches = true,
                NodePosition = true
            };

            IOptionsDialogService dlg = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            dlg.Title = BeldeVia.UI.Properties.Resources.ModelEditor_OptimizeTooltip;
            dlg.DataContext = optimizeModelData;
            var result = dlg.ShowDialog();
            // Cancelling the options dialog leaves the model untouched and skips the refresh.
            if (!result.Value)
            {
                return;
            }

            try
            {
                // We disable the UI just in case something goes wrong and releases don't happen,
                // and so the user cannot run the optimizer multiple times accidentally
                if (ServiceLocator.IsInitialized &&
                    ServiceLocator.Instance.IsRegistered<IBusyService>())
                {
                    ServiceLocator.Instance.GetExistingInstance<IBusyService>()
                        ?.PrepareForLongRunningOperation(true);
                }

                using (Tool.Parameters.DeferChangedSignal())
                using (Model.Nodes.DeferChangedSignal())
                {
                    Model.Optimize(Tool.Database, optimizeModelData.LabeledMatches, optimizeModelData.MatchThreshold,
                        optimizeModelData.SearchSpace, optimizeModelData.NodeFielding,
                        optimizeModelData.NodePosition, optimizeModelData.NodeOrientation);
                }
            }
            catch (Exception ex)
            {
                // Optimizer failures are reported as a warning, and the view is refreshed
                // afterwards either way.
                ServiceLocator.Instance.GetNewInstance<IWarningMessageBoxService>().Show(ex.Message, BeldeVia.UI.Properties.Resources.ModelEditor_OptimizeTooltip);
            }

            this.RefreshView();
        }

        public void MoveBack()
        {
            using (Tool.Parameters.DeferChangedSignal())
            {
                // The values of the non-selected nodes are snapshotted first. Each such node is
                // then removed and a copy appended at the end, so the selected nodes end up ahead
                // of the copies.
                Dictionary<INode, NodeValues> nonSelectedNodes = new Dictionary<INode, NodeValues>();
                foreach (INode node in Model.Nodes.Except(NodeSelection.ModelItems))
                {
                    nonSelectedNodes.Add(node, new NodeValues(node));
                }

                foreach (KeyValuePair<INode, NodeValues> modelItem in nonSelectedNodes)
                {
                    Model.Nodes.Remove(modelItem.Key.Index);
                    var node = Model.Nodes.Add();
                    modelItem.Value.Assign(node);
                }
            }

            // Only MoveBackCommand is re-evaluated here, not the full RefreshView.
            MoveBackCommand.RaiseCanExecuteChanged(true);
        }

        public void Reorder()
        {
            using (Tool.Parameters.DeferChangedSignal())
            using (Model.Nodes.DeferChangedSignal())
            {
                Model.Reorder();
            }

            RefreshView();
        }

        private bool HasAtLeastNNodes(int n)
        {
            return Model.Nodes.Count >= n;
        }

        public virtual void RefreshView()
        {
            this.RaisePropertyChanged(nameof(BoundingRect));
            this.RaisePropertyChanged(nameof(StrokeThickness));
            this.RaisePropertyChanged(nameof(RenderTransform));
            this.RaisePropertyChanged(nameof(Points));

            DragInitiatedCommand.RaiseCanExecuteChanged(true);
            DragCompletedCommand.RaiseCanExecuteChanged(true);
            AddNodeCommand.RaiseCanExecuteChanged(true);
            RemoveNodesCommand.RaiseCanExecuteChanged(true);
            MoveOriginCommand.RaiseCanExecuteChanged(true);
            MoveBackCommand.RaiseCanExecuteChanged(true);
            ReorderCommand.RaiseCanExecuteChanged(true);
            OptimizeModelCommand.RaiseCanExecuteChanged(true);
        }

        protected override void OnToolParametersChanged(string name)
        {
            // Matching is by prefix, so for a model named M1 both "models/M1/..." and
            // "models/M10..." refresh the view.
            if (Model != null && name.StartsWith("models/" + Model.Name))
            {
                RefreshView();
            }
        }

        /// <summary>
        /// Hides the base Model with its node-model form. This is null when the base model is not
        /// an INodeModel, and then Points is null and BoundingRect returns its default.
        /// </summary>
        public INodeModel Model => base.Model as INodeModel;
        /// <summary>
        /// Shifts the drawing so that the bounding rect's top-left corner lands at (0, 0).
        /// </summary>
        public Transform RenderTransform => new TranslateTransform(-BoundingRect.Left, -BoundingRect.Top);
        public Rect BoundingRect
        {
            get
            {
                var model = Model;
                // Each node counts as a square of half-width Size around its position, so one node
                // at (5, 5) with size 2 gives the rect from (3, 3) to (7, 7). With no model or no
                // nodes, the rect is (-1, -1) sized 2 by 2.
                if (model != null && model.Nodes.Count > 0)
                {
                    Rect bb = new Rect(model.Nodes.First().Position.wpf(), new Size(0, 0));
                    foreach (INode node in model.Nodes)
                    {
                        System.Windows.Point pos = node.Position.wpf();
                        double r = node.Size;
                        bb.Union(pos - new Vector(r, r));
                        bb.Union(pos + new Vector(r, r));
                    }

                    return bb;
                }
                else
                {
                    return new Rect(-1, -1, 2, 2);
                }
            }
        }

        /// <summary>
        /// Scales with the geometric mean of the bounding rect's sides: a 4 by 4 rect gives 0.02,
        /// and the default 2 by 2 rect gives 0.01.
        /// </summary>
        public double StrokeThickness => 0.005 * Math.Sqrt(BoundingRect.Width * BoundingRect.Height);

        public PointCollection Points
        {
            get
            {
                var model = Model;
                if (Model == null)
                    return null;
                return new PointCollection(model.Nodes.Select(n => n.Position.wpf()));
            }
        }

        private NodeSelection _NodeSelection;
        public NodeSelection NodeSelection
        {
            get { return _NodeSelection; }
            // Setting the selection raises no notification, so commands gated on it re-evaluate
            // only on a later RefreshView or RaiseCanExecuteChanged.
            set { _NodeSelection = value; }
        }

        public bool MouseDragRotates { get; set; }

        /// <summary>
        /// Starts at -1 before any index is set, and the setter raises a change only when the value
        /// differs.
        /// </summary>
        private int _SelectedIndex = -1;
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                if (_SelectedIndex == value)
                    return;
                _SelectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }

        private bool CanExecuteDragCompleted { get; set; }
        public IRelayCommand DragInitiatedCommand { get; }
        public IRelayCommand DragCompletedCommand { get; }
        public IRelayCommand AddNodeCommand { get; }
        public IRelayCommand RemoveNodesCommand { get; }
        public IRelayCommand MoveOriginCommand { get; }
        public IRelayCommand OptimizeModelCommand { get; }
        public IRelayCommand MoveBackCommand { get; }
        public IRelayCommand ReorderCommand { get; }
    }
}
