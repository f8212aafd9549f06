namespace BeldeVia.Training.GUI.Plugins.ScriptEditor.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(
@"//css_reference WindowsBase.dll;
using System.Threading;
using BeldeVia.Training;

void Script(ITool tool, CancellationToken token)
{
    var viewList = tool.Database.List();
    
    Console.WriteLine(""Iterating over {0} views of tool '{1}':"", 
                      viewList.Count, tool.Name);
    
    foreach (var key in viewList)
    {
        var view = tool.Database.GetMarking(key.Filename).Views[key.Index];

        Console.WriteLine(""{0} -> {1}"", key, view);

        if (view is BeldeVia.IBlueView)
        {
            // do something
        }
        else if (view is BeldeVia.IRedView)
        {
            // do something
        }
        else if (view is BeldeVia.IGreenView)
        {
            // do something
        }
                                
        token.ThrowIfCancellationRequested();
    }
}")]
        public string DefaultScript {
            get {
                return ((string)(this["DefaultScript"]));
            }
            set {
                this["DefaultScript"] = value;
            }
        }
    }
}
