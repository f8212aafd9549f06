/*
 * One entry in the step lists of the scenario view model: Content holds the step's display text
 * and Parameter its settings. IsChecked marks the entry picked in the sample list and
 * IsCheckedTarget the one picked in the queued-scenario list, each read there with FirstOrDefault.
 */
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;
using GalaSoft.MvvmLight;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class StepSample : ObservableObject, ISample
    {
        #region Member Variables
        private string _content;
        private StepParam _param;
        private bool _isChecked;
        private bool _isCheckedTarget;
        #endregion

        #region Properties
        [JsonProperty]
        public string Content
        {
            get { return _content; }
            set { _content = value; RaisePropertyChanged("Content"); }
        }
        [JsonProperty]
        public StepParam Parameter
        {
            get { return _param; }
            set { _param = value; RaisePropertyChanged("Parameter"); }
        }
        [JsonProperty]
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; RaisePropertyChanged("IsChecked"); }
        }
        [JsonProperty]
        public bool IsCheckedTarget
        {
            get { return _isCheckedTarget; }
            set { _isCheckedTarget = value; RaisePropertyChanged("IsCheckedTarget"); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creating the parameter object here lets callers reach Parameter's sub-settings right
        /// after default construction without a null check.
        /// </summary>
        public StepSample()
        {
            Parameter = new StepParam();
        }
        #endregion
    }
    
}
