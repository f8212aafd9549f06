/*
 * Contract for the locate step's settings: two flags, a layout name, and separate observable
 * collections of BlueLocateModel entries, with Clone returning a concrete BlueLocateParam.
 */
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IBlueLocateParam
    {
        bool IsNode { get; set; }
        bool IsLayout { get; set; }
        string LayoutName { get; set; }
        ObservableCollection<BlueLocateModel> Nodes { get; set; }
        ObservableCollection<BlueLocateModel> Layouts { get; set; }

        BlueLocateParam Clone();
    }
}
