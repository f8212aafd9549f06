/*
 * Records a tool-chain test step as an upper tool's name, a tool's name and an integer tool type,
 * each raising a change notification when set. Clone copies the three values into a fresh
 * instance.
 */
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class ToolChainParam : GalaSoft.MvvmLight.ObservableObject, IToolChainParam
    {
        #region Member Variables
        private string _upperName;
        private string _toolName;
        private int _toolType;

        #endregion

        #region Properties
        [JsonProperty]
        public string UpperToolName
        {
            get { return _upperName; }
            set { _upperName = value; RaisePropertyChanged("UpperToolName"); }
        }
        [JsonProperty]
        public string ToolName
        {
            get { return _toolName; }
            set { _toolName = value; RaisePropertyChanged("ToolName"); }
        }
        [JsonProperty]
        public int ToolType
        {
            get { return _toolType; }
            set { _toolType = value; RaisePropertyChanged("ToolType"); }
        }
        #endregion

        #region Method
        /// <summary>
        /// All three members are a string or an int, so this member-wise copy leaves the clone
        /// fully detached from the source.
        /// </summary>
        public ToolChainParam Clone()
        {
            return new ToolChainParam
            {
                UpperToolName = this.UpperToolName,
                ToolName = this.ToolName,
                ToolType = this.ToolType,
            };
        }
        #endregion
    }

}
