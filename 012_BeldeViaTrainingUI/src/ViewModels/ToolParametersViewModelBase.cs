/*
 * Holds what every tool parameters view model shares: the tool, its event subscriptions, the
 * training-set and pre-trained-model commands, the mode selection and clamping helpers. The
 * constructor subscribes to the parameters' PropertyChanged, both database change events and
 * Tool.Modified, and Cleanup removes those same four handlers. Parameter changes are echoed as
 * view-model property changes of the same name, and database changes refresh TrainingSetCount.
 * Subclasses supply the cache comparison and restore logic through the abstract methods.
 * CheckToolStatusBeforeRaiseProperty gates edits on a trained tool and reports them through
 * OnViewModelModified.
 */
using static BeldeVia.Training.UI.ToolParameters;

namespace BeldeVia.Training.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using Common.Utilities;
    using GalaSoft.MvvmLight.Messaging;
    using BeldeVia.UI;
    using BeldeVia.UI.Properties;
    using BeldeVia.UI.ViewModels;

    public abstract class ToolParametersViewModelBase : ViewModelBase, IToolParametersViewModel
    {
        public delegate void ModificationHandler(ToolParametersViewModelBase viewModel, ITool tool, bool reset);

        public event ModificationHandler OnViewModelModified;

        public ITool Tool { get; }

        public bool IsInternal
        {
            get
            {
                return Tool.Stream.Workspace.Control.License.Type == LicenseType.RalteFenInternal;
            }
        }

        public bool IsPreviewChannel
        {
            get
            {
                return Tool.Stream.Workspace.Control.License.PreviewChannel;
            }
        }

        protected bool Flag = true;

        protected ToolTypeNameValueModel _SelectedToolParameterMode;

        /// <summary>
        /// Both commands are built on the first read of SelectTrainSet or
        /// SelectPreTrainedModelName, and both are disabled while the tool is busy.
        /// </summary>
        protected Lazy<IRelayCommand> _SelectTrainSet;
        protected Lazy<IRelayCommand> _SelectPreTrainedModelName;

        protected ToolParametersViewModelBase(ITool tool) : base(false)
        {
            Tool = tool;
            Tool.ParametersBase.PropertyChanged += ParameterChangedHandler;
            Tool.Database.ChangedAsync += DatabaseChangedHandler;
            Tool.Database.Changed += OnDatabaseChangedAsync;
            Tool.Modified += OnToolModified;

            _SelectTrainSet = new Lazy<IRelayCommand>(() => new RelayCommand(
                () =>
                {
                    SelectTrainingSetViewModel.CreateDialog(Tool.Database).ShowDialog();
                },
                () => !Tool.Status.IsBusy));

            _SelectPreTrainedModelName = new Lazy<IRelayCommand>(() => new RelayCommand(
                () =>
                {
                    IOpenFileDialog dialog = ServiceLocator.Instance.GetNewInstance<IOpenFileDialog>();
                    dialog.Title = Resources.ToolCommands_ImportPretrainedToolTitle;
                    // The file filter follows the tool family: blue tools get .vbta, red tools get
                    // .vrta, and any other tool gets .vgta.
                    dialog.Filter = Tool is IBlueTool ? Resources.Generic_RalteFenBlueToolArchive + "|*.vbta" :
                        Tool is IRedTool ? Resources.Generic_RalteFenRedToolArchive + "|*.vrta" :
                        Resources.Generic_RalteFenGreenToolArchive + "|*.vgta";
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The busy service is prepared only when the locator is initialized and
                        // has that service registered.
                        if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
                        {
                            ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
                        }

                        try
                        {
                            // Product variant and anomaly detection tools leave the command here
                            // without importing, and this return also skips the
                            // UpdateToolByForceMessage below.
                            if (tool.Type == BeldeVia.ToolType.RedProductVariant || tool.Type == BeldeVia.ToolType.GreenProductVariant || tool.Type == BeldeVia.ToolType.AnomalyDetection)
                                return;
                            Tool.SetIncrementalTrain(dialog.FileName);
                            // Only the file name without its folder is recorded as the pre-trained
                            // model name, and only for the standard and legacy red and green
                            // types; a path ending in models\a.vgta stores a.vgta.
                            if (tool.Type == BeldeVia.ToolType.RedStandard || tool.Type == BeldeVia.ToolType.GreenStandard)
                            {
                                var parameters = tool.ParametersBase as IToolParametersHighDetail;
                                parameters.PreTrainedModelName = Path.GetFileName(dialog.FileName);
                            }
                            else if (tool.Type == BeldeVia.ToolType.RedLegacy || tool.Type == BeldeVia.ToolType.GreenLegacy)
                            {
                                var parameters = tool.ParametersBase as IToolParameters;
                                parameters.PreTrainedModelName = Path.GetFileName(dialog.FileName);
                            }
                        }
                        catch (BeldeVia.Exception ex)
                        {
                            // This exact message gets an untrained-tool warning; other BeldeVia
                            // exceptions are shown with their own message.
                            if (ex.Message.Equals("This tool does not have pre-trained model."))
                            {
                                ServiceLocator.Instance.GetNewInstance<IMessageBoxService>()
                                    .Show(Resources.ToolCommands_Untrained_Tool_selected,
                                        Resources.ToolCommands_Title_Untrained_Tool_Selected,
                                        MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            else
                            {
                                ServiceLocator.Instance.GetNewInstance<IMessageBoxService>()
                                    .Show(ex.Message,
                                        Resources.ToolCommands_ImportPretrainedToolTitle,
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        // Sent with no payload both after a successful import and after a handled
                        // BeldeVia exception.
                        Messenger.Default.Send<UpdateToolByForceMessage>(null);
                    }
                },
                () => !Tool.Status.IsBusy));

            // The message is registered with the tool as its token, so only status messages for
            // this tool re-evaluate Update and SelectTrainSet.
            Messenger.Default.Register(this, Tool, false, (ToolStatusChangedMessage m) =>
            {
                Update?.RaiseCanExecuteChanged();
                SelectTrainSet?.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Detaches the four handlers added in the constructor; until this runs, the tool's events
        /// still reach this view model.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            Tool.ParametersBase.PropertyChanged -= ParameterChangedHandler;
            Tool.Database.ChangedAsync -= DatabaseChangedHandler;
            Tool.Database.Changed -= OnDatabaseChangedAsync;
            Tool.Modified -= OnToolModified;
        }

        protected abstract void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys);
        public abstract RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches);
        public abstract void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCache);
        public abstract void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCache);

        public IToolParametersView View { get; set; }

        #region Event Handler
        /// <summary>
        /// Forwards the parameter's property name unchanged, so same-named view-model properties
        /// such as Threshold or FeatureSize refresh.
        /// </summary>
        internal virtual void ParameterChangedHandler(object o, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        internal virtual void DatabaseChangedHandler(ICollection<ViewKey> vks)
        {
            RaisePropertyChanged(nameof(TrainingSetCount));
        }
        #endregion
        public void OnToolModified(ITool tool, bool reset)
        {
            OnViewModelModified?.Invoke(this, tool, reset);
        }

        /// <summary>
        /// Checks the upper bound first, then the lower one, so Clamp(15, 2, 10) gives 10 and
        /// Clamp(1, 2, 10) gives 2.
        /// </summary>
        public static T Clamp<T>(T value, T min, T max)
            where T : IComparable<T>
        {
            if (value.CompareTo(max) > 0)
                return max;
            if (value.CompareTo(min) < 0)
                return min;
            return value;
        }

        /// <summary>
        /// Snaps a value to an allowed list. A listed value is kept, a value above the largest
        /// becomes the largest, and anything else becomes the smallest; with {1, 2, 4}, 3 gives 1
        /// and 5 gives 4.
        /// </summary>
        protected static T ClampCIE<T>(T value, List<T> list)
            where T : IComparable<T>
        {
            if (list.Contains(value))
                return value;
            if (value.CompareTo(list.Max()) >= 0)
                return list.Max();
            return list.Min();
        }

        public string ToolType
        {
            get { return Tool.Type.ToLibraryName(); }
            // Parses the library name into Tool.Type and hands the tool back to the view, so View
            // must already be a ToolParameters instance.
            set
            {
                Tool.Type = ToolTypeExt.Parse(value);
                ((ToolParameters)View).Tool = Tool;
            }
        }

        public virtual ObservableCollection<ToolTypeNameValueModel> ToolParameterModes { get; protected set; }

        public virtual ToolTypeNameValueModel SelectedToolParameterMode
        {
            get
            {
                return _SelectedToolParameterMode;
            }

            // Stores the value without any checks; the green subclass runs its checks before
            // calling this.
            set
            {
                _SelectedToolParameterMode = value;
                RaisePropertyChanged("SelectedToolParameterMode");
            }
        }
 
        public virtual IRelayCommand SelectTrainSet => _SelectTrainSet?.Value;

        public virtual IRelayCommand SelectPreTrainedModelName => _SelectPreTrainedModelName?.Value;

        public abstract IRelayCommand Update { get; }

        /// <summary>
        /// Parses the trained attribute under database_summary/counts in the summary XML, so a
        /// missing or non-numeric attribute throws.
        /// </summary>
        public int TrainingSetCount => int.Parse(Tool.Database.Summary("").SelectSingleNode("/database_summary/counts/@trained").Value);

        /// <summary>
        /// When the tool is ready, the user must confirm with OK. On Cancel, the property is
        /// re-raised under the caller's name so bound controls show the unchanged value, and false
        /// is returned. Otherwise, listeners are notified with reset set to true, and true is
        /// returned before the caller stores anything.
        /// </summary>
        public bool CheckToolStatusBeforeRaiseProperty([System.Runtime.CompilerServices.CallerMemberName] string propName = null)
        {
            if (Tool.Status.IsReady)
            {
                if (WindowService.ShowMessageBox(Resources.SelectedToolParameterMode_HavingModelMessage, Resources.Generic_CheckTrain, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                {
                    RaisePropertyChanged(propName);
                    return false;
                }
            }
            OnViewModelModified?.Invoke(this, Tool, reset: true);
            return true;

        }
    }
}
