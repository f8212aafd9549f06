/*
 * Wraps a single detected or labeled region for binding. It exposes the region's name, selection
 * state, threshold comparison and a fill geometry with holes. Setting Name or calling Delete edits
 * the database through the parent view model's context, identifying the region by IsLabeled and
 * Index. RedViewModel creates these items and swaps in new regions through the Region setter.
 * DescendFloat is a comparer that sorts doubles in descending order.
 */
using System;
using System.Collections.Generic;
using BeldeVia.Training;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using BeldeVia.Training.UI;

namespace BeldeVia.UI
{
    public class RegionModel : INotifyPropertyChanged
    {
        IRegion region;
        bool isSelected;

        public RegionModel(RedViewModel parent)
        {
            Parent = parent;
        }

        public RedViewModel Parent { get; private set; }

        #region Region

        public IRegion Region
        {
            get { return region; }
            set
            {
                region = value;
                // A new region invalidates any selection made on the previous one, and every
                // property derived from the region is re-raised.
                IsSelected = false;
                RaisePropertyChanged("Name");
                RaisePropertyChanged("Region");
                RaisePropertyChanged("Polygon");
                RaisePropertyChanged("IsEmpty");
                RaisePropertyChanged("AboveUpperThreshold");
            }
        }

        public int Index { get; set; }

        #region Name

        public string Name
        {
            get { return region.Name; }
            set
            {
                // Renaming is done by adding a copy of the geometry under the new name, then
                // removing the old entry by position, then updating the view. All three calls run
                // inside the disposable returned by DeferChangedSignal.
                var database = Parent.Context.Tool.Database as IRedDatabase;
                try
                {
                    using (database.DeferChangedSignal())
                    {
                        database.AddRegion(Parent.Context.ViewKey, value, Region.Outer, Region.Inners);
                        database.RemoveRegion(Parent.Context.ViewKey, IsLabeled, Index);

                        database.Update(Parent.Context.ViewKey.ToFilterString(), false);
                    }
                }
                catch (BeldeVia.Exception e)
                {
                    // Only BeldeVia.Exception is reported to the user; other exceptions propagate.
                    MessageBox.Show(e.Message, BeldeVia.Training.UI.Properties.Resources.DatabaseCommands_Labeling, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        public bool IsLabeled { get; set; }

        #endregion

        public bool AboveUpperThreshold
        {
            // This compares against the parent view's upper bound, so it uses the same threshold
            // as RedViewModel.State.
            get { return Region.Score > Parent.View.Threshold.Upper; }
        }


        #region Geometry

        public bool IsEmpty
        {
            get { return Region.Outer.Count == 0; }
        }


        public Geometry Polygon
        {
            get
            {
                if (IsEmpty)
                    return null;

                // Each figure starts at its last vertex and runs a stroked polyline through all
                // vertices. For [A,B,C] the figure starts at C and draws C→A→B→C, which closes the
                // ring.
                var outer = new PathFigure
                {
                    StartPoint = Region.Outer[Region.Outer.Count - 1],
                    Segments = new PathSegmentCollection { new PolyLineSegment(Region.Outer, true) }
                };

                var paths = new PathFigureCollection();
                // A region without inner rings gives an empty second geometry, so nothing is cut
                // out.
                if(Region.Inners != null)
                {
                    foreach(var inner in Region.Inners)
                    {
                        paths.Add(new PathFigure
                        {
                            StartPoint = inner[inner.Count - 1],
                            Segments = new PathSegmentCollection { new PolyLineSegment(inner, true) }
                        });
                    }
                }

                // Exclude subtracts the inner rings from the outer ring, which renders them as
                // holes.
                return new CombinedGeometry
                {
                    GeometryCombineMode = GeometryCombineMode.Exclude,
                    Geometry1 = new PathGeometry(new PathFigureCollection { outer }),
                    Geometry2 = new PathGeometry(paths)
                };
            }
        }

        #endregion

        public void Delete()
        {
            (Parent.Context.Tool.Database as IRedDatabase).RemoveRegion(Parent.Context.ViewKey, IsLabeled, Index);
        }

        #region State

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion

        #endregion

        #region INotifyPropertyChanged members


        private void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }

    class DescendFloat : IComparer<double>
    {

        /// <summary>
        /// This is the reverse of the natural order: sorting [1, 3, 2] with it gives [3, 2, 1].
        /// </summary>
        public int Compare(double x, double y)
        {
            if (x > y) return -1;
            if (x < y) return 1;
            return 0;
        }
    }

}
