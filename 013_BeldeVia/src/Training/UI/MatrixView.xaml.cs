/*
 * MatrixEntry holds one cell of a matrix: its row, column, ratio, tooltip and Filter. It derives a
 * radius from the ratio, and its command hands the Filter out through FilterRequested inside a
 * FilterRequestedEventArgs.
 */
using System; 
using System.ComponentModel; 
using System.Windows; 
using System.Windows.Input; 
using BeldeVia.Training; 
using BeldeVia.UI; 

namespace BeldeVia.Training.UI 
{ 
    public class FilterRequestedEventArgs : EventArgs 
    { 
        public FilterRequestedEventArgs(Filter filter) 
        { 
            Filter = filter; 
        } 

        public Filter Filter { get; } 
    } 

    public class MatrixEntry : INotifyPropertyChanged 
    { 
        public MatrixEntry() 
        { 
            // The command can run only while Filter is non-null. Execute reads Filter when it
            // runs, not when the entry is constructed.
            FilterRequestedCommand = new RelayCommand(() => FilterRequested?.Invoke(this, new FilterRequestedEventArgs(Filter)), () => Filter != null); 
        } 

        public int Column { get; internal set; } 

        public int Row { get; internal set; } 

        public double Ratio { get; internal set; } 

        /// <summary>
        /// Radius is the square root of Ratio, so Radius squared equals Ratio. For example, a Ratio
        /// of 0.25 gives 0.5. A negative or NaN Ratio fails the comparison and gives 0.
        /// </summary>
        public double Radius => Ratio >= 0 ? Math.Sqrt(Ratio) : 0; 

        public string ToolTip { get; internal set; } 

        public Filter Filter { get; internal set; } 

        public event EventHandler<FilterRequestedEventArgs> FilterRequested; 

        public ICommand FilterRequestedCommand { get; } 

        /// <summary>
        /// The internal setters raise nothing themselves, so bindings refresh only after this is
        /// called. It raises all six property names in turn, and does nothing when there are no
        /// subscribers.
        /// </summary>
        internal void RaisePropertyChanged() 
        { 
            if (PropertyChanged != null) 
            { 
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Ratio))); 
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Radius))); 
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ToolTip))); 
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Filter))); 
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Column))); 
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Row))); 
            } 
        } 

        public event PropertyChangedEventHandler PropertyChanged; 
    } 
} 
