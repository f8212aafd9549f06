/*
 * Contract for an observable list of feature names, with Clone returning a concrete
 * BlueFeatureParam copy.
 */
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IBlueFeatureParam
    {
        ObservableCollection<string> Features { get; set; }
        BlueFeatureParam Clone();
    }
}
