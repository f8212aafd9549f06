/*
 * Holds one class name with an integer weight for data binding; weight writes go through Clamp
 * with bounds 0 and 999999999, then notify listeners.
 */
using GalaSoft.MvvmLight;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ClassWeightItem : ViewModelBase
    {
        public int No { get; set; }
        public string ClassName { get; set; }

        int _Weight;
        public int Weight
        {
            get { return _Weight; }
            set
            {
                // The constructor also routes its weight through this setter, so the initial value
                // gets the same bounds and notification.
                _Weight = ToolParametersViewModelBase.Clamp(value, 0, 999999999);
                RaisePropertyChanged(nameof(Weight));
            }
        }

        public ClassWeightItem(string className, int classWeight)
        {
            ClassName = className;
            Weight = classWeight;
        }
    }
}
