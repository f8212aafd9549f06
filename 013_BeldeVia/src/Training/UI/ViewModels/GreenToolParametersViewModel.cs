/*
 * Exposes a green tool's threshold and exclusive flag to the view, and supplies display names for
 * its training modes to the shared base view model. The threshold is clamped to 0..1, and
 * switching exclusive on needs the user's confirmation.
 */
using BeldeVia.Training.UI.Properties;
using System.Collections.Generic;
using System.Windows;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class GreenToolParametersViewModel : ToolParametersViewModel
    {
        public GreenToolParametersViewModel(IGreenTool tool) : base(tool)
        {
        }

        #region General data

        // convenience accessors
        public new IGreenTool Tool => base.Tool as IGreenTool;

        public new IGreenToolParameters Parameters => Tool.Parameters;
        #endregion

        public double Threshold
        {
            get => Parameters.Threshold;
            set => Parameters.Threshold = Clamp(value, 0, 1);
        }

        public bool Exclusive
        {
            get => Parameters.Exclusive;
            set
            {
                // Only enabling asks; disabling is stored at once, and declining leaves the flag
                // as it was. No change notification is raised here.
                if (value && MessageBox.Show(Resources.GreenParameter_ExclusiveWarning, Resources.Generic_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
                Parameters.Exclusive = value;
            }
        }

        /// <summary>
        /// Maps the empty mode, used for model names without a mode prefix, and the similarity mode
        /// to their resource display names.
        /// </summary>
        protected static Dictionary<string, string> _TrainingModesTranslator => new Dictionary<string, string>
        {
            {"", Resources.TrainingModeDefault },
            {"similarity", Resources.TrainingModeSimilarity },
        };
        protected override IDictionary<string, string> TrainingModesTranslator => _TrainingModesTranslator;
    }
}
