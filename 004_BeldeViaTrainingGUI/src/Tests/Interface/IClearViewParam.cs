/*
 * Contract holding a single clear-target string, with Clone returning a ClearViewParam copy.
 */
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IClearViewParam
    {
        string ClearTarget { get; set; }

        ClearViewParam Clone();
    }
}
