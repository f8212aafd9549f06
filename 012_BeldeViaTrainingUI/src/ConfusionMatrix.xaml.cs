/*
 * Builds a confusion-matrix view from an XmlDocument summary held in the DataContext.
 * LoadConfusionMatrixData reads one ratio list per class and decides whether the control is shown.
 * It then fills three sets of MatrixEntry cells: the class-by-class grid, an unmatched column with
 * one cell per row, and an optional false-positive row, plus the header labels. Each cell gets a
 * ratio, tooltip, gradient colour, filter expression and a match count taken from Database. The
 * list setters wire each cell's FilterRequested event to OnFilterRequested, which forwards the
 * cell's filter through the MVVM Light messenger, using Database as the token.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Globalization;
using BeldeVia.Training;
using VDT = BeldeVia.Training;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Carries the Filter of the cell whose command was executed, from MatrixEntry to
    /// ConfusionMatrix.OnFilterRequested.
    /// </summary>
    public class FilterRequestedEventArgs : EventArgs
    {
        public FilterRequestedEventArgs(Filter filter)
        {
            Filter = filter;
        }

        public Filter Filter { get; }
    }

    /// <summary>
    /// One cell of the matrix, the unmatched column or the false-positive row. Its setters are
    /// internal and raise nothing, so LoadConfusionMatrixData fills the fields first and then calls
    /// RaisePropertyChanged once.
    /// </summary>
    public class MatrixEntry : INotifyPropertyChanged
    {
        public MatrixEntry()
        {
            // The command can execute only once a Filter has been assigned. Executing it raises
            // FilterRequested with the Filter current at that moment, so a reload that replaces
            // Filter changes what later clicks send.
            FilterRequestedCommand = new BeldeVia.UI.RelayCommand(() => FilterRequested?.Invoke(this, new FilterRequestedEventArgs(Filter)),
                                                      () => (Filter != null));
        }

        public int Column { get; internal set; }
        public int Row { get; internal set; }
        public double Ratio { get; internal set; }
        public double Radius
        {
            get
            {
                // Square root, presumably so that a circle's area rather than its radius scales
                // with the ratio: Ratio 0.25 gives Radius 0.5. The -1.0 marker used for missing
                // data gives 0.
                return Ratio >= 0 ? Math.Sqrt(Ratio) : 0;
            }
        }
        public String ToolTip { get; internal set; }
        public Filter Filter { get; internal set; }
        public int PredCount { get; internal set; }
        public SolidColorBrush RectangleColor { get; internal set; }
        public SolidColorBrush TextBlockColor { get; internal set; }
        public Visibility ClassVisibility { get; internal set; }

        public System.Windows.Input.ICommand FilterRequestedCommand { get; }

        public event EventHandler<FilterRequestedEventArgs> FilterRequested;

        /// <summary>
        /// Notifies every property at once, because no setter notifies by itself. Bindings show
        /// stale values until this runs after an update.
        /// </summary>
        internal void RaisePropertyChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Ratio)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Radius)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ToolTip)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Filter)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(PredCount)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Column)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Row)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(RectangleColor)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(TextBlockColor)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ClassVisibility)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A header label for one column or row. Row is 0 for column headers and Column is 0 for row
    /// headers. As with MatrixEntry, notification happens only through RaisePropertyChanged.
    /// </summary>
    public class MatrixEntryHeaderInfo : INotifyPropertyChanged
    {
        public int Column { get; internal set; }
        public int Row { get; internal set; }
        public string ClassInfo { get; internal set; }

        internal void RaisePropertyChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ClassInfo)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Column)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Row)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public partial class ConfusionMatrix : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The database is used in two ways: as the messenger token in OnFilterRequested, and to
        /// count matching items for each cell. When it is null, every PredCount is 0.
        /// </summary>
        public static readonly DependencyProperty DatabaseProperty = DependencyProperty.Register("Database", typeof(IDatabase), typeof(ConfusionMatrix));

        public IDatabase Database
        {
            get { return (IDatabase)GetValue(DatabaseProperty); }
            set { SetValue(DatabaseProperty, value); }
        }

        /// <summary>
        /// The number of class elements found in the last load. Its setter does not notify, so
        /// LoadConfusionMatrixData raises the change by hand.
        /// </summary>
        public int CountClasses { get; private set; }

        private string _FlaseNegHeader;
        private string _FalsePosHeader;

        public string FalseNegHeader
        {
            get => _FlaseNegHeader;
            private set
            {
                _FlaseNegHeader = value;
                RaisePropertyChanged(nameof(FalseNegHeader));
            }
        }

        public string FalsePosHeader
        {
            get => _FalsePosHeader;
            private set
            {
                _FalsePosHeader = value;
                RaisePropertyChanged(nameof(FalsePosHeader));
            }
        }

        private List<MatrixEntryHeaderInfo> _ColumnHeaderList;
        public List<MatrixEntryHeaderInfo> ColumnHeaderList
        {
            get => _ColumnHeaderList;
            private set
            {
                _ColumnHeaderList = value;
                RaisePropertyChanged(nameof(ColumnHeaderList));
            }
        }

        private List<MatrixEntryHeaderInfo> _RowHeaderList;
        public List<MatrixEntryHeaderInfo> RowHeaderList
        {
            get => _RowHeaderList;
            private set
            {
                _RowHeaderList = value;
                RaisePropertyChanged(nameof(RowHeaderList));
            }
        }

        private List<MatrixEntry> _ConfusionEntries;
        /// <summary>
        /// The N×N grid, stored row by row. Item i has Row i / N and Column i % N, so with N=3 item
        /// 5 is row 1, column 2.
        /// </summary>
        public List<MatrixEntry> ConfusionEntries
        {
            get => _ConfusionEntries;
            private set
            {
                // Assigning the same list again does nothing. Otherwise handlers are taken off the
                // old items and put on the new ones, so only the current cells route clicks to
                // OnFilterRequested. Setting null detaches everything.
                if (_ConfusionEntries != value)
                {
                    if (_ConfusionEntries != null)
                    {
                        foreach (var item in _ConfusionEntries)
                            item.FilterRequested -= OnFilterRequested;
                    }

                    _ConfusionEntries = value;

                    if (_ConfusionEntries != null)
                    {
                        foreach (var item in _ConfusionEntries)
                            item.FilterRequested += OnFilterRequested;
                    }

                    RaisePropertyChanged(nameof(ConfusionEntries));
                }
            }
        }

        private List<MatrixEntry> _FalsePosEntries;
        /// <summary>
        /// One entry per class, filled from the total element. The list is empty when the summary
        /// has no total element with text.
        /// </summary>
        public List<MatrixEntry> FalsePosEntries
        {
            get => _FalsePosEntries;
            private set
            {
                if (_FalsePosEntries != value)
                {
                    if (_FalsePosEntries != null)
                    {
                        foreach (var item in _FalsePosEntries)
                            item.FilterRequested -= OnFilterRequested;
                    }

                    _FalsePosEntries = value;

                    if (_FalsePosEntries != null)
                    {
                        foreach (var item in _FalsePosEntries)
                            item.FilterRequested += OnFilterRequested;
                    }

                    RaisePropertyChanged(nameof(FalsePosEntries));
                }
            }
        }

        private List<MatrixEntry> _FalseNegEntries;
        /// <summary>
        /// The unmatched column: one entry per class row, holding the ratio found after the N class
        /// ratios in that row's list.
        /// </summary>
        public List<MatrixEntry> FalseNegEntries
        {
            get => _FalseNegEntries;
            private set
            {
                if (_FalseNegEntries != value)
                {
                    if (_FalseNegEntries != null)
                    {
                        foreach (var item in _FalseNegEntries)
                            item.FilterRequested -= OnFilterRequested;
                    }

                    _FalseNegEntries = value;

                    if (_FalseNegEntries != null)
                    {
                        foreach (var item in _FalseNegEntries)
                            item.FilterRequested += OnFilterRequested;
                    }

                    RaisePropertyChanged(nameof(FalseNegEntries));
                }
            }
        }

        private void OnFilterRequested(Object o, FilterRequestedEventArgs e)
        {
            // The Database value is passed as the messenger token. Only recipients registered for
            // that same database object receive the filter.
            Messenger.Default.Send(new FilterRequestedMessage(e.Filter), Database);

        }

        #region Constructor

        public ConfusionMatrix()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subscribes to DataContextChanged only here. A DataContext swap before the control has
        /// loaded is therefore picked up only by this initial load.
        /// </summary>
        private void ConfusionMatrix_Loaded(object sender, RoutedEventArgs e)
        {
            DataContextChanged += OnDataContextChanged;

            LoadConfusionMatrixData();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LoadConfusionMatrixData();
        }

        public void LoadConfusionMatrixData()
        {
            // No data means no change: the previous cells and visibility stay as they were.
            if (null == DataContext)
                return;

            XmlDocument data = DataContext as XmlDocument;
            // The summary-wide filter is appended, in parentheses, to every cell's filter
            // expression further down.
            String filter = data.SelectSingleNode("database_summary/@filter").Value;

            // include regions, tags and features, but discard global static ones.
            var nameElementList = data.SelectNodes("database_summary/*/*[self::tag or self::feature or self::region]").Cast<XmlElement>().ToList();
            // The total element is present only when a total node has text. Its presence decides
            // whether the false-positive row exists.
            var trainedElement = data.SelectSingleNode("database_summary/*/total[text()]") as XmlElement;
            var toolType = data.SelectSingleNode("database_summary/tool/@type").Value;
            // Matches a green tool, or a red tool in supervised mode, when the tool's exclusive
            // attribute is false. Either case hides the matrix.
            var isLogicalTool = data.SelectNodes("database_summary/tool[(@type='green' or (@type='red' and @supervised_mode='true')) and @exclusive='false']").Count > 0;

            CountClasses = nameElementList.Count;
            RaisePropertyChanged(nameof(CountClasses));

            // The control is hidden for fewer than 2 or more than 100 classes, for such a tool, or
            // when every class's labeled attribute equals its trained attribute. Setting the lists
            // to null also detaches their event handlers.
            if (CountClasses < 2 || CountClasses > 100 || isLogicalTool || nameElementList.All(elem => elem.GetAttribute("labeled") == elem.GetAttribute("trained")))
            {
                Visibility = Visibility.Collapsed;
                ConfusionEntries = null;
                FalseNegEntries = null;
                FalsePosEntries = null;
                return;
            }
            Visibility = Visibility.Visible;

            // make sure the matrices are populated.
            if (ConfusionEntries == null || ConfusionEntries.Count != CountClasses * CountClasses || (trainedElement == null) != (FalsePosEntries.Count == 0))
            {
                // The cells are rebuilt only when the class count changed, or when the presence of
                // the total element no longer matches whether FalsePosEntries is empty. Otherwise
                // the existing objects are updated in place and keep their bindings.
                ConfusionEntries = Enumerable.Range(0, CountClasses * CountClasses)
                                     .Select(i => new MatrixEntry
                                     {
                                         Column = i % CountClasses,
                                         Row = i / CountClasses
                                     })
                                     .ToList();
                ColumnHeaderList = Enumerable.Range(0, CountClasses)
                                         .Select(i => new MatrixEntryHeaderInfo
                                         {
                                             Column = i,
                                             Row = 0
                                         }).ToList();
                RowHeaderList = Enumerable.Range(0, CountClasses)
                                      .Select(i => new MatrixEntryHeaderInfo
                                      {
                                          Column = 0,
                                          Row = i
                                      }).ToList();
                FalseNegEntries = Enumerable.Range(0, CountClasses)
                                      .Select(i => new MatrixEntry
                                      {
                                          Column = 0,
                                          Row = i
                                      })
                                      .ToList();
                // With no total element, an empty list here keeps the rebuild condition stable on
                // the next load.
                FalsePosEntries = trainedElement == null ? new List<MatrixEntry>() : Enumerable.Range(0, CountClasses)
                                      .Select(i => new MatrixEntry
                                      {
                                          Column = i,
                                          Row = 0
                                      })
                                      .ToList();
            }

            // fill the matrix entries
            var type = nameElementList.First().Name;
            int row = 0;
            // Colours run from yellow at 0 through orange and red to dark red at 1;
            // GetColorByOffset interpolates between them.
            var colorstops = new GradientStopCollection(3);
            colorstops.Add(new GradientStop(Color.FromRgb(253, 246, 91), 0.00));
            colorstops.Add(new GradientStop(Color.FromRgb(239, 161, 43), 0.33));
            colorstops.Add(new GradientStop(Color.FromRgb(195, 34, 13), 0.67));
            colorstops.Add(new GradientStop(Color.FromRgb(089, 000, 000), 1.00));

            foreach (var nameElement in nameElementList)
            {
                var name = nameElement.GetAttribute("name");
                // Each class element's text holds space-separated ratios parsed with the invariant
                // culture. The first N belong to the N grid columns, and the value at index N goes
                // to the unmatched column. With N=2, the text "0.9 0.05 0.05" gives 0.9 and 0.05
                // to the two columns and 0.05 to unmatched.
                var trained = nameElement.InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => (double)double.Parse(s, CultureInfo.InvariantCulture)).ToList();
                var classInfo = ColumnHeaderList[row];
                var smallClassInfo = RowHeaderList[row];
                // Labels depend on size. With 2 classes the names are shown and the side headers
                // get text. With 3 to 8 classes, 1-based numbers are shown, so the third class
                // reads "3". With 9 or more, all labels are blank.
                if (CountClasses < 3)
                {
                    classInfo.ClassInfo = name;
                    smallClassInfo.ClassInfo = name;
                    FalseNegHeader = "not found";
                    FalsePosHeader = "not labeled";
                }
                else if (CountClasses < 9)
                {
                    classInfo.ClassInfo = (row + 1).ToString();
                    smallClassInfo.ClassInfo = (row + 1).ToString();
                    FalseNegHeader = "";
                    FalsePosHeader = "";
                }
                else
                {
                    classInfo.ClassInfo = "";
                    smallClassInfo.ClassInfo = "";
                    FalseNegHeader = "";
                    FalsePosHeader = "";
                };


                // An element with empty text has no prediction results. That row's grid cells are
                // reset to -1 and its unmatched cell is left untouched.
                if (trained.Count > 0)
                {
                    // assemble the confusion line
                    for (int col = 0; col < CountClasses; col++)
                    {
                        var e = ConfusionEntries[row * CountClasses + col];
                        var classname = nameElementList[col].GetAttribute("name");
                        // A column with no value in the list gets -1.0. Its Radius is then 0, and
                        // GetColorByOffset clamps it to the first, yellow stop.
                        e.Ratio = col < trained.Count ? trained[col] : -1.0;
                        e.ToolTip = string.Format("'{0}' → '{1}' {2:P1}", name, classname, e.Ratio);
                        // The expression shape follows the element name of the first class. Tags
                        // match on best_tag and sort by score; features match by id and regions by
                        // name, each with covers() on the column class.
                        e.Filter = type == "tag" ? new Filter("","tag![name='" + name + "'] and best_tag='" + classname + "'", "score", false) :
                                   type == "feature" ?  new Filter("","feature![id='" + name + "' and covers('" + classname + "')]", "", false) :
                                   new Filter("","region![name='" + name + "' and covers('" + classname + "')]", "", false);

                        if (!string.IsNullOrEmpty(filter))
                            e.Filter.Value += " and (" + filter + ")";

                        // Counts the items the database lists for the finished expression, after
                        // the summary filter has been appended.
                        e.PredCount = Database == null ? 0 : Database.List(e.Filter.Value ?? "", "", true).Count;

                        // With more than 8 classes the per-cell ClassVisibility is collapsed. It
                        // is never set back to visible on these objects.
                        if (CountClasses > 8)
                        {
                            e.ClassVisibility = Visibility.Collapsed;
                        }

                        // Only an exact zero gives a white cell. Any other value, including the -1
                        // marker, is coloured from the gradient.
                        if (e.Ratio * 1000 == 0)
                        {
                            Color entryColor = Color.FromRgb(0xFF, 0xFF, 0xFF);
                            SolidColorBrush brush = new SolidColorBrush(entryColor);
                            e.TextBlockColor = Brushes.Black;
                            e.RectangleColor = brush;
                        }
                        else
                        {
                            var color = GetColorByOffset(colorstops, e.Ratio);
                            var brush = new SolidColorBrush(color);
                            // From a ratio of 0.566 upward the gradient is dark enough that the
                            // text switches to white.
                            if (e.Ratio < 0.566)
                            {
                                e.TextBlockColor = Brushes.Black;
                            }
                            else
                            {
                                e.TextBlockColor = Brushes.White;
                            }
                            e.RectangleColor = brush;
                        }

                        // Raised after every field is set, so the bindings read a consistent cell.
                        e.RaisePropertyChanged();
                    }

                    // fill the <unmatched> column
                    var fnEntry = FalseNegEntries[row];
                    // Reads the extra value after the N class ratios, or -1.0 when the list has
                    // only N values.
                    fnEntry.Ratio = trained.Count > CountClasses ? trained[CountClasses] : -1.0;
                    // The tooltip says "not classified" for tag elements and "not found"
                    // otherwise.
                    fnEntry.ToolTip = String.Format("'{0}' → not {1} {2:P1}", nameElement.Attributes["name"].Value, (nameElement.Name == "tag" ? "classified" : "found"), fnEntry.Ratio);
                    // Tags count as unmatched when their score is below the threshold. Features
                    // and regions count as unmatched when they are not covered.
                    fnEntry.Filter = type == "tag" ? new Filter("","tag![name='" + name + "'] and score < threshold","score", false) :
                                     type == "feature" ? new Filter("","feature![id='" + name + "' and not covered]","", false) :
                                     new Filter("","region![name='" + name + "' and not covered]","", false);
                    if (!string.IsNullOrEmpty(filter))
                        fnEntry.Filter.Value += " and (" + filter + ")";
                    fnEntry.PredCount = Database == null ? 0 : Database.List(fnEntry.Filter.Value ?? "", "", true).Count;
                    if (CountClasses > 8)
                    {
                        fnEntry.ClassVisibility = Visibility.Collapsed;
                    }

                    if (fnEntry.Ratio * 1000 == 0)
                    {
                        Color entryColor = Color.FromRgb(0xFF, 0xFF, 0xFF);
                        SolidColorBrush brush = new SolidColorBrush(entryColor);
                        fnEntry.TextBlockColor = Brushes.Black;
                        fnEntry.RectangleColor = brush;
                    }
                    else
                    {
                        var color = GetColorByOffset(colorstops, fnEntry.Ratio);
                        var brush = new SolidColorBrush(color);
                        if (fnEntry.Ratio < 0.566)
                        {
                            fnEntry.TextBlockColor = Brushes.Black;
                        }
                        else
                        {
                            fnEntry.TextBlockColor = Brushes.White;
                        }
                        fnEntry.RectangleColor = brush;
                    }
                    fnEntry.RaisePropertyChanged();
                }
                else
                {
                    // when there is no prediction results, try to fill the matrix with empty information
                    for (int col = 0; col < CountClasses; col++)
                    {
                        var e = ConfusionEntries[row * CountClasses + col];
                        e.Ratio = -1.0;
                        e.RaisePropertyChanged();
                    }
                }

                row++;
            }

            if (trainedElement != null)
            {
                // Value i of the total text belongs to class i in document order, and each parsed
                // ratio goes to FalsePosEntries[i].
                string[] falsePositives = trainedElement.InnerText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < falsePositives.Length; i++)
                {
                    var fpEntry = FalsePosEntries[i];
                    fpEntry.Ratio = double.Parse(falsePositives[i], CultureInfo.InvariantCulture);
                    var classname = nameElementList[i].GetAttribute("name");
                    fpEntry.ToolTip = string.Format("'{0}' → false positive {1:P1}", classname, fpEntry.Ratio);
                    // A feature summary searches uncovered labelled features. Every other type
                    // searches uncovered labelled regions.
                    fpEntry.Filter = type == "feature" ? new Filter("","feature[id='" + classname + "' and not covered] and labeled","", false) :
                                     new Filter("","region[name='" + classname + "' and not covered] and labeled","", false);
                    if (!string.IsNullOrEmpty(filter))
                        fpEntry.Filter.Value += " and (" + filter + ")";
                    fpEntry.PredCount = Database == null ? 0 : Database.List(fpEntry.Filter.Value ?? "", "", true).Count;
                    if (CountClasses > 8)
                    {
                        fpEntry.ClassVisibility = Visibility.Collapsed;
                    }

                    if (fpEntry.Ratio * 1000 == 0)
                    {
                        Color entryColor = Color.FromRgb(0xFF, 0xFF, 0xFF);
                        SolidColorBrush brush = new SolidColorBrush(entryColor);
                        fpEntry.TextBlockColor = Brushes.Black;
                        fpEntry.RectangleColor = brush;
                    }
                    else

                    {
                        var color = GetColorByOffset(colorstops, fpEntry.Ratio);
                        var brush = new SolidColorBrush(color);
                        if (fpEntry.Ratio < 0.566)
                        {
                            fpEntry.TextBlockColor = Brushes.Black;
                        }
                        else
                        {
                            fpEntry.TextBlockColor = Brushes.White;
                        }
                        fpEntry.RectangleColor = brush;
                    }
                    fpEntry.RaisePropertyChanged();
                }
            }

        }

        #endregion Constructor

        #region EventHandler

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local before the null check, so the check and the invoke see
        /// the same handler list.
        /// </summary>
        private void RaisePropertyChanged(string prop)
        {
            var evt = PropertyChanged;
            if (evt != null)
            {
                evt.Invoke(this, new PropertyChangedEventArgs(prop));
            }
        }

        #endregion EventHandler

        #region Utility

        /// <summary>
        /// Sorts the stops by offset and clamps out-of-range inputs to the end colours. It then
        /// finds the first stop at or past the offset and blends linearly from the stop before it.
        /// For 0.5, the pair is 0.33 and 0.67, the factor is 0.5, and the result is (217, 97, 28).
        /// </summary>
        private static Color GetColorByOffset(GradientStopCollection collection, double offset)
        {
            var stops = collection.OrderBy(x => x.Offset).ToArray();
            if (offset <= 0)
            {
                return stops[0].Color;
            }
            if (offset >= 1)
            {
                return stops[stops.Length - 1].Color;
            }

            GradientStop left = stops[0];
            GradientStop right = null;
            foreach (var stop in stops)
            {
                if (stop.Offset >= offset)
                {
                    right = stop;
                    break;
                }
                left = stop;
            }

            // The blend factor is rounded to two decimals, so colours change in steps of 1% of
            // each stop interval.
            offset = Math.Round((offset - left.Offset) / (right.Offset - left.Offset), 2);

            // The byte cast truncates, so the green channel's 97.5 in the 0.5 example becomes 97.
            var r = (Byte)((right.Color.R - left.Color.R) * offset + left.Color.R);
            var g = (Byte)((right.Color.G - left.Color.G) * offset + left.Color.G);
            var b = (Byte)((right.Color.B - left.Color.B) * offset + left.Color.B);

            return Color.FromRgb(r, g, b);
        }

        #endregion Utility
    }
}
