/*
 * A named, selectable entry in a filter list. When its selection changes, it raises IsSelected and
 * calls an optional callback, which the region view models use to rebuild their filter text.
 */
namespace BeldeVia.Training.UI.ViewModels {
    using System;

    using BeldeVia.UI.ViewModels;

    public class Target : ViewModelBase, ITarget {
        #region FIELDS
        private bool _IsSelected;
        #endregion

        #region CONSTRUCTORS
        public Target(string name, bool isSelected = false, Action<string> propertyChangedCallback = null) : base(false) {
            Name = name;
            // The selection is set before the callback is stored, so an initial selection does not
            // call back.
            IsSelected = isSelected;
            PropertyChangedCallback = propertyChangedCallback;
        }
        #endregion

        #region PROPERTIES
        #region DATA
        public string Name { get; set; }
        #endregion

        #region USER EDITABLE
        public bool IsSelected { get => _IsSelected; set => OnPropertyEquals(ref _IsSelected, value, () => { RaisePropertyChanged("IsSelected"); PropertyChangedCallback?.Invoke("IsSelected"); }, () => { }); }
        #endregion

        public Action<string> PropertyChangedCallback { get; set; }
        #endregion

        public override void Cleanup() {
            PropertyChangedCallback = null;
            base.Cleanup();
        }

        #region METHODS
        /// <summary>
        /// The copy keeps the name and selection but has no callback.
        /// </summary>
        public ITarget Clone() => new Target(Name, IsSelected);
        #endregion
    }
}
