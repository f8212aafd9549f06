using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeldeVia.Local.Properties;

namespace BeldeVia.Training.Local
{
    /// <summary>
    /// Manager class handling workspaces in a local directory.
    /// </summary>
    ///<seealso cref="BeldeVia.Local.WorkspaceDirectory" />
    public class WorkspaceDirectory : BeldeVia.Local.WorkspaceDirectory, ITrainingWorkspaceManager
    {
        private const string workspaceFolder = "workspaces";

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceDirectory"/> class.
        /// </summary>
        public WorkspaceDirectory() : base(workspaceFolder)
        { }

        /// <summary>
        /// Creates a new <see cref="WorkspaceDirectory"/> with the provided root path.
        /// </summary>
        /// <param name="workspacePath">The root folder in which the manager will look for the workspace files.</param>
        /// <returns>A new <see cref="WorkspaceDirectory"/></returns>
        public static ITrainingWorkspaceManager CreateWorkspaceManager(string workspacePath)
        {
            var manager = new WorkspaceDirectory();
            if (!string.IsNullOrEmpty(workspacePath))
            {
                // A null or empty path keeps the base default folder.
                manager.Path = workspacePath;
            }

            return manager;
        }

        /// <summary>
        /// Gets the default directory path for which this class will return vision workspaces.
        /// Use this property to determine a folder for <see cref="CreateWorkspaceManager(string)"/>.
        /// </summary>
        public static string DefaultPath
        {
            get
            {
                return System.IO.Path.Combine(RootDefaultPath, workspaceFolder);
            }
        }

        /// <summary>
        /// Gets the Workspaces within the directory associated to this class and below, mapped by the name of the directory.
        /// Workspaces found in a sub-directory of a collection folder are named "collection/workspace".
        /// </summary>
        public override Dictionary<string, string> Workspaces
        {
            get
            {
                var listing = new Dictionary<string, string>();
                foreach (var folder in path.EnumerateDirectories())
                {
                    // folder is a workspace it has one or multiple themes for the same workspace
                    if (folder.EnumerateFiles("workspace_*.vws").Any())
                    {
                        listing.Add(folder.Name, folder.FullName);
                    }
                    else
                    {
                        // folder is a collection folder it has one or multiple workspaces
                        foreach (var subFolder in folder.EnumerateDirectories())
                        {
                            if (subFolder.EnumerateFiles("workspace_*.vws").Any())
                            {
                                var workspaceName = subFolder.Name;

                                // if there are subfolder within the first subfolder level check are for workspaces we
                                // will adjust the displayed naming to incorporate the hierarchy and avoid that they are merged
                                workspaceName = folder.Name + "/" + subFolder.Name;

                                // Folder names cannot contain "/", so these keys cannot clash with
                                // top-level names and Add does not throw for duplicates.
                                listing.Add(workspaceName, subFolder.FullName);
                            }
                        }
                    }
                }

                return listing;
            }
        }

        public override string NewWorkspacePath(string workspace)
        {
            // Creates the folder if it is missing, so calling this is not a pure path lookup.
            var newWorkspaceFolder = System.IO.Path.Combine(Path, workspace);

            var vwsFolder = new DirectoryInfo(newWorkspaceFolder);

            if (!vwsFolder.Exists)
            {
                vwsFolder.Create();
            }

            return newWorkspaceFolder.ToString();
        }

        /// <summary>
        /// Deletes the directory with the name <paramref name="workspaceName"/> and its contents.
        /// </summary>
        /// <param name="workspaceName">The name of the directory to delete (corresponding to referenced workspace).</param>
        public override void DeleteWorkspace(string workspaceName)
        {
            // An unlisted name throws KeyNotFoundException. Only folders holding workspace_*.vws
            // files can be deleted this way.
            var workspaceDir = new DirectoryInfo(Workspaces[workspaceName]);
            workspaceDir.Delete(true);
        }

        /// <summary>
        /// Returns whether the given workspace has auto-saved files to restore from.
        /// </summary>
        /// <param name="workspaceName">The name of the workspace to check for auto-saved files.</param>
        /// <returns><c>true</c> if there are auto-saved files; otherwise <c>false</c>.</returns>
        public bool HasAutoSave(string workspaceName)
        {
            // Autosave copies end in "~", e.g. "workspace_a.vws~". An unlisted name throws
            // KeyNotFoundException.
            return Directory.GetFiles(Workspaces[workspaceName], "*.vws~").Length > 0;
        }

        /// <summary>
        /// Moves an existing workspace to a new one.
        /// </summary>
        /// <param name="workspaceID">Id of the existing workspace.</param>
        /// <param name="copiedWorkspaceID">Id of the new workspace.</param>
        /// <exception cref="System.ArgumentException">Thrown if either workspaceID or copiedWorkspaceID is null or an empty string.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Thrown if there is no existing workspace of the given id.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if an existing workspace with copiedWorkspaceID already exists.</exception>
        public void CutWorkspace(string workspaceID, string copiedWorkspaceID)
        {
            if (string.IsNullOrEmpty(workspaceID) || string.IsNullOrEmpty(copiedWorkspaceID))
            {
                throw new ArgumentException(Resources.Error_EmptyString);
            }

            // The disk is listed once here, so both checks and the lookup below use the same
            // snapshot.
            var workspaces = Workspaces;
            if (!workspaces.ContainsKey(workspaceID))
            {
                throw new FileNotFoundException(string.Format(Resources.Error_WorkspaceDoesNotExist, workspaceID));
            }
            if (workspaces.ContainsKey(copiedWorkspaceID))
            {
                throw new InvalidOperationException(string.Format(Resources.Error_WorkspaceAlreadyExist, copiedWorkspaceID));
            }

            var workspaceFolder = workspaces[workspaceID];
            // A name such as "col/ws" resolves to a nested folder under the collection "col", and
            // the create call makes any missing parents. Once it holds workspace files it is
            // listed as "col/ws".
            var dstPath = NewWorkspacePath(copiedWorkspaceID);
            if (System.IO.Directory.Exists(dstPath))
            {
                // NewWorkspacePath always creates the destination folder, and Directory.Move
                // throws if its target exists. So the empty folder is removed again first. The
                // non-recursive delete throws IOException if something already sits in a folder of
                // that name that was not listed as a workspace.
                System.IO.Directory.Delete(dstPath);
            }

            System.IO.Directory.Move(workspaceFolder, dstPath);
        }
    }
}
