using System.Collections.Generic;
using RalteFen.NET.Interfaces;

namespace BeldeVia
{
    public interface IWorkspaceManager
    {
            Dictionary<string, string> Workspaces
            {
                get;
            }

            /// <summary>
            /// Settable flag. GetWorkspaceSize takes lastModifiedAt as text to judge its cached
            /// size, so pass it in one fixed format each time.
            /// </summary>
            bool ShouldCalculateWorkspaceSize
            {
                get;
                set;
            }

            /// <summary>
            /// Calculate the size of a workspace, based on its lastModifiedAt date as indicator, 
            /// whether the cashed value is still up-to-date.
            /// </summary>
            long GetWorkspaceSize(string workspaceName, string lastModifiedAt);

            string NewWorkspacePath(string workspace);

            void DeleteWorkspace(string workspaceName);
    }
}
