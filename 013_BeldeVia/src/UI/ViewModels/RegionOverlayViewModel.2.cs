/*
 * Presents one red-view region as WPF geometry and tracks its selection. The parent overlay is
 * held weakly. Assigning a different region resets the selection and notifies the name, polygon,
 * emptiness and index bindings. The polygon is the outer ring minus all inner rings.
 */
using System;
using System.Linq;
using System.Windows.Media;

using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public class RegionOverlayViewModel : ViewModelBase, IRegionOverlayViewModel
    {
        private WeakReference parent;
        protected IRegion region;

        public RegionOverlayViewModel(IRedViewOverlayViewModel parent)
        {
            this.parent = new WeakReference(parent);
        }

        public IRedViewOverlayViewModel Parent => parent.Target as IRedViewOverlayViewModel;

        public virtual IRegion Region
        {
            get => region;
            set
            {
                // Reassigning the same region keeps the selection and sends no notifications,
                // which matters because the parent's Update reassigns regions on every refresh.
                if (value == region) return;
                region = value;

                IsSelected = false;
                
                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(Region));
                RaisePropertyChanged(nameof(Polygon));
                RaisePropertyChanged(nameof(IsEmpty));
                RaisePropertyChanged(nameof(Index));
            }
        }

        /// <summary>
        /// Looks the region up in the parent view's region list, so the value is -1 when the region
        /// is not in that list.
        /// </summary>
        public virtual int Index => ((IRedView) Parent.View).Regions.IndexOf(Region);

        public virtual string Name { get => region.Name;
            set => throw new InvalidOperationException("Cannot do this during runtime");
        }

        public bool IsEmpty => Region.Outer.Count == 0;

        public Geometry Polygon
        {
            get
            {
                if (IsEmpty) return null;

                // Starting at the last point and then drawing through every point closes the ring,
                // ending back where it started.
                var pfOuter = new PathFigure()
                {
                    StartPoint = new System.Windows.Point(Region.Outer.Last().X, Region.Outer.Last().Y),
                    Segments = new PathSegmentCollection() { new PolyLineSegment(Region.Outer.Select(p => p.toPoint()), true) }
                };
                var c = new PathFigureCollection();
                // Inners may be null, in which case no holes are cut.
                if (Region.Inners != null)
                {
                    foreach (var inner in Region.Inners) c.Add(new PathFigure()
                    {
                        StartPoint = new System.Windows.Point(inner.Last().X, inner.Last().Y),
                        Segments = new PathSegmentCollection() { new PolyLineSegment(inner.Select(p => p.toPoint()), true) }
                    });
                }

                // Exclude subtracts the inner rings from the outer ring, leaving holes in the
                // filled shape.
                return new CombinedGeometry()
                {
                    GeometryCombineMode = GeometryCombineMode.Exclude,
                    Geometry1 = new PathGeometry(new PathFigureCollection() {pfOuter }),
                    Geometry2 = new PathGeometry(c)
                };
            }
        }

        private bool isSelected = false;
        public bool IsSelected { get => isSelected;
            set {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
