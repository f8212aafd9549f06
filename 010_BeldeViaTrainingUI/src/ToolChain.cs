/*
 * Holds the current workspace, tool and stream, and raises events with the selected tool or
 * stream. WorkspaceSelectedHandler is the delegate that IWorkspaceBrowser uses.
 */
using BeldeVia;

namespace BeldeVia.Training.UI
{
    public delegate void WorkspaceSelectedHandler(IWorkspace workspace);
    public delegate void ToolSelectedHandler(ITool tool);
    public delegate void StreamSelectedHandler(IStream stream);

    public interface IToolChain
	{
        ITool Tool { get; set; }
        IStream Stream { get; set; }
        IWorkspace Workspace { get; set; }

		event StreamSelectedHandler StreamSelected;
        event ToolSelectedHandler ToolSelected;
    }
}
