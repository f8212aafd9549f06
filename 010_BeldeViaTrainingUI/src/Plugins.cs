/*
 * A plugin receives an IPluginContext in Initialize, which gives it the main window and the plugin
 * collection. DeInitialize is the matching teardown call.
 */
using System.Collections.Generic;

namespace BeldeVia.Training.UI
{
    public interface IPlugin
    {
        string Name { get; }
        string Description { get; }
        int Version { get; }
        void Initialize(IPluginContext context);
        void DeInitialize();
    }

    public interface IPluginContext
    {
        ICollection<IPlugin> Plugins { get; }
        IMainWindow MainWindow { get; }
    }
}
