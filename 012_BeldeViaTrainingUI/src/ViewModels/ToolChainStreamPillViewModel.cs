using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

// ReSharper disable once CheckNamespace
namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// The stream pill stands for the stream itself. It is checked when no tool is selected in the
    /// chain.
    /// </summary>
    public class ToolChainStreamPillViewModel : ToolChainPillViewModelBase, IToolChainStreamPillViewModel
    {
        /// <summary>
        ///     External fixture type exposed by the stream
        /// </summary>
        private ManualRegionOfInterestMode? _availableExternalFixtureType;

        /// <summary>
        ///     If set to true, the external fixture of the tool chain is not up to date and an update is required
        /// </summary>
        private bool _isDirty;

        public ToolChainStreamPillViewModel(IToolChainViewModel parent) :
            base(parent)
        {
            UpdateFixturesCommand = new RelayCommand(ExecuteUpdateFixturesCommand, CanExecuteUpdateFixturesCommand);
            // The checked state is only set here and when SetIsChecked is called from outside. It
            // does not follow Parent.Tool on its own.
            SetIsChecked();
        }

        /// <summary>
        ///     The warning to display in the tooltip
        ///     Ideally, this warning should only be shown when a external fixture is registered (from a .vrs file)
        /// </summary>
        private string _externalFixtureWarningTooltip = Resources.ToolChain_ExternalFixtureWarningTooltip;

        /// <summary>
        /// A stream pill is never passive, whatever state the parent is in.
        /// </summary>
        public override bool IsPassive => false;

        protected override void ExecuteAddToolCommand()
        {
            // Clearing the selected tool means a new tool is added at the top level of the stream
            // rather than as a child.
            Parent.NewToolSelectViewModel.SelectedTool = null;
            Parent.NewToolSelectViewModel.IsVisible = true;
        }

        protected override bool CanExecuteAddToolCommand()
        {
            return IsToolChainEditable && Parent.Stream != null;
        }

        public sealed override void SetIsChecked()
        {
            IsChecked = Parent.Tool == null;
        }

        #region external fixtures

        /// <summary>
        ///     Checks for external fixture updates
        /// </summary>
        public IRelayCommand UpdateFixturesCommand { get; }

        /// <summary>
        ///     Updates the external fixture
        /// </summary>
        protected virtual void ExecuteUpdateFixturesCommand()
        {
        }

        /// <summary>
        ///     Determines whether the update fixtures command can execute.
        /// </summary>
        /// <returns><c>true</c> if the update fixtures command can execute; otherwise, <c>false</c>.</returns>
        protected virtual bool CanExecuteUpdateFixturesCommand()
        {
            return true;
        }

        /// <summary>
        ///     External fixture type exposed by the stream
        /// </summary>
        public ManualRegionOfInterestMode? AvailableExternalFixtureType
        {
            get => _availableExternalFixtureType;
            // Fixed is rejected and throws. Null and every other mode are accepted.
            set => Set(ref _availableExternalFixtureType, value != ManualRegionOfInterestMode.Internal ? value : throw new InvalidArgumentException($"{value} is not a valid value for this property"));
        }

        /// <summary>
        ///     The warning to display in the tooltip
        ///     Ideally, this warning should only be shown when a external fixture is registered (from a .vrs file)
        /// </summary>
        public string ExternalFixtureWarningTooltip
        {
            get => _externalFixtureWarningTooltip;
            // Null is stored as the default warning text, so the tooltip is never empty.
            set => Set(ref _externalFixtureWarningTooltip, value ?? Resources.ToolChain_ExternalFixtureWarningTooltip);
        }

        /// <summary>
        ///     If set to true, the external fixture of the tool chain is not up to date and an update is required
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set => Set(ref _isDirty, value);
        }

        #endregion external fixtures
    }
}
