using GalaSoft.MvvmLight.Messaging;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

// ReSharper disable once CheckNamespace
namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ToolChainPillViewModelBase : PillViewModelBase, IToolChainPillViewModelBase
    {
        #region overrides

        protected abstract void ExecuteAddToolCommand();
        protected abstract bool CanExecuteAddToolCommand();

        public abstract void SetIsChecked();

        #endregion

        #region members

        /// <summary>
        ///     Whether this pill is checked
        /// </summary>
        private bool _IsChecked;

        /// <summary>
        ///     The 'name' of a fixture that can be used to reference fixtured without knowing the fixture name
        /// </summary>
        private string _externalFixtureReference = Resources.Generic_Undefined;

        #endregion

        #region constructors / init

        /// <summary>
        /// The subclass's CanExecuteAddToolCommand is handed in as a delegate. Subclasses therefore
        /// must not depend on their own constructor having already run when it is evaluated.
        /// </summary>
        protected ToolChainPillViewModelBase(IToolChainViewModel parent)
        {
            AddToolCommand = new RelayCommand(ExecuteAddToolCommand, CanExecuteAddToolCommand);

            Parent = parent;
            // This subscribes to the parent so its property changes are forwarded, which keeps the
            // pass-through properties below current. Cleanup removes the subscription.
            Parent.PropertyChanged += ParentOnPropertyChanged;
        }

        #endregion

        private void ParentOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are forwarded as they are, so a change on the parent refreshes any
            // property here with the same name.
            RaisePropertyChanged(e.PropertyName);
        }

        #region common members

        public IToolChainViewModel Parent { get; private set; }

        /// <summary>
        ///     Whether this pill is checked
        /// </summary>
        public bool IsChecked
        {
            get => _IsChecked;
            protected set => Set(ref _IsChecked, value);
        }

        /// <summary>
        ///     Returns whether the tool chain is editable or not
        /// </summary>
        public bool IsToolChainEditable
        {
            get { return Parent.IsToolChainEditable; }
        }

        /// <summary>
        ///     Returns if the current stream is editable
        /// </summary>
        public bool IsStreamEditable
        {
            get { return Parent.IsStreamEditable; }
        }

        public virtual bool IsPassive
        {
            get { return Parent.IsPassive; }
        }

        /// <summary>
        ///     Returns the mode of the tool chain
        /// </summary>
        public ToolChainMode Mode
        {
            get { return Parent.Mode; }
        }

        /// <summary>
        ///     The 'name' of a fixture that can be used to reference fixtured without knowing the fixture name
        /// </summary>
        public string ExternalFixtureReference
        {
            get => _externalFixtureReference;
            // Null is stored as the "undefined" resource text, so the value is never null.
            set => Set(ref _externalFixtureReference, value ?? Resources.Generic_Undefined);
        }

        /// <summary>
        ///     Command when adding a new tool to the tool chain
        /// </summary>
        public IRelayCommand AddToolCommand { get; }

        #endregion

        public override void Cleanup()
        {
            Messenger.Default.Unregister(this);
            // The order matters: the parent must be unhooked before it is cleared to null, or the
            // handler cannot be removed.
            Parent.PropertyChanged -= ParentOnPropertyChanged;
            Parent = null;
            base.Cleanup();
        }
    }
}
