/*
 * Exposes a green tool's parameters to the training UI and keeps them in step with a cache of
 * earlier values. The three cache methods walk the parameter object's properties by reflection.
 * They take only properties marked with the ParameterType attribute and skip any whose name
 * contains "LowPrecision". OnParameterCacheUpdated fills the cache, OnToolModified reports Dirty
 * at the first property that differs from it, and OnPropertyRefreshed writes cached values back.
 * The mode, exclusive and feature size setters call CheckToolStatusBeforeRaiseProperty first, so a
 * tool that is already trained prompts before anything changes.
 */
using static BeldeVia.Training.UI.ToolParameters;

namespace BeldeVia.Training.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using Common.Utilities;
    using BeldeVia.UI;
    using BeldeVia.UI.Properties;

    public class GreenToolParametersViewModel : ToolParametersViewModel
    {
        public new IGreenTool Tool => base.Tool as IGreenTool;

        public IGreenToolParameters Parameters => Tool.Parameters;

        /// <summary>
        /// Each entry pairs a green tool type with its display text, and the mode setter and
        /// constructor select entries by their Value.
        /// </summary>
        public override ObservableCollection<ToolTypeNameValueModel> ToolParameterModes { get; protected set; } = new ObservableCollection<ToolTypeNameValueModel>
        {
            new ToolTypeNameValueModel(BeldeVia.ToolType.GreenLegacy, Resources.ToolParameterGreenRedMode_Focused),
            new ToolTypeNameValueModel(BeldeVia.ToolType.GreenStandard, Resources.ToolParameterGreenRedMode_High_Detail),
            new ToolTypeNameValueModel(BeldeVia.ToolType.GreenHighDetailQuick, Resources.ToolParameterGreenRedMode_Quick_High_Detail)
        };

        public GreenToolParametersViewModel(IGreenTool tool) : base(tool)
        {
            // Sets the backing field directly, so construction skips the license, CUDA and
            // trained-model checks of the mode setter and raises no change notification.
            _SelectedToolParameterMode = ToolParameterModes.FirstOrDefault(a => a.Value == BeldeVia.ToolType.GreenLegacy);

        }

        #region Override Base Method
        public override RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            // With an empty cache there is nothing to compare against, so the tool counts as
            // unchanged.
            if (paramCaches.Count == 0 || Parameters == null)
            {
                return RefreshStatus.Synced;
            }

            var currentProperties = Parameters.GetType().GetProperties().ToList();
            foreach (var currentProperty in currentProperties)
            {
                // This filter matches the one in OnParameterCacheUpdated, so only properties that
                // were cached are compared.
                if (currentProperty.Name.Contains("LowPrecision"))
                    continue;
                var attribute = currentProperty.GetCustomAttribute(typeof(ParameterType));
                if (attribute == null)
                    continue;
                paramCaches.TryGetValue(currentProperty.Name, out var paramCachesProperty);
                // Rotation holds a list of intervals, and a list's ToString does not show its
                // contents, so only the first interval of each list is compared with IsSame.
                if (currentProperty.Name == "Rotation")
                {
                    var cacheValues = paramCachesProperty as List<Interval>;
                    var currentValues = currentProperty.GetValue(Parameters) as List<Interval>;
                    if (cacheValues[0].IsSame(currentValues[0]))
                        continue;
                    return RefreshStatus.Dirty;
                }
                // Other properties are compared by string form: a cached threshold of 0.5 matches
                // a current 0.5, while a current 0.6 returns Dirty at once without checking the
                // rest.
                if (currentProperty.GetValue(Parameters).ToString() != paramCachesProperty.ToString())
                {
                    return RefreshStatus.Dirty;
                }
            }
            return RefreshStatus.Synced;
        }

        /// <summary>
        /// Nothing to do here; the base still refreshes TrainingSetCount through its
        /// DatabaseChangedHandler.
        /// </summary>
        protected override void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys)
        {
        }

        public override void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCache)
        {
            if (Parameters == null)
            {
                return;
            }

            var parameters = Parameters.GetType().GetProperties().ToList();
            parameters.ForEach(element =>
            {
                if (element.Name.Contains("LowPrecision"))
                    return;
                var attribute = element.GetCustomAttribute(typeof(ParameterType));
                if (attribute == null)
                    return;
                // Dictionary.Add throws on an existing key, so the cache passed in must not
                // already hold these property names.
                paramCache.Add(element.Name, element.GetValue(Parameters));
            });
        }

        public override void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null)
            {
                return;
            }

            // Reverses OnParameterCacheUpdated by writing cached values back, touching only
            // properties whose value differs from the cache.
            var parameters = Parameters.GetType().GetProperties().ToList();
            parameters.ForEach(element =>
            {
                if (element.Name.Contains("LowPrecision"))
                    return;
                var attribute = element.GetCustomAttribute(typeof(ParameterType));
                if (attribute == null)
                    return;
                paramCaches.TryGetValue(element.Name, out var paramCachesProperty);
                if (element.Name == "Rotation")
                {
                    var cacheValues = paramCachesProperty as List<Interval>;
                    var currentValues = element.GetValue(Parameters) as List<Interval>;
                    // For Rotation, the whole cached list replaces the current one when their
                    // first intervals differ.
                    if (!cacheValues[0].IsSame(currentValues[0]))
                        element.SetValue(Parameters, cacheValues);
                    else
                        return;
                }
                else if (element.GetValue(Parameters).ToString() != paramCachesProperty.ToString())
                {
                    element.SetValue(Parameters, paramCachesProperty);
                }
            });
        }
        #endregion

        public override ToolTypeNameValueModel SelectedToolParameterMode
        {
            get { return base.SelectedToolParameterMode; }
            set
            {
                // Under a focused-only license, any mode other than GreenLegacy is refused with a
                // warning and the selection stays.
                if (IsRedGreenFocusedOnly && value.Value != BeldeVia.ToolType.GreenLegacy)
                {
                    WindowService.ShowMessageBox("Not supported tool with this license", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                if (value == base.SelectedToolParameterMode)
                    return;

                // The two high-detail modes need at least one compute device of type "cuda"; with
                // none, the user is warned and the mode is kept.
                if (value?.Value == BeldeVia.ToolType.GreenStandard || value?.Value == BeldeVia.ToolType.GreenHighDetailQuick)
                {
                    var numberOfCudaGpus = Tool.Stream.Workspace.Control.ComputeDevices.Count(c => c.Type == "cuda");
                    if (numberOfCudaGpus == 0)
                    {
                        ServiceLocator.Instance.GetNewInstance<IMessageBoxService>()
                            .Show(Resources.HighDetailNotSupport_Message, "",
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }

                if (!CheckToolStatusBeforeRaiseProperty("SelectedToolParameterMode"))
                    return;
                // Once every check has passed, the database is made exclusive and all views are
                // cleared. Then the mode is stored and Tool.Type is changed through the base
                // ToolType setter.
                Tool.Database.Parameters.Exclusive = true;
                Tool.Database.ClearViews("all");
                base.SelectedToolParameterMode = value;
                ToolType = value?.Value.ToLibraryName();
            }
        }

        public double Threshold
        {
            get { return Parameters.Threshold; }
            // Clamped into 0..1, so 1.4 is stored as 1 and -0.2 as 0.
            set { Parameters.Threshold = Clamp(value, 0.0, 1); }
        }

        public bool Exclusive
        {
            get { return Tool.Database.Parameters.Exclusive; }
            set
            {
                if (!CheckToolStatusBeforeRaiseProperty("Exclusive")) return;

                // Only turning exclusive on asks for a Yes/No confirmation. Either way, the tool
                // is reset after the new value is stored.
                if (value)
                {
                    if (MessageBox.Show(Resources.GreenParameter_ExclusiveWarning,
                            Resources.Generic_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                Tool.Database.Parameters.Exclusive = value;
                Tool.Reset();
                return;
            }
        }

        protected static Dictionary<string, string> _TrainingModesTranslator
        {
            get
            {
                // Builds a new dictionary on every read, mapping the two training mode keys to
                // their display texts.
                return new Dictionary<string, string>
                {
                    {"", Resources.TrainingModeDefault},
                    {"similarity", Resources.TrainingModeSimilarity},

                };
            }
        }

        protected override IDictionary<string, string> TrainingModesTranslator
        {
            get { return _TrainingModesTranslator; }
        }

        public BeldeVia.Size FeatureSize
        {
            get { return Parameters.FeatureSize; }
            set
            {
                if (!CheckToolStatusBeforeRaiseProperty("FeatureSize")) return;
                var width = value.Width;
                var height = value.Height;
                // Each side is clamped to 2..10000 on its own, so a request of 1 by 20000 is
                // stored as 2 by 10000.
                Parameters.FeatureSize = new BeldeVia.Size(Clamp(width, 2, 10000),
                    Clamp(height, 2, 10000));
            }
        }
    }
}
