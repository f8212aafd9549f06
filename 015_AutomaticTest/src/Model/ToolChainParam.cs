/*
 * Holds an upper tool name, a tool name and an integer tool type as bindable, JSON-serializable
 * state. Each setter stores its value and raises PropertyChanged, and Clone returns a new instance
 * with all three values copied.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class ToolChainParam : ObservableObject, IToolChainParam
    {
        private string _upperName;
        private string _toolName;
        /// <summary>
        /// ToolType is a plain int; nothing here limits it to a set of known values.
        /// </summary>
        private int _toolType;

        [JsonProperty]
        public string UpperToolName
        {
            get
            {
                return _upperName;
            }

            set
            {
                _upperName = value;
                RaisePropertyChanged(nameof(UpperToolName));
            }
        }

        [JsonProperty]
        public string ToolName
        {
            get
            {
                return _toolName;
            }

            set
            {
                _toolName = value;
                RaisePropertyChanged(nameof(ToolName));
            }
        }

        [JsonProperty]
        public int ToolType
        {
            get
            {
                return _toolType;
            }

            set
            {
                _toolType = value;
                RaisePropertyChanged(nameof(ToolType));
            }
        }

        /// <summary>
        /// The members are strings and an int, so the clone shares nothing mutable with the source.
        /// </summary>
        public ToolChainParam Clone()
        {
            return new ToolChainParam()
            {
                UpperToolName = UpperToolName,
                ToolName = ToolName,
                ToolType = ToolType,
            };
        }
    }
}
