/*
 * View models for argument controls. Each one keeps its bound values alongside a saved snapshot:
 * Save makes the current state the point that Revert returns to. Every constructor ends with Save,
 * so a newly built argument reverts to its constructor values. The combined text-box and check-box
 * argument passes both operations to its two child arguments. The list argument stores copies of
 * its SelectableItem rows rather than the rows themselves, so edits to the live rows leave the
 * snapshot unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.GUI
{
    // UI.RelayCommand is BeldeVia.UI's (BeldeVia.Training.UI would be found first).
    using UI = BeldeVia.UI;

    #region LabelTextBoxButtonArg

    /// <summary>
    /// Argument with a label, a text box and a button, whose five displayed values can be saved and
    /// reverted as a group.
    /// </summary>
    public class LabelTextBoxButtonArg : ViewModelBase, IArgument
    {
        /// <summary>
        /// Snapshot written by Save and read by Revert; it holds one field per bindable property.
        /// </summary>
        private string OriginalLabel;
        private string OriginalButtonContent;
        private string OriginalTextBoxContent;
        private bool OriginalTextBoxReadonly;
        private bool OriginalButtonEnabled;

        /// <summary>
        /// With the defaults, the text box starts empty and read-only and the button starts
        /// enabled.
        /// </summary>
        public LabelTextBoxButtonArg(string labelContent, string buttonContent, Action<IArgument> onClick, string textBoxContent = "", bool textBoxReadOnly = true, bool buttonEnabled = true) : base(false)
        {
            LabelContent = labelContent;
            ButtonContent = buttonContent;
            // The same action is kept twice: wrapped as a bindable command here, and as the raw
            // delegate in OnClick.
            ButtonOnClick = new UI.RelayCommand<IArgument>(onClick);

            OnClick = onClick;
            TextBoxContent = textBoxContent;
            TextBoxReadOnly = textBoxReadOnly;
            ButtonEnabled = buttonEnabled;
            // Runs after every property is assigned, so the snapshot holds the constructor values
            // rather than nulls and false.
            Save();
        }

        #region ViewModel
        private bool buttonEnabled;
        public bool ButtonEnabled
        { get { return buttonEnabled; } set { Set(ref buttonEnabled, value); } }

        /// <summary>
        /// Neither Save nor Revert touches this command, so reverting never swaps the click action.
        /// </summary>
        public UI.RelayCommand<IArgument> ButtonOnClick { get; set; }
        public Action<IArgument> OnClick { get; }

        private string buttonContent;
        public string ButtonContent
        { get { return buttonContent; } set { Set(ref buttonContent, value); } }

        private string labelContent;
        public string LabelContent
        { get { return labelContent; } set { Set(ref labelContent, value); } }

        private bool textBoxReadOnly;
        public bool TextBoxReadOnly
        { get { return textBoxReadOnly; } set { Set(ref textBoxReadOnly, value); } }

        private string textBoxContent;
        public string TextBoxContent
        { get { return textBoxContent; } set { Set(ref textBoxContent, value); } }
        #endregion

        #region IArgument

        /// <summary>
        /// Copies each bindable value into its Original field, replacing any earlier snapshot.
        /// </summary>
        public void Save()
        {
            OriginalLabel = LabelContent;
            OriginalButtonContent = ButtonContent;
            OriginalTextBoxContent = TextBoxContent;
            OriginalTextBoxReadonly = TextBoxReadOnly;
            OriginalButtonEnabled = ButtonEnabled;
        }

        /// <summary>
        /// Writes the snapshot back through the public setters, so bound controls get updated
        /// through Set; the snapshot itself is left as it was.
        /// </summary>
        public void Revert()
        {
            LabelContent = OriginalLabel;
            ButtonContent = OriginalButtonContent;
            TextBoxContent = OriginalTextBoxContent;
            TextBoxReadOnly = OriginalTextBoxReadonly;
            ButtonEnabled = OriginalButtonEnabled;
        }

        #endregion
    }

    #endregion

    #region TextBoxInternalLabelWithCheckBoxArg

    /// <summary>
    /// Pairs a text box argument with a check box argument and treats them as one argument for Save
    /// and Revert.
    /// </summary>
    public class TextBoxInternalLabelWithCheckBoxArg : ViewModelBase, IArgument
    {

        /// <summary>
        /// Takes two child arguments that already exist; Save is called on both right away, which
        /// resets their own snapshots to their current values.
        /// </summary>
        public TextBoxInternalLabelWithCheckBoxArg(TextBoxInternalLabelArg textBoxArgumentObject, CheckBoxArg checkBoxArgumentObject, Action<IArgument> onClick = null) : base(false)
        {
            TextBoxArgumentObject = textBoxArgumentObject;
            CheckBoxArgumentObject = checkBoxArgumentObject;
            // With no callback, OnCheck stays null, so a binding to it has no command to run.
            if (onClick != null)
            {
                OnCheck = new UI.RelayCommand<IArgument>(onClick);
            }
            Save();
        }

        /// <summary>
        /// Builds both children from plain values; the text box child gets the label, text and
        /// enabled flag, and the check box child gets the checked state and caption.
        /// </summary>
        public TextBoxInternalLabelWithCheckBoxArg(string checkBoxContent, bool isChecked = false, string labelContent = "", string textBoxContent = "", Action<IArgument> onClick = null, bool textBoxEnabled = true) : base(false)
        {
            TextBoxArgumentObject = new TextBoxInternalLabelArg(labelContent, textBoxContent, textBoxEnabled);
            CheckBoxArgumentObject = new CheckBoxArg(isChecked, checkBoxContent);
            if (onClick != null)
            {
                OnCheck = new UI.RelayCommand<IArgument>(onClick);
            }
            Save();
        }
        #region ViewModel

        public TextBoxInternalLabelArg TextBoxArgumentObject { get; set; }
        public CheckBoxArg CheckBoxArgumentObject { get; set; }
        public UI.RelayCommand<IArgument> OnCheck { get; }
        #endregion

        #region IArgument

        /// <summary>
        /// Passes the call to both children, text box first; each child keeps its own snapshot.
        /// </summary>
        public void Save()
        {
            TextBoxArgumentObject.Save();
            CheckBoxArgumentObject.Save();
        }

        public void Revert()
        {
            TextBoxArgumentObject.Revert();
            CheckBoxArgumentObject.Revert();
        }
        #endregion
    }

    #endregion

    #region ListViewWithCheckBoxesArg

    /// <summary>
    /// List of check-box rows whose selection state can be saved and reverted.
    /// </summary>
    public class ListViewWithCheckBoxesArg : ViewModelBase, IArgument
    {
        /// <summary>
        /// Holds separate copies of the rows, so toggling IsSelected on AllItems does not change
        /// this snapshot.
        /// </summary>
        ObservableCollection<SelectableItem> OriginalItems;
        public ListViewWithCheckBoxesArg(ObservableCollection<SelectableItem> items) : base(false)
        {
            AllItems = items;
            Save();
        }

        /// <summary>
        /// Each string serves as both display text and value, and every row starts unchecked; for
        /// example "a","b" gives ("a",false,"a") and ("b",false,"b").
        /// </summary>
        public ListViewWithCheckBoxesArg(ICollection<string> items) : base(false)
        {
            AllItems = new ObservableCollection<SelectableItem>(items.Select(item => new SelectableItem(item, false, item)));
            Save();
        }

        #region ViewModel
        private ObservableCollection<SelectableItem> items;
        public ObservableCollection<SelectableItem> AllItems
        { get { return items; } set { Set(ref items, value); } }

        /// <summary>
        /// Rebuilt from AllItems on every read. SelectableItem raises no change notifications, so a
        /// new read is the only way to pick up toggled rows.
        /// </summary>
        public ObservableCollection<SelectableItem> CheckedItems
        {
            get
            {
                return new ObservableCollection<SelectableItem>(AllItems.Where(item => item.IsSelected).ToList());

            }
        }

        public ObservableCollection<SelectableItem> UncheckedItems
        {
            get
            {
                return new ObservableCollection<SelectableItem>(AllItems.Where(item => item.IsSelected == false).ToList());
            }
        }
        #endregion

        #region IArgument
        public void Save()
        {
            // Creates a new SelectableItem for each row, copying its display text, selection and
            // value, so the snapshot shares no row objects with AllItems.
            OriginalItems = new ObservableCollection<SelectableItem>(AllItems.Select(item => new SelectableItem(item.DisplayContent, item.IsSelected, item.ContentValue)));
        }

        public void Revert()
        {
            // Puts the snapshot collection itself in place as the live list, raising a change for
            // AllItems.
            AllItems = OriginalItems;
            // Takes a fresh copy right away; otherwise later edits to the live rows would also
            // change the snapshot that the next Revert uses.
            Save();
        }
        #endregion
    }

    #endregion

    /// <summary>
    /// Plain row model with no change notification; only DisplayContent and IsSelected can change
    /// after construction.
    /// </summary>
    public class SelectableItem
    {
        private string content;
        private bool isSelected;

        public SelectableItem(string displayContent, bool isChecked, string contentValue)
        {
            DisplayContent = displayContent;
            IsSelected = isChecked;
            ContentValue = contentValue;
        }

        public string DisplayContent { get { return content; } set { content = value; } }
        public bool IsSelected { get { return isSelected; } set { isSelected = value; } }
        /// <summary>
        /// Fixed by the constructor; Save copies it over unchanged.
        /// </summary>
        public string ContentValue { get; private set; }
    }
}
