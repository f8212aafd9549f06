/*
 * Represents one step in a list of steps: display text, a StepParam holding its settings, check
 * flags, and run-time state such as progress counts and completion, selection and error flags.
 * Content, Parameter, IsChecked and IsCheckedTarget carry [JsonProperty]; Seq and the run-time
 * members do not. Every setter stores its value and raises PropertyChanged. The constructor gives
 * each new step its own StepParam.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class StepSample : ObservableObject, ISample
    {
        /// <summary>
        /// Seq accepts any int; nothing here keeps sequence numbers unique or contiguous across
        /// steps.
        /// </summary>
        private int _seq;
        private string _content;
        /// <summary>
        /// _param is created in the constructor, so a new step never starts with a null Parameter,
        /// although a caller can still assign null through the setter.
        /// </summary>
        private StepParam _param;
        private bool _isChecked;
        private bool _isCheckedTarget;
        private bool _isRun;
        private int _total;
        /// <summary>
        /// Total and Current are set independently; nothing keeps Current within 0..Total, so
        /// Current 7 with Total 5, for example, is stored as given.
        /// </summary>
        private int _current;
        private bool _isCompleted;
        private bool _isSelected;
        private bool _isError;

        public int Seq
        {
            get
            {
                return _seq;
            }
            set
            {
                _seq = value;
                RaisePropertyChanged(nameof(Seq));
            }
        }

        [JsonProperty]
        public string Content
        {
            get
            {
                return _content;
            }

            set
            {
                _content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }

        [JsonProperty]
        public StepParam Parameter
        {
            get
            {
                return _param;
            }

            set
            {
                // Replacing Parameter raises PropertyChanged for Parameter; changing values inside
                // the same StepParam instance does not pass through this setter.
                _param = value;
                RaisePropertyChanged(nameof(Parameter));
            }
        }

        [JsonProperty]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        [JsonProperty]
        public bool IsCheckedTarget
        {
            get
            {
                return _isCheckedTarget;
            }

            set
            {
                _isCheckedTarget = value;
                RaisePropertyChanged(nameof(IsCheckedTarget));
            }
        }

        public bool IsRun
        {
            get
            {
                return _isRun;
            }

            set
            {
                _isRun = value;
                RaisePropertyChanged(nameof(IsRun));
            }
        }

        public int Total
        {
            get
            {
                return _total;
            }

            set
            {
                _total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }
        public int Current
        {
            get
            {
                return _current;
            }

            set
            {
                _current = value;
                RaisePropertyChanged(nameof(Current));
            }
        }

        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }

            set
            {
                _isCompleted = value;
                RaisePropertyChanged(nameof(IsCompleted));
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsError
        {
            get
            {
                return _isError;
            }

            set
            {
                _isError = value;
                RaisePropertyChanged(nameof(IsError));
            }
        }

        public StepSample()
        {
            // Each step gets a separate StepParam, so editing one step's settings does not change
            // another step's.
            Parameter = new StepParam();
        }

        // Lists and expander headers bound to the step itself show its display name.
        public override string ToString() => Content;
    }
}
