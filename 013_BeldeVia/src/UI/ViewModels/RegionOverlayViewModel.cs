/*
 * Wraps one region of a region-scoring view for drawing. It holds its parent weakly, exposes the
 * region's name and index, and builds a polygon geometry from the outer ring with the inner rings
 * cut out. Assigning a different region clears the selection and notifies every dependent
 * property.
 */
using System;
using System.Linq;
using System.Windows.Media;
using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public class RegionOverlayViewModel : ViewModelBase, IRegionOverlayViewModel
    {
        WeakReference parent;

        public RegionOverlayViewModel(IRedViewOverlayViewModel parent)
        {
            this.parent = new WeakReference(parent);
        }

        public IRedViewOverlayViewModel Parent { get { return parent.Target as IRedViewOverlayViewModel; } }

        protected IRegion region;
        public virtual IRegion Region
        {
            get
            {
                return region;
            }
            set
            {
                // Assigning the same instance does nothing, so the selection survives when the
                // parent's Update reassigns an unchanged region.
                if (value == region) return;

                region = value;
                IsSelected = false;
                RaisePropertyChanged("Name");
                RaisePropertyChanged("Region");
                RaisePropertyChanged("Polygon");
                RaisePropertyChanged("IsEmpty");
                RaisePropertyChanged("Index");
            }
        }

        /// <summary>
        /// Looks the region up in the parent view's list; IndexOf gives -1 when it is not there.
        /// </summary>
        public virtual int Index => ((IRedView)Parent.View).Regions.IndexOf(Region);

        /// <summary>
        /// The setter always throws, so the name is read-only.
        /// </summary>
        public virtual string Name { get { return region.Name; } set { throw new BeldeVia.InvalidOperationException("Cannot do this during runtime"); } }
        public bool IsEmpty { get { return Region.Outer.Count == 0; } }
        public Geometry Polygon
        {
            get
            {
                if (IsEmpty) return null;

                // Each figure starts at the last point and the polyline runs through every point,
                // so the first segment closes the ring from the last point back to the first.
                PathFigure polyline1 = new PathFigure()
                {
                    StartPoint = new System.Windows.Point(Region.Outer[Region.Outer.Count - 1].X, Region.Outer[Region.Outer.Count - 1].Y),
                    Segments = new PathSegmentCollection() { new PolyLineSegment(Region.Outer.Select(p => p.toPoint()), true) }
                };
                var inners = new PathFigureCollection();

                if (Region.Inners != null)
                    foreach (var region in Region.Inners)
                    {
                        inners.Add(new PathFigure()
                        {
                            StartPoint = new System.Windows.Point(region[region.Count - 1].X, region[region.Count - 1].Y),
                            Segments = new PathSegmentCollection() { new PolyLineSegment(region.Select(p => p.toPoint()), true) }
                        });
                    }
                // Exclude subtracts the inner rings from the outer ring, leaving them as holes.
                return new CombinedGeometry() { GeometryCombineMode = GeometryCombineMode.Exclude, Geometry1 = new PathGeometry(new PathFigureCollection() { polyline1 }), Geometry2 = new PathGeometry(inners) };
            }
        }

        bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
