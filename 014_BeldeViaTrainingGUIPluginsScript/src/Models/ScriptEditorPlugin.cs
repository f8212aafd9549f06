/*
 * Declares two contracts: one exposing the currently selected tool, and one for a view that
 * manages tab items, a list of assembly names and a console output box.
 */
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using System.Security.Cryptography;

using BeldeVia.Training.GUI.Plugins.ScriptEditor.Views;
using System.Runtime;
using System.Windows.Controls;
using BeldeVia.Local;

namespace BeldeVia.Training.GUI.Plugins.ScriptEditor.Models
{
    public interface IScriptEditorPlugin
    {
        BeldeVia.Training.ITool selectedTool { get; }
    }

    public interface IScriptEditorView
    {
        void TabItemAdd(TabItem tab);

        /// <summary>
        /// None of these accessors takes a tab argument, so the view itself decides which tab they
        /// read or change.
        /// </summary>
        string TabItemGetHeader();
        void TabItemSetHeader(string header);

        string TabItemGetPath();
        void TabItemSetPath(string path);

        object TabItemGetContent();
        void TabItemSetContent(object content);

        void AssemblyListAdd(string assemblyName);
        string[] AssemblyListGet();

        void ConsoleBoxClear();
        void ConsoleBoxScrollToEnd();
        void ConsoleBoxAppendText(string text);
        void ConsoleBoxSetOut(System.Threading.CancellationTokenSource cts);
    }
}
