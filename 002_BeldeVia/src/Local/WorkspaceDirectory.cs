using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BeldeVia.Logging;

namespace BeldeVia.Local
{
    using NLog;

    /// <summary>
    /// A workspace directory is defines the place where to store VPT files. This class includes also some metadata 
    /// about the known workspaces.
    /// </summary>
    public abstract class WorkspaceDirectory: IWorkspaceManager
    {
        /// <summary>
        /// Creates a workspace directory instance
        /// </summary>
        /// <param name="workspaceFolder">name of the workspace folder below the root default path</param>
        protected WorkspaceDirectory(string workspaceFolder)
        {
            // The Path setter creates the folder, so constructing an instance touches the disk. If
            // workspaceFolder is a rooted path, Combine ignores the root default path.
            Path = System.IO.Path.Combine(RootDefaultPath, workspaceFolder);
            // The cache starts empty, so the first size query for each workspace always
            // calculates.
            this.MetadataForWorkspaces = new Dictionary<string, WorkspaceInfo>();
        }


        protected static string RootDefaultPath
        {
            get
            {
                // Takes the first company attribute and throws if the assembly declares none. It
                // is read again on every access.
                var company = ((AssemblyCompanyAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company;
                var version = new Version();
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                              company,
                                              $"{version.ProductPathForVPDL} {version.BrandMajor}.{version.Minor}");
            }
        }

        /// <summary>
        /// Path where workspaces should be stored. The setter will create the directory it it does not exist yet.
        /// </summary>
        public string Path
        {
            get
            {
                return path.FullName;
            }
            set
            {
                var dir_info = new DirectoryInfo(value);
                if (!dir_info.Exists)
                {
                    Console.WriteLine();
                    _logger.Info("Creating path '" + value + "' for workspace directory");
                    dir_info.Create();
                }
                // Kept as DirectoryInfo, so the getter returns the full path even when a relative
                // value was set.
                path = dir_info;
            }
        }

        protected DirectoryInfo path;
        protected Dictionary<string, WorkspaceInfo> MetadataForWorkspaces { get; }

        /// <summary>
        /// Defines if the total byte size of all workspaces in the workspace directory
        /// should be calculated each time the workspaces are retrieved.
        /// </summary>
        public bool ShouldCalculateWorkspaceSize { get; set; } = true;

        protected virtual long CalculateSizeOfWorkspaceFolder(DirectoryInfo workspaceFolder)
        {
            if (ShouldCalculateWorkspaceSize == false)
            {
                return -1;
            }
            // Sums file lengths in all subfolders, so an empty folder gives 0. Throws if the
            // folder does not exist.
            return workspaceFolder.EnumerateFiles("*", SearchOption.AllDirectories).Select(f => f.Length).Sum();
        }

        /// <summary>
        /// The dictionary of known workspaces, the key is the workspace name and the value is the path to the workspace
        /// </summary>
        public abstract Dictionary<string, string> Workspaces { get; }

        /// <summary>
        /// Calculates a new path for the specified workspace. This should be an empty path in the workspace directory.
        /// </summary>
        /// <param name="workspace">the workspace the path is required for</param>
        /// <returns>the path to use</returns>
        public abstract string NewWorkspacePath(string workspace);

        /// <summary>
        /// Deletes the specified workspace from the disk
        /// </summary>
        /// <param name="workspaceName">name of the workspace to delete</param>
        public abstract void DeleteWorkspace(string workspaceName);

        /// <summary>
        /// Gets the size of the specified workspace. 
        /// If the workspace metadata is not yet available it is create with the last write date of <paramref name="lastModifiedAt"/>
        /// If the workspace is known and it's last write date does not match, the metadata are updated with <paramref name="lastModifiedAt"/>
        /// The workspace totoal size is recalulated if...
        /// a) another write date was given
        /// b) the directory is known for the first time
        /// c) the data are not fully available after constructing this object. 
        /// </summary>
        /// <param name="workspaceName">the requested workspaceName</param>
        /// <param name="lastModifiedAt">the last modification date for this workspace</param>
        /// <returns>the size of the workspace in bytes</returns>
        public long GetWorkspaceSize(string workspaceName, string lastModifiedAt)
        {
            
            if (Workspaces.TryGetValue(workspaceName, out string workspacePath))
            {
                var info = GetInfoAboutWorkspace(workspaceName);
                // Null means the workspace has not been measured since this instance was created.
                if (info == null || info.LastModified != lastModifiedAt)
                {
                    var workspaceFolder = new DirectoryInfo(workspacePath);
                    // The entry is replaced whenever the stamp differs, compared as an exact
                    // string. A -1 from disabled calculation is cached too, so turning
                    // ShouldCalculateWorkspaceSize back on has no effect until the stamp changes.
                    info = MetadataForWorkspaces[workspaceName] = new WorkspaceInfo(lastModifiedAt, CalculateSizeOfWorkspaceFolder(workspaceFolder));
                }
                return info.Size;
            }
            // Unknown workspaces also yield -1, the same value as disabled calculation.
            return -1;
        }

        private WorkspaceInfo GetInfoAboutWorkspace(string workspaceName)
        {
            MetadataForWorkspaces.TryGetValue(workspaceName, out WorkspaceInfo info);
            return info;
        }

        private static ILogger _logger = RalteFenLogManager.GetLogger(typeof(WorkspaceDirectory));
    }
}
