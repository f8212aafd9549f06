/*
 * Provides the view model for one feature box drawn over a view, where the feature is either
 * labeled (ground truth) or a base feature, as set by IsLabeled. Mouse moves, resize drags and
 * rotate drags first change only the overlay's own position, edges or pending rotation. The
 * matching completion handlers then write the result to the tool database with SetFeature, inside
 * DeferChangedSignal. They also fill Parent.FeatureIndicesToSelect with the indices to reselect
 * afterwards. The overlay that gets the input acts as master and repeats each drag step on the
 * other overlays in Parent.SelectedFeatures, passing master as false. Parent also keeps the last
 * angle, name and size used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.Training.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Extends the base overlay with the IsLabeled flag, which decides whether Index, Covers and
    /// database writes use the view's labeled list or its base feature list.
    /// </summary>
    public class FeatureOverlayViewModel : BeldeVia.UI.ViewModels.FeatureOverlayViewModel, IFeatureOverlayViewModel
    {
        /// <summary>
        /// Rotation in degrees from the current rotate drag, on top of the feature's stored angle;
        /// the Feature setter resets it to 0.
        /// </summary>
        private double _rotationDegrees;

        /// <summary>
        /// Smallest width and height in view units: resize drags stop shrinking at this size, and
        /// ResizeDragCompleted scales up any smaller result.
        /// </summary>
        private const double MINIMUM_FEATURE_SIZE = 2;
        
        /// <summary>
        /// The commands are wrapped in Lazy, so each RelayCommand is built on first access; Delete
        /// gets a null label, unlike the two model-creation commands.
        /// </summary>
        public FeatureOverlayViewModel(IBlueViewOverlayViewModel parent, bool isLabeled) 
            : base(parent)
        {
            _Delete = new Lazy<BeldeVia.UI.IRelayCommand>(() => { return new BeldeVia.UI.RelayCommand(ExecuteDelete, CanExecuteDelete, null);});
            _CreateNodeModel = new Lazy<BeldeVia.UI.IRelayCommand>(() => { return new BeldeVia.UI.RelayCommand(ExecuteNodeCreateModel, CanExecuteCreateNodeModel, BeldeVia.UI.Properties.Resources.ViewCommand_CreateNodeModel); });
            _CreateLayoutModel = new Lazy<BeldeVia.UI.IRelayCommand>(() => { return new BeldeVia.UI.RelayCommand(ExecuteLayoutCreateModel, CanExecuteCreateLayoutModel, BeldeVia.UI.Properties.Resources.ViewCommand_CreateLayoutModel); });
            IsLabeled = isLabeled;
        }

        /// <summary>
        /// Explicit cast of the base context, so a context that does not implement IDrawingContext
        /// throws InvalidCastException here.
        /// </summary>
        public new IDrawingContext Context => (IDrawingContext)base.Context;

        /// <summary>
        /// Same cast pattern as Context, narrowing the base parent to the blue overlay parent used
        /// throughout this class.
        /// </summary>
        public new IBlueViewOverlayViewModel Parent => (IBlueViewOverlayViewModel)base.Parent;

        /// <summary>
        /// Handles the press on this overlay; selection itself is left to the base class.
        /// </summary>
        public override void OnMouseDown(bool toggleSelection)
        {
            // prevent non-labeled feature selection if base feature is covered
            if (!IsLabeled && IsCovered)
                return;

            // Selection is handled first, so the values copied to Parent below come from the
            // overlay just pressed.
            base.OnMouseDown(toggleSelection);

            // Parent keeps the pressed feature's angle, name and size when the parent view is
            // labeled or this is a labeled feature already in the list; the angle is stored in
            // radians, so 90° becomes π/2.
            if (Parent.IsLabeled || (IsLabeled && Index >= 0))
            {
                Parent.LastAngleRadians = FeatureAngleDegrees * Math.PI / 180;
                Parent.LastFeatureName = Name;
                Parent.LastSize = Size;
            }
        }

        /// <summary>
        /// Dragging moves every selected overlay by the same delta, this one included if it is
        /// selected; nothing reaches the database until OnMouseUp.
        /// </summary>
        public override void OnMouseMove(Vector deltaMouseOffset)
        {
            // Move selected features
            foreach (var selectedFeature in Parent.SelectedFeatures)
            {
                // Position here is the overlay's value, which can drift from Feature.Position
                // until the write in OnMouseUp.
                selectedFeature.Position += deltaMouseOffset;
            }

            base.OnMouseMove(deltaMouseOffset);
        }

        /// <summary>
        /// Ends a press: a drag writes the moved features to the database, a plain click makes this
        /// the only selected overlay.
        /// </summary>
        public override void OnMouseUp(bool mouseMoved)
        {
            // Explicit cast: the parent's tool must implement IBlueTool for any mouse-up to
            // succeed.
            var tool = (IBlueTool)Parent.Tool;

            if (mouseMoved)
            {
                // Compares the dragged overlay position with the stored feature position; (0,0)
                // means the drag ended where it started.
                var deltaOffset = Position - Feature.Position;
                // An existing feature that did not move is not rewritten, unless it is a base
                // feature in a labeled parent, which still goes on to the copy-as-label branch.
                if ((IsLabeled || !Parent.IsLabeled) && Index >= 0 && deltaOffset.X == 0 && deltaOffset.Y == 0)
                {
                    return;
                }

                // Change position of selected features
                using (tool.Database.DeferChangedSignal())
                {
                    // Database exceptions are shown in a message box rather than thrown, and the
                    // using block still releases the deferred signal.
                    try
                    {
                        // squash new ground truth model
                        if (IsLabeled && Index == -1)
                        {
                            // Index -1 means the labeled feature is not in the labeled list yet;
                            // it is written with -1 at its dragged position and size, with the
                            // angle converted to radians.
                            tool.Database.SetFeature(Parent.ViewKey, Index, Name, Position, FeatureAngleDegrees * Math.PI / 180, Size);

                            // select new ground truth model
                            Parent.FeatureIndicesToSelect.Clear();
                            // Queues the index LabeledFeatures.Count as read before the update,
                            // which is one past the last current labeled overlay.
                            Parent.FeatureIndicesToSelect.Add(Parent.LabeledFeatures.Count);
                        }
                        // process ground truth model
                        else if (IsLabeled)
                        {
                            // remember indices to select
                            Parent.FeatureIndicesToSelect.Clear();

                            // move selected ground truth models
                            foreach (var sf in Parent.SelectedFeatures)
                            {
                                // Writes each selected labeled overlay's current position, name,
                                // size and angle (degrees converted to radians) under its own
                                // index.
                                tool.Database.SetFeature(Parent.ViewKey, sf.Index, sf.Name, sf.Position, sf.FeatureAngleDegrees * Math.PI / 180, sf.Size);
                            }

                            // Indices are taken after all writes so the same overlays can be
                            // reselected once the view refreshes.
                            Parent.FeatureIndicesToSelect.AddRange(Parent.SelectedFeatures.Select(sf2 => sf2.Index));
                        }
                        // move base model
                        else if (Parent.IsLabeled)
                        {
                            // covered
                            tool.Database.SetFeature(Parent.ViewKey, -1, Feature.Name, Feature.Position, Feature.Angle, Feature.Size);

                            // match
                            if (Index >= 0)
                                tool.Database.RemoveFeature(Parent.ViewKey, IsLabeled, Index);
                        }

                        ((IToolDatabase)tool.Database).Update(Parent.ViewKey.ToFilterString(), false, true);
                    }
                    catch (BeldeVia.Exception databaseException)
                    {
                        // Uses WindowService for the error box here; the Name setter shows its
                        // errors through IMessageBoxService instead.
                        BeldeVia.UI.WindowService.ShowMessageBox(
                            databaseException.Message,
                            BeldeVia.UI.Properties.Resources.DatabaseCommands_EditingFeatures,
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);
                    }
                }
            }
            else
            {
                // A click without movement clears the whole selection first, so the click always
                // ends with at most this overlay selected.
                foreach (var otherFeature in Parent.SelectedFeatures)
                {
                    // Assigning false goes through each overlay's IsSelected setter, which also
                    // refreshes its command availability.
                    otherFeature.IsSelected = false;
                }

                // An overlay whose feature is not in its list (Index -1) stays unselected.
                IsSelected = (Index != -1);
            }

            // The base handler runs last, after the database writes or selection changes above.
            base.OnMouseUp(mouseMoved);
        }

        /// <summary>
        /// Replacing the feature also clears any pending rotation and refreshes all values derived
        /// from the feature.
        /// </summary>
        public override BeldeVia.IFeature Feature
        {
            get => base.Feature;
            set
            {
                // == on the IFeature interface compares references, so the same feature object
                // assigned again does nothing.
                if (value == base.Feature) return;
                
                base.Feature = value;

                // Reset before the notifications, so AngleDegreesAfterRotate is reported without a
                // stale rotation.
                RotationDegrees = 0;
                
                // These properties read Feature.Covers, Feature.Name or the feature's size and
                // angle, so they change whenever the feature object changes.
                RaisePropertyChanged(nameof(this.IsCovered));
                RaisePropertyChanged(nameof(this.Covers));
                RaisePropertyChanged(nameof(this.IsCorrect));
                RaisePropertyChanged(nameof(this.IsCoverConflicted));
                RaisePropertyChanged(nameof(this.SizeAfterResize));
                RaisePropertyChanged(nameof(this.PositionAfterResize));
                RaisePropertyChanged(nameof(this.AngleDegreesAfterRotate));
            }
        }

        /// <summary>
        /// Searches the view's labeled list or base list, by IsLabeled; the rest of this class
        /// treats a negative Index as a feature not in that list.
        /// </summary>
        public override int Index => IsLabeled ? ((IBlueLabeledView)Parent.View).LabeledFeatures.IndexOf(Feature) : ((IBlueView)Parent.View).Features.IndexOf(Feature);

        /// <summary>
        /// The setter never assigns base.Name; it writes the new name straight to the database with
        /// the feature's stored position, angle and size.
        /// </summary>
        public override string Name
        {
            // Reads the base name; only the setter below is overridden.
            get => base.Name;
            set
            {
                // Explicit cast: the tool's database must be an IBlueDatabase.
                var database = (IBlueDatabase)Parent.Tool.Database;
                try
                {
                    // The localized placeholder shown for an unnamed feature is stored as an empty
                    // string.
                    if (value == UI.Properties.Resources.ViewFeature_Empty)
                        value = String.Empty;

                    // Parent remembers the name even if the database write below throws.
                    Parent.LastFeatureName = value;
                    using (database.DeferChangedSignal())
                    {
                        // Writes under the current Index, which is -1 for a feature not in its
                        // list.
                        database.SetFeature(Parent.ViewKey, Index, value, Feature.Position, Feature.Angle, Feature.Size);
                        // The update runs inside the deferred block, so listeners get one change
                        // signal when the block is disposed.
                        database.Update(Parent.ViewKey.ToFilterString(), false, true);
                    }

                    // The conflict check compares names through IsCorrect, so it is re-raised
                    // after a rename.
                    RaisePropertyChanged(nameof(this.IsCoverConflicted));
                }
                catch (BeldeVia.Exception databaseException)
                {
                    // Gets a new message box service from the locator for each error and shows it
                    // with the Hand icon.
                    BeldeVia.Common.Utilities.ServiceLocator.Instance.GetNewInstance<IMessageBoxService>()
                        .Show(databaseException.Message, BeldeVia.UI.Properties.Resources.DatabaseCommands_Labeling,
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Stores straight into the base field _isSelected; only a real change refreshes the
        /// commands.
        /// </summary>
        public override bool IsSelected
        {
            // Reads the base value; only the setter is overridden.
            get => base.IsSelected;
            set
            {
                // Set returns true only when the value changed, so repeated assignments do not
                // re-raise command state.
                if (Set(ref _isSelected, value))
                {
                    // Both creation commands require IsSelected, so their availability is
                    // recalculated here.
                    this.CreateNodeModel.RaiseCanExecuteChanged();
                    this.CreateLayoutModel.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Fixed at construction; decides which list Index and Covers search.
        /// </summary>
        public bool IsLabeled { get; }

        // ground truth features
        public bool IsCovered => Feature.Covers != null;
        /// <summary>
        /// A cover counts as correct when the covered feature has exactly the same name as this
        /// one.
        /// </summary>
        public bool IsCorrect => Feature.Covers != null && Feature.Covers.Name == Feature.Name;
        /// <summary>
        /// Finds the overlay of the covered feature in the opposite list (a labeled overlay
        /// searches base overlays and the reverse), or null when there is no cover or no such
        /// overlay.
        /// </summary>
        public IFeatureOverlayViewModel Covers
        {
            get
            {
                // Read once so the null check and the search use the same object.
                var coveredFeature = Feature.Covers;
                if (coveredFeature == null)
                    return null;

                // Matches by reference to the covered feature object.
                return (IFeatureOverlayViewModel)(IsLabeled ? Parent.Features : Parent.LabeledFeatures).FirstOrDefault(m => m.Feature == coveredFeature);
            }
        }

        /// <summary>
        /// Reports a problem between this overlay and the one it covers; with no covered overlay
        /// there is none.
        /// </summary>
        public bool IsCoverConflicted
        {
            get
            {
                // Covers is computed on each read, so it is stored once for the checks below.
                var coveredOverlay = Covers;
                if (coveredOverlay == null)
                    return false;

                // some validity checks
                if (coveredOverlay.IsCorrect && IsCorrect && (coveredOverlay.Match == null || this.Match != null))
                {
                    // With both names correct, the result depends on Match: covered Match null and
                    // this Match set gives true; both null or both set gives false. Covered Match
                    // set with this Match null skips this block and returns true.
                    return coveredOverlay.Match == null && this.Match != null;
                }

                // Reached when either name is not correct, or for the Match case named above.
                return true;
            }
        }

        /// <summary>
        /// Setting Match refreshes the conflict flag, which depends on it.
        /// </summary>
        public override BeldeVia.UI.ViewModels.IMatchOverlayViewModel Match { get => base.Match; set { base.Match = value; RaisePropertyChanged(nameof(this.IsCoverConflicted)); } }

        /// <summary>
        /// Moving the overlay shifts the post-resize centre as well.
        /// </summary>
        public override BeldeVia.Point Position { get => base.Position; set { base.Position = value; RaisePropertyChanged(nameof(this.PositionAfterResize)); } }
        /// <summary>
        /// Changing the size changes the post-resize size.
        /// </summary>
        public override BeldeVia.Size Size { get => base.Size; set { base.Size = value; RaisePropertyChanged(nameof(this.SizeAfterResize)); } }

        /// <summary>
        /// Each real change also refreshes the combined angle.
        /// </summary>
        public double RotationDegrees
        {
            // Degrees added to FeatureAngleDegrees during a rotate drag.
            get =>  _rotationDegrees;
            // Set returns true only on a real change, so the combined angle is announced only
            // then.
            set { if (Set(ref _rotationDegrees, value)) RaisePropertyChanged(nameof(this.AngleDegreesAfterRotate)); }
        }

        // feature after resize 
        public BeldeVia.Point PositionAfterResize
        {
            get
            {
                // Half of the change in the Left/Right and Top/Bottom edges against the stored
                // size gives the centre offset in the box's own axes, turned by the feature angle.
                // For example, width 10 with Left 0 and Right 14 gives an x offset of 2.
                var rotatedChange = new System.Windows.Vector((Right - Feature.Size.Width) / 2 + Left / 2, (Bottom - Feature.Size.Height) / 2 + Top / 2).RotateRadians(Feature.Angle);
                // The offset is converted with raltefen and added to the current position.
                return Position + rotatedChange.raltefen();
            }
        }

        /// <summary>
        /// Size from the overlay's current width and height, which resize drags change.
        /// </summary>
        public BeldeVia.Size SizeAfterResize => new BeldeVia.Size(Width, Height);

        /// <summary>
        /// Stored angle plus pending rotation, e.g. 30° + 15° = 45°.
        /// </summary>
        public double AngleDegreesAfterRotate => FeatureAngleDegrees + RotationDegrees;

        // commands
        #region Delete

        Lazy<BeldeVia.UI.IRelayCommand> _Delete;
        /// <summary>
        /// Command built on first access by the Lazy set up in the constructor.
        /// </summary>
        public BeldeVia.UI.IRelayCommand Delete => _Delete.Value;

        /// <summary>
        /// Calls Cleanup first, then removes the feature from the database by its position in the
        /// labeled view or the base view.
        /// </summary>
        private void ExecuteDelete()
        {
            Cleanup();
            // as-cast: a database that is not an IBlueDatabase gives null here.
            var database = Parent.Tool.Database as Training.IBlueDatabase;
            using (database.DeferChangedSignal())
            {
                // The index is looked up directly in LabeledView or GetView() rather than through
                // Index.
                database.RemoveFeature(Parent.ViewKey, IsLabeled, IsLabeled ? Parent.LabeledView.LabeledFeatures.IndexOf(Feature) : Parent.GetView().Features.IndexOf(Feature));
                // The update runs inside the deferred block, so the view refreshes once after the
                // removal.
                database.Update(Parent.ViewKey.ToFilterString(), false, true);
            }
        }

        /// <summary>
        /// Deleting needs a feature in its list and a parent with a tool.
        /// </summary>
        private bool CanExecuteDelete()
        {
            if (Index < 0)
                return false;

            // Parent?. makes a missing parent count as no tool.
            return Parent?.Tool != null;
        }
        #endregion

        #region CreateNodeModel

        Lazy<BeldeVia.UI.IRelayCommand> _CreateNodeModel;
        /// <summary>
        /// Command built on first access by the Lazy set up in the constructor.
        /// </summary>
        public BeldeVia.UI.IRelayCommand CreateNodeModel => _CreateNodeModel.Value;

        /// <summary>
        /// The model itself is built by the parent.
        /// </summary>
        protected virtual void ExecuteNodeCreateModel()
        {
            Parent.CreateNodeModel();
        }

        /// <summary>
        /// Needs a feature in its list, selected, and a tool that exists and is not busy; == false
        /// makes a null tool give false.
        /// </summary>
        protected virtual bool CanExecuteCreateNodeModel()
        {
            return (Index >= 0)
                && IsSelected
                && Parent.Tool?.Status.IsBusy == false;
        }

        #endregion

        #region CreateLayoutModel

        Lazy<BeldeVia.UI.IRelayCommand> _CreateLayoutModel;
        /// <summary>
        /// Command built on first access by the Lazy set up in the constructor.
        /// </summary>
        public BeldeVia.UI.IRelayCommand CreateLayoutModel => _CreateLayoutModel.Value;

        /// <summary>
        /// The model itself is built by the parent.
        /// </summary>
        protected virtual void ExecuteLayoutCreateModel()
        {
            Parent.CreateLayoutModel();
        }

        /// <summary>
        /// Same conditions as node model creation.
        /// </summary>
        protected virtual bool CanExecuteCreateLayoutModel()
        {
            return (Index >= 0)
                && IsSelected
                && Parent.Tool?.Status.IsBusy == false;
        }

        #endregion
        /// <summary>
        /// Reuses the grandparent's copy command, so every overlay shares one command.
        /// </summary>
        public BeldeVia.UI.IRelayCommand CopySelectionCommand => Parent.Parent.CopySelectionCommand;
        #region Resizing

        /// <summary>
        /// Moves the overlay edges for one drag step of the handle at (horizontal, vertical).
        /// centered moves opposite edges too; uniform scaling keeps Width/Height fixed. Edges stop
        /// at MINIMUM_FEATURE_SIZE.
        /// </summary>
        public void ResizeDragDelta(HorizontalAlignment horizontal, VerticalAlignment vertical, System.Windows.Vector change, System.Windows.Point mousePosition, bool master, bool centered, bool forceUniform)
        {
            // Reused first as the most negative shrink allowed, then as the clamped step actually
            // applied.
            double currentX;
            double currentY;

            // Change position of selected features first
            if (master)
            {
                // The master turns the mouse point into box-local coordinates, then scales it into
                // each other box: (5,2) in a 10x4 box becomes (10,4) in a 20x8 box.
                mousePosition = new System.Windows.Point(mousePosition.X - Left, mousePosition.Y - Top);

                foreach (var otherFeature in Parent.SelectedFeatures.Where(vm => vm != this).Cast<IFeatureOverlayViewModel>())
                {
                    otherFeature.ResizeDragDelta(horizontal, vertical, change,
                        new System.Windows.Point(mousePosition.X / Width * otherFeature.Width, mousePosition.Y / Height * otherFeature.Height), false, centered, forceUniform);
                }
            }

            // Largest shrink that keeps the minimum: width 10 gives -8, or -4 when centered
            // because both edges move.
            currentX = (MINIMUM_FEATURE_SIZE - Width) / (centered ? 2 : 1);
            currentY = (MINIMUM_FEATURE_SIZE - Height) / (centered ? 2 : 1);

            // True once width or height is already at or below the minimum; uniform branches then
            // refuse any further shrink.
            bool maxSizeReached = (currentX >= 0 || currentY >= 0);
            // Width-to-height ratio kept by uniform scaling.
            var aspect = Width / Height;
            if (horizontal == HorizontalAlignment.Right)
            {
                // Right edge: a leftward step is clamped so the width cannot shrink past the
                // limit.
                currentX = Math.Max(change.X, currentX);
                if (vertical == VerticalAlignment.Center)
                {
                    // Scales uniformly when the feature allows no non-uniform scaling, or when the
                    // caller forces it.
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        if (maxSizeReached && currentX < 0)
                            return;

                        // Right edge moves by the clamped step.
                        Right += currentX;

                        if (centered)
                        {
                            Left -= currentX;
                            // Height changes by the step divided by aspect, split over top and
                            // bottom.
                            Top -= currentX/aspect;
                            Bottom += currentX/aspect;
                        }
                        else
                        {
                            // Non-centered, top and bottom each move half: aspect 2 and +4 width
                            // gives -1 and +1, so height grows by 2.
                            Top -= currentX / (2*aspect);
                            Bottom += currentX / (2*aspect);
                        }
                    }
                    else
                    {
                        // Non-uniform: only the width changes.
                        Right += currentX;
                        if (centered)
                        {
                            Left -= currentX;
                        }
                    }
                }
                else if (vertical == VerticalAlignment.Bottom)
                {
                    currentY = Math.Max(change.Y, currentY);
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        // Line from top-left to bottom-right corner of the box in local
                        // coordinates.
                        Func<double, double> f = x => 1 / aspect * x;
                        // A mouse point above that line lets the horizontal step decide: in a 10x5
                        // box, (8,2) has f=4, so width leads.
                        if (mousePosition.Y < f(mousePosition.X))
                        {
                            if (maxSizeReached && currentX < 0)
                                return;

                            // Width-led: height grows by the step divided by aspect.
                            Bottom += currentX / aspect;
                            Right += currentX;
                            if (centered)
                            {
                                Left -= currentX;
                                Top -= currentX / aspect;
                            }
                        }
                        else
                        {
                            if (maxSizeReached && currentY < 0)
                                return;

                            // Height-led: width follows at step times aspect.
                            Bottom += currentY;
                            Right += currentY*aspect;
                            if (centered)
                            {
                                Left -= currentY * aspect;
                                Top -= currentY;
                            }
                        }
                    }
                    else
                    {
                        // Non-uniform: each axis takes its own clamped step.
                        Right += currentX;
                        Bottom += currentY;
                        if (centered)
                        {
                            Left -= currentX;
                            Top -= currentY;
                        }
                    }
                }
                else if (vertical == VerticalAlignment.Top)
                {
                    // Upward steps are negative, so Min against the negated limit caps downward
                    // shrink: height 10 allows at most +8.
                    currentY = Math.Min(change.Y, -currentY);
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        // Line from bottom-left to top-right corner, used for the top-right
                        // handle.
                        Func<double, double> f = x => -1 * (1 / aspect) * x + Height;
                        if (mousePosition.Y > f(mousePosition.X))
                        {
                            if (maxSizeReached && currentX < 0)
                                return;

                            // Width-led: top rises by the step divided by aspect.
                            Top -= currentX / aspect;
                            Right += currentX;
                            if (centered)
                            {
                                Left -= currentX;
                                Bottom += currentX / aspect;
                            }
                        }
                        else
                        {
                            // A positive step here would shrink the box.
                            if (maxSizeReached && currentY > 0)
                                return;

                            // Height-led: currentY is negative when growing, so subtracting it
                            // widens the right side.
                            Top += currentY;
                            Right -= currentY*aspect;
                            if (centered)
                            {
                                Left += currentY * aspect;
                                Bottom -= currentY;
                            }
                        }
                    }
                    else
                    {
                        // Non-uniform: each axis takes its own clamped step.
                        Right += currentX;
                        Top += currentY;
                        if (centered)
                        {
                            Left -= currentX;
                            Bottom -= currentY;
                        }
                    }
                }
            }
            else if (horizontal == HorizontalAlignment.Left)
            {
                // Left edge mirrors the right: growth is negative, so Min against the negated
                // limit caps rightward shrink.
                currentX = Math.Min(change.X, -currentX);
                if (vertical == VerticalAlignment.Center)
                {
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        if (maxSizeReached && currentX > 0)
                            return;

                        // Left edge moves by the clamped step.
                        Left += currentX;

                        if (centered)
                        {
                            Right -= currentX;
                            // Non-uniform: only the width changes.
                            Top += currentX / aspect;
                            Bottom -= currentX / aspect;
                        }
                        else
                        {
                            Top += currentX / (2 * aspect);
                            Bottom -= currentX / (2 * aspect);
                        }
                    }
                    else
                    {
                        Left += currentX;
                        if (centered)
                        {
                            Right -= currentX;
                        }
                    }
                }
                else if (vertical == VerticalAlignment.Bottom)
                {
                    currentY = Math.Max(change.Y, currentY);
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        // Line from bottom-left to top-right corner, used for the bottom-left
                        // handle.
                        Func<double, double> f = x => -1*(1 / aspect) * x + Height;
                        if (mousePosition.Y < f(mousePosition.X))
                        {
                            if (maxSizeReached && currentX > 0)
                                return;

                            // Width-led: currentX is negative when growing, so the bottom moves
                            // down.
                            Bottom -= currentX / aspect;
                            Left += currentX;
                            if (centered)
                            {
                                Right -= currentX;
                                Top += currentX / aspect;
                            }
                        }
                        else
                        {
                            // A negative step here would shrink the box.
                            if (maxSizeReached && currentY < 0)
                                return;

                            // Height-led: left edge moves out by step times aspect.
                            Bottom += currentY;
                            Left -= currentY*aspect;
                            if (centered)
                            {
                                Right += currentY * aspect;
                                Top -= currentY;
                            }
                        }
                    }
                    else
                    {
                        // Non-uniform: each axis takes its own clamped step.
                        Left += currentX;
                        Bottom += currentY;
                        if (centered)
                        {
                            Right -= currentX;
                            Top -= currentY;
                        }
                    }
                }
                else if (vertical == VerticalAlignment.Top)
                {
                    currentY = Math.Min(change.Y, -currentY);
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        // Line from top-left to bottom-right corner, used for the top-left handle.
                        Func<double, double> f = x => 1 / aspect * x;
                        if (mousePosition.Y > f(mousePosition.X))
                        {
                            if (maxSizeReached && currentX > 0)
                                return;

                            // Width-led: both top and left move by negative amounts when growing.
                            Top += currentX / aspect;
                            Left += currentX;
                            if (centered)
                            {
                                Right -= currentX;
                                Bottom -= currentX / aspect;
                            }
                        }
                        else
                        {
                            // A positive step here would shrink the box.
                            if (maxSizeReached && currentY > 0)
                                return;

                            // Height-led: top and left move together, scaled by aspect.
                            Top += currentY;
                            Left += currentY * aspect;
                            if (centered)
                            {
                                Right -= currentY*aspect;
                                Bottom -= currentY;
                            }
                        }
                    }
                    else
                    {
                        // Non-uniform: each axis takes its own clamped step.
                        Left += currentX;
                        Top += currentY;
                        if (centered)
                        {
                            Right -= currentX;
                            Bottom -= currentY;
                        }
                    }
                }
            }
            else if (horizontal == HorizontalAlignment.Center)
            {
                // Middle handles on the top or bottom edge; with horizontal Center and vertical
                // Center nothing moves.
                if (vertical == VerticalAlignment.Bottom)
                {
                    // Bottom edge: an upward step is clamped at the height limit.
                    currentY = Math.Max(change.Y, currentY);
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        if (maxSizeReached && currentY < 0)
                            return;

                        // Bottom edge moves by the clamped step.
                        Bottom += currentY;

                        if (centered)
                        {
                            Top -= currentY;
                            Left -= currentY * aspect;
                            Right += currentY * aspect;
                        }
                        else
                        {
                            // Uniform, not centered: the width change is split evenly between left
                            // and right.
                            Left -= currentY * aspect / 2;
                            Right += currentY * aspect / 2;
                        }
                    }
                    else
                    {
                        // Non-uniform: only the height changes.
                        Bottom += currentY;
                        if (centered)
                        {
                            Top -= currentY;
                        }
                    }
                }
                else if (vertical == VerticalAlignment.Top)
                {
                    // Top edge: Min against the negated limit caps the downward shrink.
                    currentY = Math.Min(change.Y, -currentY);
                    if (!NonUniformlyScaledFeatures || (NonUniformlyScaledFeatures && forceUniform))
                    {
                        if (maxSizeReached && currentY > 0)
                            return;

                        // Top edge moves by the clamped step.
                        Top += currentY;

                        if (centered)
                        {
                            Bottom -= currentY;
                            Left += currentY * aspect;
                            Right -= currentY * aspect;
                        }
                        else
                        {
                            // Uniform, not centered: the width change is split evenly between left
                            // and right.
                            Left += currentY * aspect / 2;
                            Right -= currentY * aspect / 2;
                        }
                    }
                    else
                    {
                        // Non-uniform: only the height changes.
                        Top += currentY;
                        if (centered)
                        {
                            Bottom -= currentY;
                        }
                    }
                }
            }

            // Both derived values read the edges just changed.
            RaisePropertyChanged(nameof(this.PositionAfterResize));
            RaisePropertyChanged(nameof(this.SizeAfterResize));
        }

        /// <summary>
        /// Writes the resized feature. The master opens one deferred change signal, lets every
        /// other selected overlay write first, then writes its own and releases the signal.
        /// </summary>
        public void ResizeDragCompleted(bool master)
        {
            // Explicit cast: the tool's database must be an IBlueDatabase.
            var database = (IBlueDatabase)Parent.Tool.Database;
            // Stays null for non-master calls, which write inside the master's deferred signal.
            IDisposable deferResource = null;

            // Change position of selected features first
            if (master)
            { 
                // Held across the other overlays' writes so listeners get one signal for the whole
                // group.
                deferResource = database.DeferChangedSignal();
                foreach (var otherFeature in Parent.SelectedFeatures.Where(vm => vm != this).Cast<IFeatureOverlayViewModel>())
                {
                    otherFeature.ResizeDragCompleted(false);
                }
            }

            // Computed from the overlay's current edges, then raised to the minimum below if
            // needed.
            Size size = SizeAfterResize;

            // Prevent features from becomming too small
            if (size.Width < MINIMUM_FEATURE_SIZE || size.Height < MINIMUM_FEATURE_SIZE)
            {
                // Keeps the aspect while raising the smaller side to the minimum: 1x4 gives (2,
                // 8); 6x1 gives (12, 2).
                var aspect = size.Width / size.Height;
                if (size.Height < size.Width)
                    size = new Size(MINIMUM_FEATURE_SIZE * aspect, MINIMUM_FEATURE_SIZE);
                else
                    size = new Size(MINIMUM_FEATURE_SIZE, MINIMUM_FEATURE_SIZE / aspect);
            }

            // Select moved features
            Parent.FeatureIndicesToSelect.Clear();
            // Each overlay call refills the same list with all selected indices, so the last
            // call's list is the one kept.
            Parent.FeatureIndicesToSelect.AddRange(Parent.SelectedFeatures.Select(fovm => fovm.Index));

            // Parent keeps the size after the minimum is applied.
            Parent.LastSize = size;
            // Update feature
            database.SetFeature(Parent.ViewKey, Index, Name, PositionAfterResize, Feature.Angle, size);

            // Releases the deferred signal; null for non-master calls.
            deferResource?.Dispose();
        }

        /// <summary>
        /// Pointer position from the previous rotate step.
        /// </summary>
        private Point LastDragPoint { get; set; }

        /// <summary>
        /// Stores the start point that the first rotate step measures from.
        /// </summary>
        public void RotateDragStarted(Point point)
        {
            LastDragPoint = point;
        }

        /// <summary>
        /// Adds the angle swept around the feature centre since the last point: from (1,0) to (0,1)
        /// relative to centre adds 90°.
        /// </summary>
        public void RotateDragDelta(Point point)
        {
            var oldv = new Vector(LastDragPoint.X - Feature.Position.X, LastDragPoint.Y - Feature.Position.Y);
            var newv = new Vector(point.X - Feature.Position.X, point.Y - Feature.Position.Y);

            // atan2 difference, converted from radians to degrees.
            var angleRadians = (Math.Atan2(newv.Y, newv.X) - Math.Atan2(oldv.Y, oldv.X)) * 180 / Math.PI;
            // Adds to the pending rotation; the stored angle is unchanged until
            // RotateDragCompleted.
            RotationDegrees += angleRadians;
            // The next step measures from this point.
            LastDragPoint = point;

            // Change position of selected features
            foreach (var otherFeature in Parent.SelectedFeatures.Where(vm => vm != this).Cast<IFeatureOverlayViewModel>())
            {
                // Other selected overlays get the same total rotation, not this step's change.
                otherFeature.RotationDegrees = RotationDegrees;
            }
        }

        /// <summary>
        /// Adds the pending rotation to each feature's stored angle and writes it. The master opens
        /// one deferred signal and lets the other selected overlays write first.
        /// </summary>
        public void RotateDragCompleted(bool master)
        {
            // Explicit cast: the tool's database must be an IBlueDatabase.
            var database = (IBlueDatabase)Parent.Tool.Database;
            // Stays null for non-master calls, which write inside the master's deferred signal.
            IDisposable deferResource = null;

            // Change position of selected features first
            if (master)
            {
                // Held across the other overlays' writes so listeners get one signal for the whole
                // group.
                deferResource = database.DeferChangedSignal();
                foreach (var otherFeature in Parent.SelectedFeatures.Where(vm => vm != this).Cast<IFeatureOverlayViewModel>())
                {
                    otherFeature.RotateDragCompleted(false);
                }
            }

            // Stored radians plus pending degrees converted: 0.5 rad and 90° give 0.5 + π/2.
            var angleRadians = Feature.Angle + RotationDegrees * Math.PI / 180;
            // Select moved features
            Parent.FeatureIndicesToSelect.Clear();
            // Each overlay call refills the same list with all selected indices.
            Parent.FeatureIndicesToSelect.AddRange(Parent.SelectedFeatures.Select(fovm => fovm.Index));

            // Parent keeps the new angle in radians.
            Parent.LastAngleRadians = angleRadians;
            // Update feature
            database.SetFeature(Parent.ViewKey, Index, Name, Feature.Position, angleRadians, Feature.Size);

            // Releases the deferred signal; null for non-master calls.
            deferResource?.Dispose();
        }
    }
    #endregion
}
