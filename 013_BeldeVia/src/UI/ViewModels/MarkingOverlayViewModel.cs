/*
 * Builds overlays for the views of a marking that pass a filter, plus a clip geometry covering the
 * image area outside those views. Setting Marking replaces both as lazy values and raises change
 * notifications. The work runs only when a binding first reads Views or ViewsClipGeometry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public class MarkingOverlayViewModel : IMarkingOverlayViewModel
    {
        /// <summary>
        /// Receives each view and its index in the marking; the default accepts every view.
        /// </summary>
        private readonly Func<IView, int, bool> predicate;

        public MarkingOverlayViewModel(Func<IView, int, bool> predicate = null)
        {
            if (predicate == null)
            {
                predicate = ((v, i) => true);
            }

            this.predicate = predicate;
        }

        IMarking _Marking;
        public IMarking Marking
        {
            get
            {
                return _Marking;
            }
            set
            {
                if (_Marking != value)
                {
                    // The lazy bodies read _Marking when they are first evaluated, which happens
                    // after the assignment below, so they see the new marking. The Select is
                    // deferred, so every enumeration of Views asks the factory for fresh overlays,
                    // each created with no parent or tool.
                    _Views = new Lazy<IEnumerable<IViewOverlayViewModel>>(() => _Marking?.Views.Where(this.predicate).Select(v =>
                    {
                        return ServiceLocator.Instance.GetNewInstance<IViewOverlayViewModelFactory>().Create(null, null, v, Context);
                    }));
                    _ViewClipGeometry = new Lazy<Geometry>(() =>
                    {
                        // The image rectangle minus the union of each filtered view's rectangle
                        // placed by its pose. Nonzero fill keeps overlapping views covered instead
                        // of cancelling each other out. The result is null when the marking is
                        // null.
                        return _Marking != null ? new CombinedGeometry()
                        {
                            GeometryCombineMode = GeometryCombineMode.Exclude,
                            Geometry1 = new RectangleGeometry(new System.Windows.Rect(new System.Windows.Size(Marking.ImageInfo.Width, Marking.ImageInfo.Height))),
                            Geometry2 = new GeometryGroup()
                            {
                                FillRule = FillRule.Nonzero,
                                Children = new GeometryCollection(Marking.Views.Where(this.predicate).Select(
                                    view => new RectangleGeometry()
                                    {
                                        Rect = new System.Windows.Rect(view.Size.toSize()),
                                        Transform = new MatrixTransform(view.Pose.toMatrix())
                                    }))
                            }
                        } : null;
                    });
                    _Marking = value;
                    // With no argument, the caller name supplies "Marking".
                    RaisePropertyChanged();
                    RaisePropertyChanged("Views");
                    RaisePropertyChanged("ViewsClipGeometry");
                }
            }
        }

        public IDrawingContext Context { get; set; }

        Lazy<Geometry> _ViewClipGeometry;
        /// <summary>
        /// Both values stay null until Marking has been set to a new value at least once.
        /// </summary>
        public Geometry ViewsClipGeometry { get {  return _ViewClipGeometry?.Value; } }
        Lazy<IEnumerable<IViewOverlayViewModel>> _Views;
        public IEnumerable<IViewOverlayViewModel> Views { get { return _Views?.Value; } }

        #region INotifyPropertyChanged implementation
		
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
