/*
 * Exposes the parameters of a blue tool to the view, reading and writing most of them through the
 * tool's typed parameter object and the overlap settings through raw string keys. Changing one of
 * the three feature flags while it is set first asks the user to confirm, and clearing scaled
 * features also clears non-uniformly scaled features. Numeric setters clamp their input before
 * storing it. The overlap setters also call the database update and raise their own change
 * notification.
 */
using BeldeVia.Training.UI.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueToolParametersViewModel : ToolParametersViewModel
    {
        public BlueToolParametersViewModel(IBlueTool tool) : base(tool)
        {
        }

        #region General data

        // convenience accessors
        public new IBlueTool Tool => base.Tool as IBlueTool;

        public new IBlueToolParameters Parameters => Tool.Parameters;

        #endregion

        public bool OrientedFeatures
        {
            get => Parameters.OrientedFeatures;
            set
            {
                // The prompt appears only when the flag is currently set, so switching it on never
                // asks; answering No leaves the value unchanged and raises no notification.
                if (Parameters.OrientedFeatures && MessageBox.Show(Resources.BlueParameter_OrientedWarning, Resources.Generic_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
                Parameters.OrientedFeatures = value;
                RaisePropertyChanged(nameof(OrientedFeatures));
            }
        }

        public bool ScaledFeatures
        {
            get => Parameters.ScaledFeatures;
            set
            {
                if (Parameters.ScaledFeatures && View.ShowMessageBox(Resources.BlueParameter_ScaledWarning, Resources.Generic_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                    MessageBoxResult.No)
                {
                    return;
                }
                Parameters.ScaledFeatures = value;
                RaisePropertyChanged(nameof(ScaledFeatures));
                // Non-uniform scaling is kept off whenever scaled features are off, and its change
                // is announced separately so the view refreshes both settings.
                if (value == false)
                {
                    Parameters.NonUniformlyScaledFeatures = false;
                    RaisePropertyChanged(nameof(NonUniformlyScaledFeatures));
                }
            }
        }

        public bool NonUniformlyScaledFeatures
        {
            get => Parameters.NonUniformlyScaledFeatures;
            set
            {
                if (Parameters.NonUniformlyScaledFeatures && View.ShowMessageBox(Resources.BlueParameter_NonUniformScaledWarning, Resources.Generic_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                    MessageBoxResult.No)
                {
                    return;
                }
                Parameters.NonUniformlyScaledFeatures = value;
                RaisePropertyChanged(nameof(NonUniformlyScaledFeatures));
            }
        }

        public double Threshold
        {
            get => Parameters.Threshold;
            // Values outside 0..1 are pinned, e.g. 1.4 is stored as 1 and -0.2 as 0; no
            // notification is raised here.
            set => Parameters.Threshold = Clamp(value, 0, 1);
        }

        public FeatureOverlapMetric OverlapMetric
        {
            // The metric is stored lowercase under a string key, so parsing ignores case to read
            // it back into the enum.
            get => (FeatureOverlapMetric)Enum.Parse(typeof(FeatureOverlapMetric), Parameters["processing/blue/feature_overlap_metric"], true);
            set
            {
                Parameters["processing/blue/feature_overlap_metric"] = value.ToString().ToLower();
                // The database update call follows every change of an overlap setting, before the
                // view is notified.
                Tool.Database.Update("", true, true);
                RaisePropertyChanged(nameof(OverlapMetric));
            }
        }

        public double Overlap
        {
            // Invariant culture keeps the stored text independent of the user's locale: 0.5 is
            // written and read as "0.5" even where the decimal separator is a comma.
            get => Double.Parse(Parameters["processing/blue/feature_overlap_threshold"], CultureInfo.InvariantCulture);
            set
            {
                Parameters["processing/blue/feature_overlap_threshold"] = value.ToString(CultureInfo.InvariantCulture);
                Tool.Database.Update("", true, true);
                RaisePropertyChanged(nameof(Overlap));
            }
        }

        public double Precision
        {
            get => Parameters.Precision;
            // The lower bound keeps precision above zero: 0 becomes 0.0001 and 2 becomes 1.
            set => Parameters.Precision = Clamp(value, 0.0001, 1);
        }

        /// <summary>
        /// Empty, so the base falls back to showing each training mode key as it is; the expression
        /// body builds a new dictionary on every access.
        /// </summary>
        protected static Dictionary<string, string> _TrainingModesTranslator => new Dictionary<string, string>
        {
        };
        protected override IDictionary<string, string> TrainingModesTranslator => _TrainingModesTranslator;
    }
}
