/*
 * Provides the base for explorer items that display parts of a view: each part is described by a
 * ViewPort whose Matrix maps image coordinates into the part and whose Size is the part's extent.
 * The filtered Marking is cached until Update clears it. The generic subclass adds typed View and
 * LabeledView accessors and raises a change for ViewPorts after each Update.
 */
using System.Collections.Generic;

using BeldeVia.Training;

namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    internal struct ViewPort
    {
        public System.Windows.Media.Matrix Matrix { get; set; }
        public System.Windows.Size Size { get; set; }
    }

    internal abstract class AxisViewItemViewModel : ViewItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of <see cref="AxisViewItemViewModel"/>.
        /// </summary>
        public AxisViewItemViewModel(DatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        { }

        /// <summary>
        /// Unlike the base getter, this passes the explorer's current Filter value to GetMarking.
        /// </summary>
        public override IMarking Marking
        {
            get
            {
                if (marking == null)
                {
                    marking = DatabaseExplorerViewModel.Database.GetMarking(Key, DatabaseExplorerViewModel.Filter.Value);
                }

                return marking;
            }
        }

        public abstract List<ViewPort> ViewPorts { get; }
    }

    internal abstract class _AxisViewItemViewModel<ViewType, LabeledViewType> : AxisViewItemViewModel
        where ViewType : class, IView
        where LabeledViewType : class
    {
        /// <summary>
        /// Initializes a new instance of <see cref="_AxisViewItemViewModel{ViewType,LabeledViewType}"/>.
        /// </summary>
        public _AxisViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        { }

        /// <summary>
        /// The "as" cast yields null if the parent is not a ToolDatabaseExplorerViewModel.
        /// </summary>
        public new ToolDatabaseExplorerViewModel DatabaseExplorerViewModel
        {
            get { return base.DatabaseExplorerViewModel as ToolDatabaseExplorerViewModel; }
        }

        protected new ViewType View
        {
            get { return base.View as ViewType; }
        }

        protected LabeledViewType LabeledView
        {
            // Null when the view does not implement the labeled type; callers check this before
            // merging labeled items.
            get { return View as LabeledViewType; }
        }

        public override void Update()
        {
            base.Update();
            // Raised after base.Update has reset the cached marking and view, so bindings re-read
            // the viewports from fresh data.
            RaisePropertyChanged("ViewPorts");
        }
    }
}
