/*
 * Contract for the add-images step's settings: a folder path, a file list and two flags, with
 * Clone returning a concrete AddImagesParam copy.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IAddImagesParam
    {
        string ImagesFolder { get; set; }
        bool IsUsingFiles { get; set; }
        bool IsUsingFolder { get; set; }
        ObservableCollection<string> Files { get; set; }

        AddImagesParam Clone();
    }
}
