/*
 * Dialog state for tagging the views selected by a filter string. Its tag inputs (a new tag, the
 * existing tags chosen, or a regular expression) are merged into TagString whenever any input or
 * mode changes. Existing tags come from the database's labeled classes and are sorted in natural
 * order by a nested comparer. Apply writes the tags, then clears markings and reprocesses the same
 * filter when the tool is ready. An error leaves the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BeldeVia;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
    public class GreenTagViewModel : DialogViewModel
    {
         public ToolDatabaseExplorerViewModel ToolDatabaseExplorerViewModel { get; }

        /// <summary>
        /// Stays null when the database has no labeled classes. Otherwise it is replaced once by
        /// its sorted copy in the constructor.
        /// </summary>
        private ReadOnlyCollection<string> _Tags;
        public ReadOnlyCollection<string> Tags => _Tags;

        public BeldeVia.Training.IGreenDatabase GreenDatabase { get; }

        private GreenTagMode _EditGreenTagMode;

        /// <summary>
        /// Each input setter in this class calls UpdateTagString, so TagString always reflects the
        /// latest inputs.
        /// </summary>
        public GreenTagMode EditGreenTagMode
        {
            get { return _EditGreenTagMode; }
            set
            {
                Set(ref _EditGreenTagMode, value);
                UpdateTagString();
            }
        }

        /// <summary>
        /// Copied from the database parameters. It decides whether TagString holds one tag or a
        /// comma-joined list.
        /// </summary>
        public bool Exclusive { get; set; }

        private bool _ModeAddNewTag = true;
        
        public bool IsContextMenu { get; }

        public bool ModeAddNewTag
        {
            get { return _ModeAddNewTag; }
            set
            {
                Set(ref _ModeAddNewTag, value);
                UpdateTagString();
            }
        }

        /// <summary>
        /// The same filter string is passed to Tag, ClearViews and Process.
        /// </summary>
        private string Filter { get; }

        private string _TagString;

        /// <summary>
        /// Apply sends this value, and it is enabled only when the value is not null or whitespace.
        /// </summary>
        public string TagString
        {
            get { return _TagString; }
            set { Set(ref _TagString, value); }
        }

        private string _TagStringAddNew;

        public string TagStringAddNew
        {
            get { return _TagStringAddNew; }
            set
            {
                Set(ref _TagStringAddNew, value);
                UpdateTagString();
            }
        }

        private string _TagStringFromExisting;

        public string TagStringFromExisting
        {
            get { return _TagStringFromExisting; }
            set
            {
                Set(ref _TagStringFromExisting, value);
                UpdateTagString();
            }
        }

        private string _TagStringFromRegularExpression;

        public string TagStringFromRegularExpression
        {
            get { return _TagStringFromRegularExpression; }
            set
            {
                Set(ref _TagStringFromRegularExpression , value );
                UpdateTagString();
            }
        }

        public ICommand NonExclusiveListBoxSelectionChanged { get; private set; }

        public GreenTagViewModel(ToolDatabaseExplorerViewModel toolDatabaseExplorerViewModel, BeldeVia.Training.IGreenDatabase database, string filter, bool isContextMenu=false)
        {
            ToolDatabaseExplorerViewModel = toolDatabaseExplorerViewModel;
            GreenDatabase = database;
            Filter = filter;

            Apply = new RelayCommand(ApplyExecute,
                () => { return !String.IsNullOrWhiteSpace(TagString); } );
            NonExclusiveListBoxSelectionChanged = new RelayCommand<ListBox>(ListBoxSelectionChnageEvent);

            // A null or empty class list leaves _Tags null, and SetSortedTags then returns early.
            if (GreenDatabase.Parameters.LabeledClass != null && GreenDatabase.Parameters.LabeledClass.Count != 0)
            {
                _Tags = new ReadOnlyCollection<string>(GreenDatabase.Parameters.LabeledClass.ToList());
            }
            SetSortedTags();
            // Exclusive must be set before the TagString inputs below, because their setters
            // branch on it.
            Exclusive = GreenDatabase.Parameters.Exclusive;
            // This preselects the first sorted tag. ModeAddNewTag is still true at this point, so
            // TagString keeps the new-tag text until the user switches to existing tags.
            if (Exclusive && _Tags != null && _Tags.Count != 0 )
            {
                TagStringFromExisting = _Tags[0];
            }
            else if(!Exclusive)
            {
                // In non-exclusive mode the new-tag text is ignored until the user turns this mode
                // back on.
                ModeAddNewTag = false;
            }

            IsContextMenu = isContextMenu;
        }



        private void ApplyExecute()
        {
            try
            {
                // For these two tool types only one tag is allowed. For example, "a,b" splits into
                // 2 parts, so an error box is shown and nothing is tagged.
                if (GreenDatabase.Tool.Type  == BeldeVia.ToolType.GreenStandard
                    || GreenDatabase.Tool.Type == BeldeVia.ToolType.GreenHighDetailQuick )
                {
                    if( TagString.Split(',').Length > 1 )
                    {
                        ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Resources.DatabaseCommands_LabelingWarninig, Resources.DatabaseCommands_Labeling, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        return;
                    }
                }

                // The third argument is true only in Regular_expression mode, because Tag is the
                // enum's zero value.
                GreenDatabase.Tag( Filter, TagString, EditGreenTagMode != 0);

                // A missing Tool or Status counts as not ready, and in that case the views are
                // tagged without being reprocessed.
                if( GreenDatabase.Tool?.Status?.IsReady == true )
                {
                    GreenDatabase.ClearViews(Filter, ClearViewMode.Marking);
                    GreenDatabase.Process(Filter);
                }
                // This closes the dialog, and it is reached only on success. BeldeVia.Exception
                // shows an error and leaves the dialog open.
                Window.DialogResult = true;
            }
            catch (BeldeVia.Exception ex)
            {
                ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(ex.Message, Resources.DatabaseCommands_LabelViews);
            }
        }

        /// <summary>
        /// In Tag mode, an exclusive database takes exactly one source, chosen by ModeAddNewTag. A
        /// non-exclusive database joins the sources and skips empty ones, so "new" plus existing
        /// "a,b" gives "new,a,b". Regular_expression mode uses the expression text whatever
        /// Exclusive is.
        /// </summary>
        private void UpdateTagString()
        {
            if (EditGreenTagMode == GreenTagMode.Tag)
            {
                if (Exclusive)
                {
                    if (ModeAddNewTag)
                    {
                        TagString = TagStringAddNew;
                    }
                    else
                    {
                        TagString = TagStringFromExisting;
                    }
                }
                else
                {
                    var newList = new List<string>();
                    if (ModeAddNewTag && !string.IsNullOrEmpty(TagStringAddNew))
                    {
                        newList.Add(TagStringAddNew);
                    }
                    if( !string.IsNullOrEmpty(TagStringFromExisting) )
                    {
                        newList.Add(TagStringFromExisting);
                    }
                    TagString = string.Join(",", newList.ToArray());
                }
            }
            else
            {
                TagString = TagStringFromRegularExpression;
            }
        }

        public enum GreenTagMode
        {
            Tag,
            Regular_expression,
        }

        /// <summary>
        /// Orders strings naturally. The object overload returns -1 when either argument is not a
        /// string. OrderBy calls the string overload.
        /// </summary>
        public class StringAsNumericComparer: IComparer<String>
        {
            public int Compare(Object x, Object y)
            {
                if (x is string && y is string)
                {
                    return StringLogicalComparer.Compare((string)x, (string)y);
                }
                else
                {
                    return -1;
                }
            }

            public int Compare(string x, String y)
            {
                return StringLogicalComparer.Compare(x, y);
            }

            private class StringLogicalComparer
            {
                /// <summary>
                /// Null sorts before empty, and empty sorts before non-empty. A string whose first
                /// character is a letter or digit sorts after one starting with anything else. The
                /// walk then goes character by character. Digit runs compare by numeric value, so
                /// "item2" comes before "item10". Letters compare case-insensitively, a non-letter
                /// precedes a letter, and a digit precedes a non-digit.
                /// </summary>
                public static int Compare(string s1, string s2)
                {
                    if ((s1 == null) && (s2 == null))
                        return 0;
                    if (s1 == null)
                        return -1;
                    if (s2 == null)
                        return 1;
                    if (s1.Equals(string.Empty) && s2.Equals(string.Empty))
                        return 0;
                    if (s1.Equals(string.Empty))
                        return -1;
                    if (s2.Equals(string.Empty))
                        return 1;
                    bool isS1NumOrLetter = Char.IsLetterOrDigit(s1, 0);
                    bool isS2NumOrLetter = Char.IsLetterOrDigit(s2,0);
                    if (isS1NumOrLetter && !isS2NumOrLetter)
                        return 1;
                    if (!isS1NumOrLetter && isS2NumOrLetter)
                        return -1;

                    int i1 = 0, i2 = 0; // current indexes in string 1 and 2
                    int result = 0;

                    while (true)
                    {
                        bool isDigitOne = Char.IsDigit(s1, i1);
                        bool isDigitTwo = Char.IsDigit(s2, i2);
                        if (!isDigitOne && !isDigitTwo)
                        {
                            bool isLetterOne = Char.IsLetter(s1, i1);
                            bool isLetterTwo = Char.IsLetter(s2, i2);
                            if ((isLetterOne && isLetterTwo) || (!isLetterOne && !isLetterTwo))
                            {
                                if (isLetterOne && isLetterTwo)
                                    result = Char.ToLower(s1[i1]).CompareTo(Char.ToLower(s2[i2]));
                                else
                                    result = s1[i1].CompareTo(s2[i2]);
                                if (result != 0)
                                    return result;
                            }
                            else if (!isLetterOne && isLetterTwo)
                                return -1;
                            else if (isLetterOne && !isLetterTwo)
                                return 1;
                        }
                        else if (isDigitOne && isDigitTwo)
                        {
                            // CompareNum moves i1 and i2 to the last digit of each run, so the
                            // increments below step past the whole run.
                            result = CompareNum(s1, ref i1, s2, ref i2);
                            if (result != 0)
                                return result;
                        }
                        else if (isDigitOne)
                            return -1;
                        else
                            return 1;

                        i1++;
                        i2++;

                        // When one string is a prefix of the other, the shorter one comes first.
                        // Equal ends give 0.
                        if ((i1 >= s1.Length) && (i2 >= s2.Length))
                            return 0;
                        if (i1 >= s1.Length)
                            return -1;
                        if (i2 >= s2.Length)
                            return 1;
                    }
                }

                /// <summary>
                /// Leading zeros are skipped. The run with more significant digits is larger, and
                /// runs of the same length compare digit by digit. For equal values, more leading
                /// zeros sort first, so "007" precedes "7" because 3 &gt; 1 gives -1.
                /// </summary>
                private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
                {
                    int nzStart1 = i1, nzStart2 = i2; // nz = non zero
                    int end1 = i1, end2 = i2;

                    ScanNumEnd(s1, i1, ref end1, ref nzStart1);
                    ScanNumEnd(s2, i2, ref end2, ref nzStart2); // nz = non zero

                    int start1 = i1;
                    i1 = end1 - 1; // to incriment every step
                    int start2 = i2;
                    i2 = end2 - 1;

                    int nzLength1 = end1 - nzStart1;
                    int nzLength2 = end2 - nzStart2;

                    if (nzLength1 < nzLength2)
                        return -1;
                    if (nzLength1 > nzLength2)
                        return 1;

                    // The significant lengths are equal here, so n2 stays within its run while n1
                    // walks up to the last digit.
                    for (int n1 = nzStart1, n2 = nzStart2; n1 <= i1; n1++, n2++)
                    {
                        int result = s1[n1].CompareTo(s2[n2]);
                        if (result != 0)
                        {
                            return result;
                        }
                    }

                    int length1 = end1 - start1; // lengths will be >= nzLengths
                    int length2 = end2 - start2;
                    if (length1 == length2)
                        return 0;
                    if (length1 > length2)
                        return -1;
                    return 1;
                }

                /// <summary>
                /// Sets end to the index just past the digit run. Sets nzStart to its first
                /// non-zero digit, or to end if the run is all zeros; for "0042", nzStart is 2 and
                /// end is 4. The loop stops at the string's end because Char.IsDigit would throw
                /// past it.
                /// </summary>
                private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
                {
                    nzStart = start;
                    end = start;
                    bool countZeros = true;
                    while (Char.IsDigit(s, end))
                    {
                        if (countZeros && s[end].Equals('0'))
                            nzStart++;
                        else
                            countZeros = false;

                        end++;
                        if (end >= s.Length)
                            break;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Joins the selected items in the list box's SelectedItems order, for example "a" and "b"
        /// give "a,b". Setting TagStringFromExisting then recomputes TagString.
        /// </summary>
        private void ListBoxSelectionChnageEvent(ListBox nonExclusiveListBox)
        {
            var newList = new List<string>();
            foreach (string s in nonExclusiveListBox.SelectedItems)
            {
                newList.Add(s);
            }
            TagStringFromExisting = string.Join(",", newList.ToArray());
        }

        /// <summary>
        /// Wraps the naturally sorted list in a new read-only collection. Sorting is skipped when
        /// there are no tags.
        /// </summary>
        private void SetSortedTags()
        {
            if (_Tags == null || _Tags.Count == 0)
            {
                return;
            }
            _Tags = new ReadOnlyCollection<string> ( _Tags.OrderBy(a => a, new StringAsNumericComparer())
                .ToList() );
        }
    }

}
