/*
 * Contract for the read step's settings: three flags, a pattern string, an integer length and
 * BlueReadModel nodes, with Clone returning a concrete BlueReadParam.
 */
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IBlueReadParam
    {
        bool IsNode { get; set; }
        bool IsRegex { get; set; }
        bool IsString { get; set; }
        string Regex { get; set; }
        int StringLength { get; set; }
        ObservableCollection<BlueReadModel> Nodes { get; set; }
        
        BlueReadParam Clone();
    }
}
