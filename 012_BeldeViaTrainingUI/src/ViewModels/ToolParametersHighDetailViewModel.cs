/*
 * Handles the parameters of a high-detail tool. It keeps the class-weight table in line with the
 * labelled classes of the green database and offers a dialog for editing the weights, with a short
 * text preview. It also maps the network model choice to and from a combo-box index, and asks for
 * confirmation before an update. The weights are aligned once at construction and again on every
 * database change. Cleanup must be called to drop the Database.Changed subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ToolParametersHighDetailViewModel : ToolParametersViewModelBase
    {
        /// <summary>
        /// Maps raw network model keys to localized display text; keys not listed here are shown
        /// unchanged.
        /// </summary>
        protected static Dictionary<string, string> NetworkModelTranslator = new Dictionary<string, string>()
        {
            { "small", BeldeVia.UI.Properties.Resources.NetworkModelSmall },
            { "normal", BeldeVia.UI.Properties.Resources.NetworkModelNormal },
            { "large", BeldeVia.UI.Properties.Resources.NetworkModelLarge },
            { "extra_large", BeldeVia.UI.Properties.Resources.NetworkModelXLarge }
        };

        /// <summary>
        /// The commands are created on first access, not in the constructor.
        /// </summary>
        protected Lazy<IRelayCommand> _Update;
        protected string _ClassWeightPreview;
        protected Lazy<IRelayCommand> _InputClassWeight;

        protected ToolParametersHighDetailViewModel(BeldeVia.Training.ITool tool) : base(tool)
        {
            _Update = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteUpdate, CanExecuteUpdate));
            _InputClassWeight = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteInputClassWeight, CanExecuteInputClassWeight));
            SyncClassWeight();
            Tool.Database.Changed += Database_Changed;
        }

        /// <summary>
        /// The changed keys are ignored; any change triggers a full resync.
        /// </summary>
        internal virtual void Database_Changed(ICollection<ViewKey> viewKeys)
        {
            SyncClassWeight();
        }

        public override void Cleanup()
        {
            base.Cleanup();
            Tool.Database.Changed -= Database_Changed;
        }

        public IReadOnlyCollection<string> GetCurrentTagNames()
        {
            // Class names exist only for the two green tool types; every other type yields null.
            if (Tool.Type == BeldeVia.ToolType.GreenStandard || Tool.Type == BeldeVia.ToolType.GreenHighDetailQuick)
            {
                return (Tool.Database as IGreenDatabase).Parameters.LabeledClass;
            }
            return null;
        }

        /// <summary>
        /// Classes without a stored weight get 1.0, and weights of classes that are gone are
        /// dropped. For example, old weights {A:2, B:3} with classes [A, C] become {A:2, C:1.0}.
        /// </summary>
        public void SyncClassWeight()
        {
            if (Tool.Type != BeldeVia.ToolType.GreenStandard && Tool.Type != BeldeVia.ToolType.GreenHighDetailQuick)
            {
                return;
            }
            IReadOnlyCollection<string> classNames = GetCurrentTagNames();
            if (classNames == null)
            {
                return;
            }

            List<string> sortedClassNames = new List<string>(classNames);
            IReadOnlyDictionary<string, double> classWeights = Parameters.ClassWeights;

            Dictionary<string, double> newClassWeights = new Dictionary<string, double>();

            bool added = false;
            foreach (string className in sortedClassNames)
            {
                bool classWeightDefined = classWeights.ContainsKey(className);
                if (classWeightDefined)
                {
                    newClassWeights.Add(className, classWeights[className]);
                }
                else
                {
                    added = true;
                    newClassWeights.Add(className, 1.0);
                }
            }

            //要删除的类
            if (added || sortedClassNames.Count < classWeights.Count)
            {
                Parameters.ClassWeights = newClassWeights;
            }

            // The preview is refreshed even when the weights did not change.
            ClassWeightPreview = GetClassWeightString(Parameters.ClassWeights);
        }

        public IToolParametersHighDetail Parameters
        {
            // Null when the tool's parameters do not implement IToolParametersHighDetail.
            get { return (this.Tool as BeldeVia.ITool).ParametersBase as IToolParametersHighDetail; }
        }

        public override IRelayCommand Update { get { return _Update.Value; } }
        protected virtual void ExecuteUpdate()
        {
            // Only Cancel aborts; OK goes on to update the tool.
            if (View.ShowMessageBox(BeldeVia.UI.Properties.Resources.ToolCommands_UpdateConfirm, BeldeVia.UI.Properties.Resources.ToolCommands_UpdateParameters, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
            {
                return;
            }

            Tool.Update();
        }

        protected virtual bool CanExecuteUpdate()
        {
            // Enabled only when an update is pending and the tool is not busy.
            return Tool.UpdateAvailable && !Tool.Status.IsBusy;
        }

        public string ClassWeightPreview
        {
            get { return _ClassWeightPreview; }
            set
            {
                _ClassWeightPreview = value;
                RaisePropertyChanged(() => ClassWeightPreview);
            }
        }

        public virtual IRelayCommand InputClassWeight { get { return _InputClassWeight?.Value; } }
        private void ExecuteInputClassWeight()
        {
            Dialog classWeightSetDialog = ClassWeightSetViewModel.CreateDialog(this.Tool);
            // Only an explicit false result aborts; a null result is still applied.
            if (classWeightSetDialog.ShowDialog() is bool dialogResult && dialogResult == false)
            {
                return;
            }

            var dataContext = classWeightSetDialog.DataContext as ClassWeightSetViewModel;
            var updatedClassWeights = dataContext.ClassWeights.Select(c => new ClassWeightItem(c.ClassName, c.Weight)).ToList();
            foreach (var item in updatedClassWeights)
            {
                // Each weight is passed through Clamp with the bounds 1 and 999999999 before it is
                // stored.
                item.Weight = Clamp(item.Weight, 1, 999999999);
            }
            // The clamped list is turned into a read-only dictionary keyed by class name, which
            // feeds both the preview and the stored parameters.
            var readonlyClassWeights = new System.Collections.ObjectModel.ReadOnlyDictionary<string, double>(updatedClassWeights.ToDictionary(c => c.ClassName, c => (double)c.Weight));
            ClassWeightPreview = GetClassWeightString(readonlyClassWeights);
            Parameters.ClassWeights = readonlyClassWeights;
        }

        /// <summary>
        /// Values are ordered by class name, at most five are shown joined with " : ", and "..." is
        /// added when there are more. For example, {B:2, A:1} gives "1 : 2". Null gives an empty
        /// string.
        /// </summary>
        public string GetClassWeightString(IReadOnlyDictionary<string, double> classWeights)
        {
            if (classWeights == null)
            {
                return "";
            }

            const int showMaxNumber = 5;
            var result = classWeights
                .ToList()
                .OrderBy(c => c.Key)
                .Take(showMaxNumber)
                .Select(c => c.Value);
            var showResult = string.Join(" : ", result) + (classWeights.Count > showMaxNumber ? "..." : "");
            return showResult;
        }

        private bool CanExecuteInputClassWeight()
        {
            return !Tool.Status.IsBusy;
        }

        private string _networkModel;
        public string NetworkModel
        {
            // Reads straight from the parameters; the _networkModel field only passes the value
            // through in the setter.
            get => Parameters.NetworkModel;
            set
            {
                // Nothing is applied when the tool-status check refuses the change.
                if (CheckToolStatusBeforeRaiseProperty(nameof(NetworkModel)))
                {
                    _networkModel = value;
                    Parameters.NetworkModel = _networkModel;
                    // Raised so that a bound selector picks up the new position.
                    RaisePropertyChanged(nameof(NetworkModelIndex));
                }
            }
        }

        public int NetworkModelIndex
        {
            get
            {
                // The index is the position of the first entry whose raw value equals the current
                // model. For example, with entries small, normal and large and the value "normal",
                // the result is 1. An unknown value gives 0.
                string networkModelValue = NetworkModel;
                var availableValues = AvailableNetworkModels;
                if (!availableValues.Values.Contains(networkModelValue))
                {
                    return 0;
                }
                return availableValues.TakeWhile(v => v.Value != networkModelValue).Count();
            }
            set
            {
                // -1 is ignored; any other out-of-range index falls back to the first entry.
                if (value == -1)
                {
                    return;
                }
                var availableValues = AvailableNetworkModels;
                NetworkModel = availableValues.ElementAt(((availableValues.Count > value) && (value >= 0)) ? value : 0).Value;
            }
        }

        public IDictionary<string, string> AvailableNetworkModels
        {
            get
            {
                // Rebuilt on each access. The keys are the translated names and the values are the
                // raw entries, so the index properties match on values.
                return Parameters.AvailableNetworkModels.ToDictionary(
                    key =>
                    {
                        return NetworkModelTranslator.TryGetValue(key, out string translated) ? translated : key;

                    });
            }
        }

    }
}
