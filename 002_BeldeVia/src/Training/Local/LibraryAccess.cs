/*
 * Adapts the native training library to the ILibraryAccess interface. Most members forward
 * workspace, stream and tool names to one Library.raltefen_training_* call and pass the returned
 * status code to BeldeVia.Local.Library.Check. Text results are read from a native output buffer
 * with ToString, binary results with ToArray wrapped in a MemoryStream rewound to 0, and images
 * from a LibraryImage with GetImage, each inside a using block. Workspace lifecycle work (list,
 * create, import, clone, rename, open, delete) combines native calls with the injected workspace
 * manager, and several methods stage data in GUID-named temp files. The static LibraryPath and
 * UserDefinedNumWorkers are shared by every instance in the process.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;

namespace BeldeVia.Training.Local
{
    /// <summary>
    /// Most interface members are implemented explicitly and forward to a private or protected
    /// method of the same name. Subclasses change what callers see through ILibraryAccess by
    /// overriding the protected virtual ones: save, create, open, delete, rename, clone, import,
    /// the three lock methods and trained-model info. The protected overrides of base-class members
    /// (listings, parameters, Blue models, layout regions, ROI and sample calls) plug the native
    /// calls into BeldeVia.Local.LibraryAccess.
    /// </summary>
    public class LibraryAccess : BeldeVia.Local.LibraryAccess, ILibraryAccess
    {
        /// <summary>
        /// Holds the worker-count argument that Train, LabelChecker and HPOTrain pass to the native
        /// library. Because it is static, a value set by one caller is seen by every instance. When
        /// it is null or empty, the first of those calls stores "--num-workers=-1" in it, and that
        /// value stays for later calls.
        /// </summary>
        public static string UserDefinedNumWorkers { get; set; }

        /// <summary>
        /// The path where the training library is installed
        /// </summary>
        public static string LibraryPath { get; set; }

        /// <summary>
        /// Without a manager argument, a new WorkspaceDirectory is used. The static LibraryPath is
        /// copied into BeldeVia.Local.Library only when it is non-null, so it must be assigned
        /// before an instance is constructed to take effect. A null LibraryPath leaves the Local
        /// setting as it was.
        /// </summary>
        public LibraryAccess(ITrainingWorkspaceManager workspaceManager = null)
        {
            WorkspaceManager = workspaceManager ?? new WorkspaceDirectory();

            if (LibraryPath != null)
            {
                BeldeVia.Local.Library.LibraryPath = LibraryPath;
            }
        }

        /// <inheritdoc/>
        public ITrainingWorkspaceManager TrainingWorkspaceManager => WorkspaceManager as ITrainingWorkspaceManager;

        /// <summary>
        /// Caching is reported as enabled. The member is an explicit implementation of the base
        /// BeldeVia.ILibraryAccess, so it is reachable only through that interface.
        /// </summary>
        bool BeldeVia.ILibraryAccess.UseCaching => true;

        /// <summary>
        /// Merges two sources into one XML string. The first is the native workspace list, filtered
        /// by prefix. The second is the manager's Workspaces map, whose matching entries are added
        /// or updated with the prefix stripped. A size attribute is attached when the manager
        /// reports a positive size. The native document is parsed while the output buffer is still
        /// open, and the rest of the work happens on the parsed copy.
        /// </summary>
        protected override string ListWorkspaces(string prefix, ILibraryAccessContext context = null)
        {
            var doc = new XmlDocument();
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_list_workspaces(outputBuffer.Ptr));
                doc.LoadXml(outputBuffer.ToString());
            }

            // Remove all workspaces in doc that does not fit the prefix.
            foreach (XmlNode item in doc.SelectNodes("/workspaces/workspace[not(starts-with(@id, '" + prefix + "'))]"))
            {
                // With prefix "" every id passes the starts-with test, so nothing is removed and
                // the whole native list is kept.
                doc.DocumentElement.RemoveChild(item);
            }

            // Make sure all existing workspaces (matching the prefix) are in the list.
            foreach (var item in WorkspaceManager.Workspaces)
            {
                // Manager entries that don't start with the prefix are skipped entirely, so they
                // get no element and no size.
                if (item.Key.StartsWith(prefix))
                {
                    // Remove the prefix from the name.
                    var workspace = item.Key;
                    // The guard is needed because String.Replace throws ArgumentException for an
                    // empty search string. With prefix "" the full key is kept as the id.
                    if (prefix != "")
                    {
                        // Example: prefix "team_" and key "team_alpha" give the reported id
                        // "alpha".
                        workspace = item.Key.Replace(prefix, "");
                    }

                    // if no workspace element in doc with the workspace name, add it
                    var element = doc.SelectNodes("/workspaces/workspace").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == item.Key);
                    // The lookup compares native ids with the manager's full key, not with the
                    // stripped name. A key with no native entry is reported closed and unlocked. A
                    // key with a native entry is reported open, matching IsWorkspaceOpen, which
                    // also treats presence in the native list as open.
                    if (element == null)
                    {
                        element = doc.CreateElement("workspace");
                        element.SetAttribute("id", workspace);
                        element.SetAttribute("is_open", "false");
                        element.SetAttribute("is_locked", "false");
                        doc.DocumentElement.AppendChild(element);
                    }
                    else
                    {
                        // The native id is overwritten with the stripped name. is_locked comes
                        // from IsLocked, which returns false unless a subclass overrides it. The
                        // bool is lowercased to "true" or "false" so it matches the literals
                        // written for new elements.
                        element.Attributes["id"].Value = workspace;
                        element.SetAttribute("is_open", "true");
                        element.SetAttribute("is_locked", IsLocked((WorkspaceName)workspace, context).ToString().ToLower());
                    }

                    // GetAttribute returns an empty string when last_modified is absent, which is
                    // the case for elements created just above. Only a size greater than zero is
                    // written, so a size of 0 leaves the attribute off.
                    var sizeOut = WorkspaceManager.GetWorkspaceSize(item.Key, element.GetAttribute("last_modified"));
                    if (sizeOut > 0)
                    {
                        element.SetAttribute("size", sizeOut.ToString());
                    }
                }
            }

            // Native entries the manager doesn't know are not removed, so they stay in the
            // returned XML alongside the merged ones.
            return doc.OuterXml;
        }

        /// <summary>
        /// Protected virtual, so the save step inside RenameWorkspace also goes through subclass
        /// overrides. autoSave is sent to the native call as 1 or 0.
        /// </summary>
        protected virtual void SaveWorkspace(WorkspaceName workspace, bool autoSave)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_save_workspace(workspace.Name, autoSave ? (uint)1 : 0));
        }

        void ILibraryAccess.SaveWorkspace(WorkspaceName workspace, bool autoSave, ILibraryAccessContext context)
        {
            SaveWorkspace(workspace, autoSave);
        }

        /// <summary>
        /// Builds a unique path in the system temp directory from a new GUID, creating the
        /// directory first if it is missing. No file is created here. Callers either write the file
        /// themselves or let the native library write it, and each caller is responsible for
        /// deleting it. Some callers append ".vwsa" to the name.
        /// </summary>
        string GetTmpFilename()
        {
            var tmpdir = Path.GetTempPath();
            var tmpDirInfo = new DirectoryInfo(tmpdir);
            if (!tmpDirInfo.Exists)
                tmpDirInfo.Create();
            
            return Path.Combine(tmpdir, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// The version calls send only the workspace name, plus a version number for delete-later
        /// and switch. The manager's bookkeeping is not touched by any of them.
        /// </summary>
        void ILibraryAccess.SaveNewVersion(WorkspaceName workspace, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_save_new_version(workspace.Name));
        }

        void ILibraryAccess.DeleteCurrentVersion(WorkspaceName workspace, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_delete_current_version(workspace.Name));
        }

        void ILibraryAccess.DeleteLaterVersion(WorkspaceName workspace, int version, ILibraryAccessContext context)
        {
            // The version is passed as a plain int with no range check on this side.
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_delete_later_version(workspace.Name, version));
        }

        void ILibraryAccess.SwitchVersion(WorkspaceName workspace, int version, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_switch_version(workspace.Name, version));
        }

        /// <summary>
        /// Used both by the interface member and by RenameWorkspace, which saves first and then
        /// closes with discardAutoSave set to false. The flag is sent as 1 or 0.
        /// </summary>
        void CloseWorkspace(WorkspaceName workspace, bool discardAutoSave)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_close_workspace(workspace.Name, discardAutoSave ? (uint)1 : (uint)0));
        }

        void ILibraryAccess.CloseWorkspace(WorkspaceName workspace, bool discardAutoSave, ILibraryAccessContext context)
        {
            CloseWorkspace(workspace, discardAutoSave);
        }

        /// <summary>
        /// The native import needs the whole payload in one buffer. A MemoryStream is used directly
        /// through ToArray, which takes its full contents regardless of Position. Any other stream
        /// is first copied into a new MemoryStream, and the import is repeated through the
        /// interface, which lands back here in the MemoryStream branch. AddTool reaches this method
        /// with a FileStream for the template file.
        /// </summary>
        void ImportToolFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            if (stream is MemoryStream)
            {
                using (var inputBuffer = new BeldeVia.Local.Buffer(false))
                {
                    inputBuffer.SetData((stream as MemoryStream).ToArray());
                    BeldeVia.Local.Library.Check(Library.raltefen_training_tool_import_from_memory(
                        workspace.Name,
                        streamName.Name,
                        tool.Name,
                        inputBuffer.Ptr));
                }
            }
            else
            {
                // The temporary MemoryStream is disposed only after the nested import call has
                // returned, so the copied data stays available for the whole native call.
                using (var ms = new MemoryStream())
                {
                    stream.EfficientCopyTo(ms);
                    ((ILibraryAccess)this).ImportToolFromMemory(workspace, streamName, tool, ms);
                }
            }
        }

        void ILibraryAccess.ImportToolFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            ImportToolFromMemory(workspace, streamName, tool, stream, context);
        }

        /// <summary>
        /// The target file is placed under ServiceRuntimeWorkspacePath from the base class.
        /// Path.Combine returns the second argument unchanged when it is rooted, so an absolute
        /// exportWorkspaceName replaces that directory. exportOption is passed verbatim to the "2"
        /// native entry point.
        /// </summary>
        void ILibraryAccess.ExportRuntimeWorkspaceToFile(WorkspaceName workspace, string exportWorkspaceName, string exportOption, ILibraryAccessContext context)
        {
            var path = System.IO.Path.Combine(ServiceRuntimeWorkspacePath, exportWorkspaceName);
            BeldeVia.Local.Library.Check(Library.raltefen_training_export_runtime_workspace_to_file2(workspace.Name, path, exportOption));
        }

        /// <summary>
        /// The bytes are taken from the output buffer with ToArray and wrapped in a MemoryStream
        /// positioned at 0. This happens before the using block disposes the buffer, so callers can
        /// read the stream from its start straight away.
        /// </summary>
        Stream ILibraryAccess.ExportRuntimeWorkspaceToMemory(WorkspaceName workspace, string exportOption, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_export_runtime_workspace_to_memory2(
                    workspace.Name,
                    outputBuffer.Ptr,
                    exportOption));
                return new MemoryStream(outputBuffer.ToArray()) { Position = 0 };
            }
        }

        /// <summary>
        /// Same export pattern as ExportRuntimeWorkspaceToMemory, keyed by workspace, stream and
        /// tool.
        /// </summary>
        Stream ILibraryAccess.ExportToolToMemory(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_export_to_memory(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    outputBuffer.Ptr));
                return new MemoryStream(outputBuffer.ToArray()) { Position = 0 };
            }
        }
        /// <summary>
        /// Unlike the other exports, this one goes through a temp file. The native library writes a
        /// ".vwsa" file, with withImages converted to 1 or 0 by Convert.ToInt32, and the file is
        /// then opened for reading. FileOptions.DeleteOnClose removes the file when the returned
        /// stream is disposed, so the caller owns that disposal. FileShare.None keeps other handles
        /// out while the stream is open.
        /// </summary>
        Stream ILibraryAccess.ExportWorkspaceToMemory(WorkspaceName workspace, bool withImages, ILibraryAccessContext context)
        {
            var tmpName = GetTmpFilename() + ".vwsa";
            BeldeVia.Local.Library.Check(Library.raltefen_training_export_workspace_to_file(workspace.Name, tmpName, Convert.ToInt32(withImages)));

            // The flag is fixed at true, so the returned stream is always opened with
            // DeleteOnClose.
            bool deleteOnClose = true;
            return new FileStream(tmpName, FileMode.Open, FileAccess.Read, FileShare.None, 4096, deleteOnClose?FileOptions.DeleteOnClose:FileOptions.None);
        }

        /// <summary>
        /// Follows the same MemoryStream-or-copy pattern as ImportToolFromMemory, using the TalmeVo
        /// model import entry point. A non-memory stream is copied and the import is re-entered
        /// through the interface.
        /// </summary>
        void ImportTalmeVoModelFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            if (stream is MemoryStream)
            {
                using (var inputBuffer = new BeldeVia.Local.Buffer(false))
                {
                    inputBuffer.SetData((stream as MemoryStream).ToArray());
                    BeldeVia.Local.Library.Check(Library.raltefen_training_import_talmevo_model_from_memory(workspace.Name, streamName.Name, tool.Name, inputBuffer.Ptr));
                }
            }
            else
            {
                using (var ms = new MemoryStream())
                {
                    stream.EfficientCopyTo(ms);
                    ((ILibraryAccess)this).ImportTalmeVoModelFromMemory(workspace, streamName, tool, ms);
                }
            }
        }

        void ILibraryAccess.ImportTalmeVoModelFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            ImportTalmeVoModelFromMemory(workspace, streamName, tool, stream, context);
        }

        /// <summary>
        /// Same MemoryStream-or-copy pattern again, this time for training artifacts.
        /// ExportTrainingArtifactToMemory below returns such data as a MemoryStream rewound to 0.
        /// </summary>
        void ImportTrainingArtifactFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            if (stream is MemoryStream)
            {
                using (var inputBuffer = new BeldeVia.Local.Buffer(false))
                {
                    inputBuffer.SetData((stream as MemoryStream).ToArray());
                    BeldeVia.Local.Library.Check(Library.raltefen_training_import_artifact_from_memory(workspace.Name, streamName.Name, tool.Name, inputBuffer.Ptr));
                }
            }
            else
            {
                using (var ms = new MemoryStream())
                {
                    stream.EfficientCopyTo(ms);
                    ((ILibraryAccess)this).ImportTrainingArtifactFromMemory(workspace, streamName, tool, ms);
                }
            }
        }

        void ILibraryAccess.ImportTrainingArtifactFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            ImportTrainingArtifactFromMemory(workspace, streamName, tool, stream, context);
        }

        Stream ILibraryAccess.ExportTrainingArtifactToMemory(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_export_artifact_to_memory(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    outputBuffer.Ptr));
                return new MemoryStream(outputBuffer.ToArray()) { Position = 0 };
            }
        }

        /// <summary>
        /// The new stream is named by a plain string, while existing streams elsewhere arrive as
        /// StreamName. The context parameter is not used by the native call.
        /// </summary>
        protected void AddStream(WorkspaceName workspace, string streamName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_add_stream(
                workspace.Name,
                streamName));
        }

        void ILibraryAccess.AddStream(WorkspaceName workspace, string streamName, ILibraryAccessContext context)
        {
            AddStream(workspace, streamName, context);
        }

        /// <summary>
        /// Rename, clone, move and remove identify the stream by its StreamName. The resulting
        /// name, or the target workspace, is given separately, and only Name strings cross into the
        /// native library.
        /// </summary>
        void ILibraryAccess.RenameStream(WorkspaceName workspace, StreamName stream, string newName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_rename_stream(
                workspace.Name,
                stream.Name,
                newName));
        }

        void ILibraryAccess.CloneStream(WorkspaceName workspace, StreamName stream, string newStreamName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_clone_stream(
                workspace.Name,
                stream.Name,
                newStreamName));
        }

        void ILibraryAccess.MoveStream(WorkspaceName workspace, StreamName stream, WorkspaceName targetWorkspace, ILibraryAccessContext context)
        {
            // Both the source and the target workspace are passed by their Name strings, and the
            // target is not checked against the manager here.
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_move_stream(
                workspace.Name,
                stream.Name,
                targetWorkspace.Name));
        }

        void ILibraryAccess.RemoveStream(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_remove_stream(
                workspace.Name,
                stream.Name));
        }

        /// <summary>
        /// Returns whatever text the native library writes into the output buffer. Nothing is
        /// parsed or filtered on this side, unlike ListWorkspaces.
        /// </summary>
        protected override string ListStreams(WorkspaceName workspace, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_workspace_list_streams(
                    workspace.Name,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        protected override string ListTools(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_stream_list_tools(
                    workspace.Name,
                    stream.Name,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// Creates the tool natively first, with the type lowercased. For a BlueRead tool it then
        /// loads the pretrained template into the new tool through ImportToolFromMemory. The parent
        /// is passed as a plain string, in the same form MoveTool uses for the new parent.
        /// </summary>
        protected void AddTool(WorkspaceName workspace, StreamName stream, string tool, string parent, string type, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_add_tool(
                workspace.Name,
                stream.Name,
                tool,
                parent,
                type.ToLower()));

            // The comparison uses the type as the caller passed it, before lowercasing. It
            // therefore matches only when the caller uses the exact casing returned by
            // ToLibraryName().
            if (type == ToolType.BlueRead.ToLibraryName())
            {
                // The template location is fixed: BlueReadTrained.vbta under
                // Helper.GetToolTemplatesPath().
                var path = System.IO.Path.Combine(Helper.GetToolTemplatesPath(), "BlueReadTrained.vbta");

                // The native tool already exists at this point. A missing template therefore
                // throws FileNotFoundException after the tool has been added, and the tool is left
                // without the pretrained data.
                if (!File.Exists(path))
                {
                    throw new System.IO.FileNotFoundException(BeldeVia.Local.Properties.Resources.FailedToFindPretrainedReadTool);
                }

                // A FileStream is not a MemoryStream, so ImportToolFromMemory copies it into
                // memory before the native import. The file is closed when this using block ends.
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    ImportToolFromMemory(workspace, stream, (ToolName)tool, fs, context);
                }
            }
        }

        void ILibraryAccess.AddTool(WorkspaceName workspace, StreamName stream, string tool, string parent, string type, ILibraryAccessContext context)
        {
            AddTool(workspace, stream, tool, parent, type, context);
        }

        void ILibraryAccess.CloneTool(WorkspaceName workspace, StreamName stream, ToolName tool, string cloneName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_clone_tool(workspace.Name, stream.Name, tool.Name, cloneName));
        }

        void ILibraryAccess.RemoveTool(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_remove_tool(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        void ILibraryAccess.MoveTool(WorkspaceName workspace, StreamName stream, ToolName tool, string newParent, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_move_tool(
                workspace.Name,
                stream.Name,
                tool.Name,
                newParent));
        }

        void ILibraryAccess.RenameTool(WorkspaceName workspace, StreamName stream, ToolName tool, string newName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_rename_tool(
                workspace.Name,
                stream.Name,
                tool.Name,
                newName));
        }

        /// <summary>
        /// parameter_path and depth are passed to the native listing unchanged, and the result text
        /// is returned without parsing.
        /// </summary>
        protected override string ListParameters(string parameter_path, int depth, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_list_parameters(parameter_path, depth, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        protected override void SetParameter(string parameter_path, string value, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_set_parameter(parameter_path, value));
        }

        protected override string GetParameter(string parameter_path, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_get_parameter(parameter_path, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// Unlike most members, the tool parameter accessors receive workspace, stream and tool as
        /// raw strings from the base class rather than as typed names.
        /// </summary>
        protected override string GetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_get_parameter(
                    workspace_name,
                    stream_name,
                    tool_name,
                    parameter_path,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        protected override void SetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, string value, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_set_parameter(
                workspace_name,
                stream_name,
                tool_name,
                parameter_path,
                value));
        }

        /// <summary>
        /// Returns the command output as text. ToolExecCommandGetByte makes the same native call
        /// and differs only in reading the buffer with ToArray.
        /// </summary>
        string ILibraryAccess.ToolExecCommand(WorkspaceName workspace, StreamName stream, ToolName tool, string cmd, string arguments, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_exec_command(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    cmd,
                    arguments,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// Use this variant when the command output is binary and a ToString conversion would not
        /// preserve it.
        /// </summary>
        byte[] ILibraryAccess.ToolExecCommandGetByte(WorkspaceName workspace, StreamName stream, ToolName tool, string cmd, string arguments, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_exec_command(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    cmd,
                    arguments,
                    outputBuffer.Ptr));
                return outputBuffer.ToArray();
            }
        }

        /// <summary>
        /// Processes the tool with its current set of samples. This will analyze all the (labeled) views, i.e. compute features required by the tool. This function triggers GPU operation and is thus not the same as <see cref="UpdateDatabase(WorkspaceName, StreamName, ToolName, string, ILibraryAccessContext)"/>.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="tool">The tool name.</param>
        /// <param name="filter">The filter selecting the views.</param>
        /// <param name="gpuList">The GPU devices to use.</param>
        /// <param name="context">The context.</param>
        void ILibraryAccess.ProcessDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string gpuList, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_process_database(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                gpuList));
        }

        /// <summary>
        /// Takes no GPU list, unlike ProcessDatabase. Only the filter selects which views are
        /// affected.
        /// </summary>
        void ILibraryAccess.UpdateDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_update_database(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter));
        }

        void ILibraryAccess.UpdateDatabaseLabels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_update_database_labels(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        void ILibraryAccess.RenameClass(WorkspaceName workspace, StreamName stream, ToolName tool, string className, string newClassName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_rename_class(
                workspace.Name,
                stream.Name,
                tool.Name,
                className,
                newClassName));
        }

        /// <summary>
        /// The color is passed as a string in whatever form the native library accepts, and nothing
        /// is parsed here.
        /// </summary>
        void ILibraryAccess.SetClassColor(WorkspaceName workspace, StreamName stream, ToolName tool, string className, string color, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_set_class_color(
                workspace.Name,
                stream.Name,
                tool.Name,
                className,
                color));
        }

        void ILibraryAccess.RedLabelViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string className, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_label_views(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                className));
        }

        void ILibraryAccess.RedMeasureBaseline(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_measure_baseline(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        /// <summary>
        /// The load calls take only a GPU list and return the native response text. The matching
        /// unload calls identify workspace, stream, tool and a single gpu_index.
        /// </summary>
        string ILibraryAccess.RedALLoadEncoder(string gpu_list)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_load_encoder(gpu_list, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        void ILibraryAccess.RedALUnloadEncoder(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_unload_encoder(
                workspace.Name,
                stream.Name,
                tool.Name,
                gpu_index
                ));
        }

        /// <summary>
        /// force is sent as the int 1 or 0, whereas most other flags in this class are sent as
        /// uint.
        /// </summary>
        void ILibraryAccess.RedALEncoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, string format, int gpu_index, bool force)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_encoding(
                workspace.Name,
                stream.Name,
                tool.Name,
                view_key,
                format,
                gpu_index,
                force ? 1 : 0
                ));
        }

        void ILibraryAccess.RedALUnloadEncoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_unload_encoding(
                workspace.Name,
                stream.Name,
                tool.Name,
                view_key
                ));
        }

        string ILibraryAccess.RedALLoadDecoder(string gpu_list)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_load_decoder(gpu_list, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        void ILibraryAccess.RedALUnloadDecoder(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_unload_decoder(
                workspace.Name,
                stream.Name,
                tool.Name,
                gpu_index
                ));
        }

        /// <summary>
        /// Public rather than an explicit interface member, so it can be called on the class
        /// directly. labeled_points is copied into an array in list order and sent with a point
        /// count of Length / 3, so the values are read as triples. For example, 9 values give a
        /// count of 3, and 10 values also give 3 because the division truncates.
        /// </summary>
        public void RedALUpdatePrior(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<uint> labeled_points, IImage label_image)
        {
            var index = 0;
            var access_labeled_points = new uint[labeled_points.Count];
            foreach (var val in labeled_points)
                access_labeled_points[index++] = val;

            // A null label_image is sent as IntPtr.Zero. Otherwise it is wrapped in a LibraryImage
            // that is disposed only after the native call has returned.
            using (var previousLabelImage = label_image == null ? null : new BeldeVia.Local.LibraryImage(label_image))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_update_prior(
                    workspace.Name, stream.Name, tool.Name, view_key, gpu_index,
                    access_labeled_points, (uint)access_labeled_points.Length / 3,
                    previousLabelImage == null ? IntPtr.Zero : previousLabelImage.Ptr));
            }
        }

        /// <summary>
        /// clear_pos and clear_neg are independent flags sent as 1 or 0. Passing both as false
        /// still makes the native call.
        /// </summary>
        public void RedALClearPrior(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index, bool clear_pos, bool clear_neg)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_clear_prior(
                workspace.Name, stream.Name, tool.Name, gpu_index,
                clear_pos ? (uint)1 : (uint)0,
                clear_neg ? (uint)1 : (uint)0));
        }

        /// <summary>
        /// Uses the shared decoding entry point with the point arguments filled in and the box
        /// arguments set to null and 0. BoxDecoding does the reverse. The points are flattened and
        /// counted as triples, exactly as in RedALUpdatePrior.
        /// </summary>
        List<IImage> ILibraryAccess.PointDecoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<uint> labeled_points, IImage previous_logit_image)
        {
            var index = 0;
            var access_labeled_points = new uint[labeled_points.Count];
            foreach (var val in labeled_points)
                access_labeled_points[index++] = val;

            // Two Mono8 LibraryImage outputs receive the prediction and the uncertainty. Both are
            // read with GetImage before the using blocks dispose them. The returned list always
            // has two entries, prediction first.
            using (var previousLogitImage = previous_logit_image == null ? null : new BeldeVia.Local.LibraryImage(previous_logit_image))
            using (var predImage = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            using (var uncertaintyImage = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_decoding(
                    workspace.Name, stream.Name, tool.Name, view_key,
                    gpu_index,
                    access_labeled_points, (uint)access_labeled_points.Length / 3,
                    null, 0,
                    previousLogitImage == null ? IntPtr.Zero : previousLogitImage.Ptr,
                    predImage.Ptr,
                    uncertaintyImage.Ptr
                    ));

                return new List<IImage>()
                {
                    predImage.GetImage(),
                    uncertaintyImage.GetImage()
                };
            }

        }

        /// <summary>
        /// Each Rect becomes four uint entries in Left, Top, Right, Bottom order. For example, two
        /// rects give an eight-value array and a count of 2; the count is the number of rects, not
        /// the array length.
        /// </summary>
        List<IImage> ILibraryAccess.BoxDecoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<Rect> bound_box, IImage previous_logit_image)
        {
            var index = 0;
            var access_bound_box = new uint[bound_box.Count * 4];
            foreach (var val in bound_box)
            {
                access_bound_box[index++] = (uint)val.Left;
                access_bound_box[index++] = (uint)val.Top;
                access_bound_box[index++] = (uint)val.Right;
                access_bound_box[index++] = (uint)val.Bottom;
            }

            using (var previousLogitImage = previous_logit_image == null ? null : new BeldeVia.Local.LibraryImage(previous_logit_image))
            using (var predImage = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            using (var uncertaintyImage = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_decoding(
                    workspace.Name, stream.Name, tool.Name, view_key,
                    gpu_index,
                    null, 0,
                    access_bound_box, (uint)bound_box.Count,
                    previousLogitImage == null ? IntPtr.Zero : previousLogitImage.Ptr,
                    predImage.Ptr,
                    uncertaintyImage.Ptr
                    ));

                return new List<IImage>()
                {
                    predImage.GetImage(),
                    uncertaintyImage.GetImage()
                };
            }
        }

        /// <summary>
        /// Returns the suggested prediction and uncertainty images, in that order, paired with a
        /// list of points read from the output buffer.
        /// </summary>
        Tuple<List<IImage>, List<uint>> ILibraryAccess.SuggestedLabel(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            using (var suggestedPredImage = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            using (var suggestedUncertaintyImage = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_assisted_labeler_suggest_initial_label(
                    workspace.Name, stream.Name, tool.Name, view_key,
                    gpu_index,
                    outputBuffer.Ptr, suggestedPredImage.Ptr, suggestedUncertaintyImage.Ptr
                    ));

                // GetSize is used as the number of ints to copy. Marshal.Copy reads that many
                // 32-bit values from GetDataPtr, and each one is converted to uint. For example, a
                // size of 6 yields a six-entry point list.
                var int_len = outputBuffer.GetSize();
                var int_val = new int[int_len];
                Marshal.Copy(outputBuffer.GetDataPtr(), int_val, 0, (int)int_len);

                var res_points = new List<uint>();
                for (int i = 0; i < int_len; ++i)
                {
                    res_points.Add((uint)int_val[i]);
                }

                return Tuple.Create(new List<IImage>()
                {
                    suggestedPredImage.GetImage(),
                    suggestedUncertaintyImage.GetImage()
                }, res_points);
            }

        }

        /// <summary>
        /// The native sort flag is inverted: ascend true sends 0 and ascend false sends 1. filters
        /// and sort are passed through unchanged.
        /// </summary>
        string ILibraryAccess.ListDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filters, string sort, bool ascend, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_list_database(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    filters,
                    sort,
                    ascend ? 0 : 1,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// A null options string is replaced with "" before the call, so the native library always
        /// receives a string.
        /// </summary>
        string ILibraryAccess.GetDatabaseSummary(WorkspaceName workspace, StreamName stream, ToolName tool, string options, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_get_database_summary(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    options == null ? "" : options,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        void ILibraryAccess.UpdateParameters(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_update_parameters(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        /// <summary>
        /// Trains the tool.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="tool">The tool.</param>
        /// <param name="gpuDevices">The gpu_devices parameter. A comma separated list of unsigned ints or 'all' for all devices. Must not be an empty string. A value of None may not work. If using LearningProcess.exe directly instead of the daemon, '-1' could work.</param>
        /// <param name="context">The context.</param>
        protected void Train(WorkspaceName workspace, StreamName stream, ToolName tool, string gpuDevices, string trainingArtifactKey = "", ILibraryAccessContext context = null)
        {
            // When unset, the default "--num-workers=-1" is stored in the shared static property. It
            // then also applies to LabelChecker and HPOTrain.
            if (string.IsNullOrEmpty(UserDefinedNumWorkers))
            {
                UserDefinedNumWorkers = "--num-workers=-1";
            }

            // The worker argument, the GPU device string and the artifact key go to the train2
            // entry point. An omitted trainingArtifactKey is sent as "".
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_train2(
                workspace.Name,
                stream.Name,
                tool.Name,
                UserDefinedNumWorkers,
                gpuDevices,
                trainingArtifactKey));
        }

        void ILibraryAccess.Train(WorkspaceName workspace, StreamName stream, ToolName tool, string gpuDevices, string trainingArtifactKey, ILibraryAccessContext context)
        {
            Train(workspace, stream, tool, gpuDevices, trainingArtifactKey, context);
        }

        void ILibraryAccess.Interrupt(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_interrupt(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        void ILibraryAccess.Wait(WorkspaceName workspace, StreamName stream, ToolName tool, uint timeout, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_wait(
                workspace.Name,
                stream.Name,
                tool.Name,
                timeout));
        }

        /// <summary>
        /// The ToolTask value is cast to uint, so the native side receives the enum's numeric
        /// value. timeout is passed through unchanged.
        /// </summary>
        void ILibraryAccess.WaitOnTask(WorkspaceName workspace, StreamName stream, ToolName tool, ToolTask task, uint timeout, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_wait_on_task(
                workspace.Name,
                stream.Name,
                tool.Name,
                (uint)task,
                timeout));
        }

        string ILibraryAccess.GetStatus(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_get_status(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        void ILibraryAccess.Reset(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_reset(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        /// <summary>
        /// what is an int selector passed straight through, and its meaning is defined by the
        /// native library.
        /// </summary>
        void ILibraryAccess.ClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int what, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_clear_views(workspace.Name, stream.Name, tool.Name, filter, what));
        }

        void ILibraryAccess.ClearValidationSet(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_clear_validation_set(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        /// <summary>
        /// count is a double passed unchanged, and no range check is made on this side.
        /// SelectValidationSet below has the same shape.
        /// </summary>
        void ILibraryAccess.SelectTrainingSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, double count, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_database_select_training_set(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                count));
        }

        void ILibraryAccess.SelectValidationSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, double count, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_database_select_validation_set(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                count));
        }

        void ILibraryAccess.AcceptViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_accept_views(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter));
        }

        /// <summary>
        /// train and validation are sent as plain ints rather than being converted from a bool, so
        /// any value reaches the native call.
        /// </summary>
        void ILibraryAccess.SetViewTrain(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int train, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_set_view_train(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                train));
        }

        void ILibraryAccess.SetViewValidation(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int validation, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_set_view_validation(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                validation));
        }

        void ILibraryAccess.SetViewGroup(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string group, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_set_view_group(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                group));
        }

        /// <summary>
        /// The feature rectangle is sent as five doubles in the order pos_x, pos_y, angle, width,
        /// height, after the view key, index and id.
        /// </summary>
        void ILibraryAccess.BlueSetFeature(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int index, string id, double pos_x, double pos_y, double angle, double width, double height, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_blue_set_feature_rect(
                workspace.Name,
                stream.Name,
                tool.Name,
                view_key,
                index,
                id,
                pos_x, pos_y,
                angle,
                width, height));
        }

        /// <summary>
        /// labeled becomes 1 or 0. index is cast to uint, so under default unchecked conversion a
        /// negative int arrives as a large unsigned value.
        /// </summary>
        void ILibraryAccess.BlueRemoveFeature(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, bool labeled, int index, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_blue_remove_feature(
                workspace.Name,
                stream.Name,
                tool.Name,
                view_key,
                labeled ? (uint)1 : (uint)0,
                (uint)index));
        }

        /// <summary>
        /// model_type is passed as a raw uint code. The model is identified by model_name in the
        /// rename, remove and node calls that follow.
        /// </summary>
        protected override void BlueCreateModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, uint model_type, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_blue_create_model(
                workspace.Name,
                stream.Name,
                tool.Name,
                model_name,
                model_type));
        }

        protected override void BlueRenameModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string new_name, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_blue_rename_model(
                workspace.Name,
                stream.Name,
                tool.Name,
                model_name,
                new_name));
        }

        protected override void BlueRemoveModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_blue_remove_model(
                workspace.Name,
                stream.Name,
                tool.Name,
                model_name));
        }

        protected override void ModelAddNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_model_add_node(
                workspace.Name,
                stream.Name,
                tool.Name,
                model_name));
        }

        /// <summary>
        /// The node index is cast from int to uint before the call, as with the other index-taking
        /// removals in this class.
        /// </summary>
        protected override void ModelRemoveNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int index, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_model_remove_node(
                workspace.Name,
                stream.Name,
                tool.Name,
                model_name,
                (uint)index));
        }

        /// <summary>
        /// extractFromFilename becomes 1 or 0 through Convert.ToUInt32. value is passed as given.
        /// </summary>
        void ILibraryAccess.GreenTagViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string value, bool extractFromFilename, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_green_tag_views
                (
                workspace.Name,
                stream.Name,
                tool.Name,
                filter,
                value,
                Convert.ToUInt32(extractFromFilename)
                ));
        }

        /// <summary>
        /// Add samples to the named set.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="tool">The tool.</param>
        /// <param name="filter">The filter expression selecting the samples to add to the set.</param>
        /// <param name="set">The name of the set to add samples to.</param>
        void ILibraryAccess.AddSamplesToSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_add_samples_to_set(workspace.Name, stream.Name, tool.Name, filter, set));
        }

        void ILibraryAccess.RemoveSamplesFromSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_remove_samples_from_set(workspace.Name, stream.Name, tool.Name, filter, set));
        }

        /// <summary>
        /// Set color changes take no tool, unlike adding or removing samples, so only workspace,
        /// stream, set name and color are sent.
        /// </summary>
        void ILibraryAccess.ChangeSetColor(WorkspaceName workspace, StreamName stream, string setName, string color, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_change_set_color(workspace.Name, stream.Name, setName, color));
        }

        void ILibraryAccess.SetBookmark(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, bool bookmark, ILibraryAccessContext context)
        {
            // bookmark is sent as 1 or 0. The views it applies to are chosen by filter, as with
            // SetMemo below.
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_set_bookmark(workspace.Name, stream.Name, tool.Name, filter, bookmark ? (uint)1 : (uint)0));
        }

        void ILibraryAccess.SetMemo(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string memo, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_set_memo(workspace.Name, stream.Name, tool.Name, filter, memo));
        }

        void ILibraryAccess.RemoveImages(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_remove_images(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter));
        }

        /// <summary>
        /// mode is a uint code passed through unchanged together with the prefix used for the new
        /// image names.
        /// </summary>
        void ILibraryAccess.RenameImages(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string prefix, uint mode, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_rename_images(
                workspace.Name, 
                stream.Name, 
                tool.Name, 
                filter, 
                prefix, 
                mode));
        }

        /// <summary>
        /// Gets the marking.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="tool">The tool.</param>
        /// <param name="view_key">Sample-LayerName-Channel specifing the view (e.g. Image-Layer1-Blue)</param>
        /// <param name="options">JSON string with potential options</param>
        /// <param name="context">The context.</param>
        string ILibraryAccess.GetMarking(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, string options, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_get_marking(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    view_key,
                    options,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// The preview needs a view key and returns native text. RoiApplyPreview and
        /// RoiDiscardPreview below take only workspace, stream and tool.
        /// </summary>
        string ILibraryAccess.RoiPreview(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_roi_preview(workspace.Name, stream.Name, tool.Name, viewKey, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        void ILibraryAccess.RoiApplyPreview(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_roi_apply_preview(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        void ILibraryAccess.RoiDiscardPreview(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_roi_discard_preview(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        protected override string BlueListModels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_blue_list_models(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// Same export pattern as the other memory exports: the buffer is read with ToArray and
        /// wrapped in a MemoryStream at position 0 before disposal.
        /// </summary>
        protected override Stream BlueExportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_blue_export_model(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    model_name,
                    outputBuffer.Ptr));
                return new MemoryStream(outputBuffer.ToArray()) { Position = 0 };
            }
        }

        /// <summary>
        /// Same MemoryStream-or-copy pattern as the tool import. Here the copy uses Stream.CopyTo,
        /// and the retry goes through the BeldeVia.ILibraryAccess interface, which lands back here
        /// with a MemoryStream.
        /// </summary>
        protected override void BlueImportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, Stream data, ILibraryAccessContext context)
        {
            if (data is MemoryStream)
            {
                using (var inputBuffer = new BeldeVia.Local.Buffer(false))
                {
                    inputBuffer.SetData((data as MemoryStream).ToArray());
                    BeldeVia.Local.Library.Check(Library.raltefen_training_blue_import_model(
                        workspace.Name,
                        stream.Name,
                        tool.Name,
                        model_name,
                        inputBuffer.Ptr));
                }
            }
            else
            {
                using (var ms = new MemoryStream())
                {
                    data.CopyTo(ms);
                    ((BeldeVia.ILibraryAccess)this).BlueImportModel(workspace, stream, tool, model_name, ms);
                }
            }
        }

        protected override string ModelListNodes(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_model_list_nodes(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    model_name,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }


        protected override string LayoutModelListRegions(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_layout_model_list_regions(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    model_name,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        protected override void LayoutModelAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string region_name, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_layout_model_add_region(
                workspace.Name,
                stream.Name,
                tool.Name,
                model_name,
                region_name));
        }

        /// <summary>
        /// The region index is cast from int to uint. Regions are added by name and removed by
        /// position.
        /// </summary>
        protected override void LayoutModelRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int region_index, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_layout_model_remove_region(
                workspace.Name,
                stream.Name,
                tool.Name,
                model_name,
                (uint)region_index));
        }

        string ILibraryAccess.ImportWorkspaceFromMemory(WorkspaceName name, Stream stream, ILibraryAccessContext context)
        {
            return ImportWorkspaceFromMemory(name, stream, context);
        }

        /// <summary>
        /// Protected virtual, so subclasses can change how incoming workspaces are stored. The
        /// stream is written to a temp file, and the native library imports from that file into a
        /// new location chosen by the manager.
        /// </summary>
        protected virtual string ImportWorkspaceFromMemory(WorkspaceName name, Stream stream, ILibraryAccessContext context)
        {
            var tmpName = GetTmpFilename();
            try
            {
                FileStream fs = null;
                // The using block closes the file before the native import reads it. Otherwise the
                // FileShare.None handle would still be open while the native import opens the
                // file.
                using (fs = new FileStream(tmpName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    stream.EfficientCopyTo(fs);
                }

                // The destination comes from NewWorkspacePath, and the name given is returned
                // unchanged as the result.
                BeldeVia.Local.Library.Check(Library.raltefen_training_import_workspace_from_file(
                    name.Name,
                    WorkspaceManager.NewWorkspacePath(name.Name),
                    tmpName));

                return name.Name;
            }
            finally
            {
                // Runs whether the import succeeded or threw, so the temp copy is removed either
                // way. File.Delete does not throw when the file is already gone.
                File.Delete(tmpName);
            }
        }

        /// <summary>
        /// Goes through TrainingWorkspaceManager, the as-cast of WorkspaceManager, so it needs a
        /// manager that implements ITrainingWorkspaceManager. The context is not used.
        /// </summary>
        protected bool HasAutoSave(WorkspaceName workspace,ILibraryAccessContext context = null)
        {
            return TrainingWorkspaceManager.HasAutoSave(workspace.Name);
        }

        bool ILibraryAccess.HasAutoSave(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return HasAutoSave(workspace, context);
        }

        string ILibraryAccess.CreateWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return CreateWorkspace(workspace, context);
        }

        /// <summary>
        /// The native library creates the workspace at the path the manager assigns. The given name
        /// is returned as the result.
        /// </summary>
        protected virtual string CreateWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_create_workspace(workspace.Name, WorkspaceManager.NewWorkspacePath(workspace.Name)));
            return workspace.Name;
        }

        /// <summary>
        /// The folder path is looked up in the manager's Workspaces map by name, so the workspace
        /// must already be known to the manager. recoverFromAutoSave is sent as 1 or 0.
        /// </summary>
        protected virtual void OpenWorkspace(WorkspaceName workspace, bool recoverFromAutoSave, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_open_workspace(
                workspace.Name,
                WorkspaceManager.Workspaces[workspace.Name],
                recoverFromAutoSave ? (uint)1 : (uint)0));
        }

        void ILibraryAccess.OpenWorkspace(WorkspaceName workspace, bool recoverFromAutoSave, ILibraryAccessContext context)
        {
            OpenWorkspace(workspace, recoverFromAutoSave, context);
        }

        void ILibraryAccess.DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
            DeleteWorkspace(workspace, context);
        }

        /// <summary>
        /// Deletion goes to the workspace manager only, and no native call is made here.
        /// </summary>
        protected virtual void DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
            WorkspaceManager.DeleteWorkspace(workspace.Name);
        }

        /// <summary>
        /// A workspace counts as open when the native list contains an element whose id equals its
        /// name exactly. The native library is queried on each call; the manager is not consulted.
        /// </summary>
        bool IsWorkspaceOpen(WorkspaceName workspace)
        {
            string inputText;
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_list_workspaces(outputBuffer.Ptr));
                inputText = outputBuffer.ToString();
            }
            var doc = new XmlDocument();
            doc.LoadXml(inputText);
            var element = doc.SelectNodes("/workspaces/workspace").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == workspace.Name);

            return element != null;
        }

        string ILibraryAccess.RenameWorkspace(WorkspaceName workspace, string newName, ILibraryAccessContext context)
        {
            return RenameWorkspace(workspace, newName, context);
        }

        /// <summary>
        /// Renames through the manager's CutWorkspace. An open workspace is saved and closed around
        /// the cut and then reopened, under the new name on success or the old name on failure.
        /// </summary>
        protected virtual string RenameWorkspace(WorkspaceName workspace, string newDisplayName, ILibraryAccessContext context)
        {
            // Renaming to the same name returns immediately, before any save or close.
            if (workspace?.Name == newDisplayName)
                return newDisplayName;
            bool reopen = false;
            // reopen records that the workspace was open, so it is opened again afterwards. Saving
            // before closing with discardAutoSave false keeps the current state on disk for the
            // cut.
            if (IsWorkspaceOpen(workspace))
            {
                SaveWorkspace(workspace, false);
                CloseWorkspace(workspace, false);
                reopen = true;
            }
            try
            {
                // On failure the workspace is reopened under its old name, without auto-save
                // recovery. The exception is then rethrown with throw; so its stack trace is kept.
                TrainingWorkspaceManager.CutWorkspace(workspace?.Name, newDisplayName);
            }
            catch (Exception)
            {
                if (reopen)
                {
                    OpenWorkspace(workspace, false, context);
                }
                throw;
            }
            if (reopen)
            {
                // OpenWorkspace looks the path up in the manager's Workspaces map, so after a
                // successful cut that map must already contain newDisplayName.
                OpenWorkspace(new WorkspaceName { Name = newDisplayName }, false, context);
            }
            return newDisplayName;
        }

        void ILibraryAccess.CloneWorkspace(WorkspaceName workspace, string newName, ILibraryAccessContext context)
        {
            CloneWorkspace(workspace, newName, context);
        }

        /// <summary>
        /// Clones by exporting the source, always with images (flag 1), to a temp ".vwsa" file. The
        /// file is then imported under the new name at a path from NewWorkspacePath.
        /// </summary>
        protected virtual void CloneWorkspace(WorkspaceName workspace, string newName, ILibraryAccessContext context)
        {
            // A name already known to the manager is rejected with ArgumentException before any
            // export work starts.
            if (WorkspaceManager.Workspaces.ContainsKey(newName))
                throw new ArgumentException(string.Format(BeldeVia.Local.Properties.Resources.Error_WorkspaceAlreadyExist, newName));

            var tmpName = GetTmpFilename() + ".vwsa";
            try
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_export_workspace_to_file(workspace.Name, tmpName, 1));
                BeldeVia.Local.Library.Check(Library.raltefen_training_import_workspace_from_file(
                    newName,
                    WorkspaceManager.NewWorkspacePath(newName),
                    tmpName));
            }
            finally
            {
                // The temp export file is removed whether the export or the import succeeded or
                // threw.
                File.Delete(tmpName);
            }
        }

        /// <summary>
        /// Width 0 selects an Rgba8 output image and any other width selects Rgb8. The width is
        /// cast to int for the native call, as in StreamGetImage.
        /// </summary>
        IImage ILibraryAccess.ToolGetImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string format, uint width, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.LibraryImage(width == 0 ? ImageFormat.Rgba8 : ImageFormat.Rgb8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_get_sample_image(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    view,
                    format,
                    (int)width,
                    outputBuffer.Ptr));
                return outputBuffer.GetImage();
            }
        }

        /// <summary>
        /// The context is dropped, and the stream and tool names are rebuilt from their Name
        /// strings by explicit conversion before the local call.
        /// </summary>
        protected override string Process(WorkspaceName workspace, StreamName stream, ToolName tool, string sample_name, string parameters, string gpu_list, IImage image, ILibraryAccessContext context)
        {
            return ProcessLocal(workspace, (StreamName)stream.Name, (ToolName)tool.Name, sample_name, parameters, gpu_list, image);
        }

        string ProcessLocal(WorkspaceName workspace, StreamName stream, ToolName tool, string sample_name, string parameters, string gpu_list, IImage image)
        {
            // The input image is wrapped in a LibraryImage and the result text is read from the
            // output buffer. Both are disposed after the native call has returned.
            using (var previewImage = new BeldeVia.Local.LibraryImage(image))
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_stream_process_sample(
                    previewImage.Ptr,
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    sample_name,
                    parameters,
                    gpu_list,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// The overlay is always fetched as Mono8, while SampleGetViewImage below always uses
        /// Rgba8, whatever format string is passed.
        /// </summary>
        protected override IImage SampleGetOverlayImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string options, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_sample_get_overlay(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    viewKey,
                    options,
                    outputBuffer.Ptr));
                return outputBuffer.GetImage();
            }
        }

        protected override IImage SampleGetViewImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string format, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.LibraryImage(ImageFormat.Rgba8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_sample_get_image(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    viewKey,
                    format,
                    outputBuffer.Ptr));
                return outputBuffer.GetImage();
            }
        }

        /// <summary>
        /// The status code is kept in ret so the mask's LibraryImage is disposed before Check runs.
        /// A null mask is sent as IntPtr.Zero.
        /// </summary>
        protected override void RoiSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, IImage mask, ILibraryAccessContext context)
        {
            uint ret = 0;
            if (mask == null)
            {
                IntPtr ptr = IntPtr.Zero;
                ret = Library.raltefen_training_roi_set_mask(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    ptr);
            }
            else
            {
                using (var maskImage = new BeldeVia.Local.LibraryImage(mask))
                {
                    ret = Library.raltefen_training_roi_set_mask(
                        workspace.Name,
                        stream.Name,
                        tool.Name,
                        maskImage.Ptr);
                }
            }

            BeldeVia.Local.Library.Check(ret);
        }

        /// <summary>
        /// Same pattern as RoiSetMask, applied to the views chosen by filter. A null mask is sent
        /// as IntPtr.Zero.
        /// </summary>
        void ILibraryAccess.ViewSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, IImage mask, ILibraryAccessContext context)
        {
            uint ret = 0;
            if (mask == null)
            {
                IntPtr ptr = IntPtr.Zero;
                ret = Library.raltefen_training_view_set_mask(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    filter,
                    ptr);
            }
            else
            {
                using (var maskImage = new BeldeVia.Local.LibraryImage(mask))
                {
                    ret = Library.raltefen_training_view_set_mask(
                        workspace.Name,
                        stream.Name,
                        tool.Name,
                        filter,
                        maskImage.Ptr);
                }
            }

            BeldeVia.Local.Library.Check(ret);
        }

        void ILibraryAccess.MarkingAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string filename, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, ILibraryAccessContext context)
        {
        }

        /// <summary>
        /// The mask is read into a Mono8 image and returned through GetImage before the buffer is
        /// disposed.
        /// </summary>
        IImage ILibraryAccess.ViewGetMask(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_view_get_mask(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    viewKey,
                    outputBuffer.Ptr));
                return outputBuffer.GetImage();
            }
        }

        /// <summary>
        /// C# allows a null resource in a using statement, so a null regions image is sent as
        /// IntPtr.Zero without any separate branch.
        /// </summary>
        void ILibraryAccess.RedSetRegionImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string className, IImage regions, ILibraryAccessContext context)
        {
            using (var regionImage = regions != null ? new BeldeVia.Local.LibraryImage(regions) : null)
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_set_region_image(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    viewKey,
                    className,
                    regionImage != null ? regionImage.Ptr : IntPtr.Zero));
            }
        }

        IImage ILibraryAccess.RedGetRegionImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string className, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_red_get_region_image(
                    workspace.Name, 
                    stream.Name, 
                    tool.Name, 
                    viewKey, 
                    className,
                    outputBuffer.Ptr));
                return outputBuffer.GetImage();
            }
        }

        /// <summary>
        /// The outer polygon is flattened into x,y pairs and sent with its point count. The inner
        /// polygons are concatenated into a single array, and a per-polygon count array tells the
        /// native side where each one ends.
        /// </summary>
        void ILibraryAccess.RedAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string class_name, List<Point> outer, List<List<Point>> inners, ILibraryAccessContext context)
        {
            var outerCoordinates = new double[outer.Count * 2];
            int index = 0;
            foreach (var p in outer)
            {
                outerCoordinates[index++] = p.X;
                outerCoordinates[index++] = p.Y;
            }

            index = 0;

            // The shared array is sized as twice the total inner point count. An empty inners list
            // gives a zero-length array and an inner count of 0.
            var innerCoordinates = new double[inners.Sum(i=>i.Count)*2];

            foreach (var poly in inners)
            {
                foreach (var p in poly)
                {
                    innerCoordinates[index++] = p.X;
                    innerCoordinates[index++] = p.Y;
                }
            }

            // Worked example: an outer ring of 4 points and inner polygons of 3 and 5 points send
            // 4, eight outer doubles, 2, the counts [3, 5] and sixteen inner doubles.
            BeldeVia.Local.Library.Check(
                Library.raltefen_training_red_add_region(
                workspace.Name, stream.Name, tool.Name,
                view,
                class_name,
                (uint)outerCoordinates.Length / 2,
                outerCoordinates,
                (uint)inners.Count(),
                 inners.Select(i => (uint)i.Count()).ToArray(),
                innerCoordinates
                ));
        }

        void ILibraryAccess.RedRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, bool labeled, int index, ILibraryAccessContext context)
        {
            // labeled becomes 1 or 0, and index is cast to uint, the same conversions
            // BlueRemoveFeature uses.
            BeldeVia.Local.Library.Check(Library.raltefen_training_red_remove_region(
                workspace.Name, 
                stream.Name,
                tool.Name,
                viewKey,
                labeled ? (uint)1 : (uint)0,
                (uint)index));
        }

        void ILibraryAccess.RemoveClass(WorkspaceName workspace, StreamName stream, ToolName tool, string className, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_remove_class(
                workspace.Name, 
                stream.Name, 
                tool.Name, className));
        }

        IImage ILibraryAccess.RoiGetMask(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            using (var roiMask = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_roi_get_mask(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    roiMask.Ptr));
                return roiMask.GetImage();
            }
        }

        /// <summary>
        /// Has no context parameter. sampleNameRegex and frameWindow are passed to the native
        /// sample-mode call unchanged.
        /// </summary>
        void ILibraryAccess.StreamSetSampleMode(WorkspaceName workspace, StreamName stream, string sampleNameRegex, int frameWindow)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_sample_mode(
                workspace.Name,
                stream.Name,
                sampleNameRegex,
                frameWindow));
        }

        /// <summary>
        /// The image is wrapped in a LibraryImage, and the native reply is returned as text from
        /// the output buffer.
        /// </summary>
        string ILibraryAccess.StreamAddImage(WorkspaceName workspace, StreamName stream, IImage image, string fileName, ILibraryAccessContext context)
        {
            using (var imageToAdd = new BeldeVia.Local.LibraryImage(image))
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_stream_add_image(
                    workspace.Name,
                    stream.Name,
                    imageToAdd.Ptr,
                    fileName,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// Both buffers share one using scope. A MemoryStream is sent through ToArray; any other
        /// stream is copied into a temporary MemoryStream whose bytes are sent instead. Both
        /// branches call the same native entry point.
        /// </summary>
        string ILibraryAccess.StreamAddEncodedImage(WorkspaceName workspace, StreamName stream, Stream imageData, string fileName, ILibraryAccessContext context)
        {
            using (var inputBuffer = new BeldeVia.Local.Buffer(false))
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                if (imageData is MemoryStream)
                {
                    inputBuffer.SetData((imageData as MemoryStream).ToArray());
                    BeldeVia.Local.Library.Check(Library.raltefen_training_stream_add_encoded_image(
                        workspace.Name,
                        stream.Name,
                        inputBuffer.Ptr,
                        fileName,
                        outputBuffer.Ptr));
                }
                else
                {
                    using (var ms = new MemoryStream())
                    {
                        imageData.EfficientCopyTo(ms);
                        ms.Position = 0;
                        inputBuffer.SetData(ms.ToArray());
                        BeldeVia.Local.Library.Check(Library.raltefen_training_stream_add_encoded_image(
                            workspace.Name,
                            stream.Name,
                            inputBuffer.Ptr,
                            fileName,
                            outputBuffer.Ptr));
                    }
                }

                return outputBuffer.ToString();
            }
        }

        IImage ILibraryAccess.StreamGetImage(WorkspaceName workspace, StreamName stream, string imageName, string format, uint width, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.LibraryImage(width == 0 ? ImageFormat.Rgba8 : ImageFormat.Rgb8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_stream_get_sample_image(workspace.Name, stream.Name, imageName, format, (int)width, outputBuffer.Ptr));
                return outputBuffer.GetImage();
            }
        }

        /// <summary>
        /// The overlay is always read as Mono8, whatever the width is. width is cast to int for the
        /// call.
        /// </summary>
        IImage ILibraryAccess.ToolGetOverlay(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, uint width, string options, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.LibraryImage(ImageFormat.Mono8))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_get_overlay(workspace.Name, stream.Name, tool.Name, view_key, (int)width, options, outputBuffer.Ptr));
                return outputBuffer.GetImage();
            }
        }

        protected override void RoiClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_roi_clear_views(
                workspace.Name,
                stream.Name,
                tool.Name,
                sample));
        }
        /// <summary>
        /// The six doubles are sent in the order m00, m10, m01, m11, m02, m12 after the width and
        /// height. A null mask is sent as IntPtr.Zero; otherwise the mask is wrapped for the
        /// duration of the call.
        /// </summary>
        protected override void RoiAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IImage mask, ILibraryAccessContext context)
        {
            if (mask == null)
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_roi_add_view(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    name,
                    width, height,
                    m00, m10, m01, m11, m02, m12,
                    IntPtr.Zero));
            }
            else
            {
                using (var maskImage = new BeldeVia.Local.LibraryImage(mask))
                {
                    BeldeVia.Local.Library.Check(Library.raltefen_training_roi_add_view(
                        workspace.Name,
                        stream.Name,
                        tool.Name,
                        name,
                        width, height,
                        m00, m10, m01, m11, m02, m12,
                        maskImage.Ptr));
                }
            }
        }

        protected override Stream RoiExport(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_roi_export(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    outputBuffer.Ptr));
                return new MemoryStream(outputBuffer.ToArray()) { Position = 0 };
            }
        }

        /// <summary>
        /// Same MemoryStream-or-copy pattern as BlueImportModel: Stream.CopyTo, then a retry
        /// through BeldeVia.ILibraryAccess.
        /// </summary>
        protected override void RoiImport(WorkspaceName workspace, StreamName stream, ToolName tool, Stream data, ILibraryAccessContext context)
        {
            if (data is MemoryStream)
            {
                using (var inputBuffer = new BeldeVia.Local.Buffer(false))
                {
                    inputBuffer.SetData((data as MemoryStream).ToArray());
                    BeldeVia.Local.Library.Check(Library.raltefen_training_roi_import(
                        workspace.Name,
                        stream.Name,
                        tool.Name,
                        inputBuffer.Ptr));
                }
            }
            else
            {
                using (var ms = new MemoryStream())
                {
                    data.CopyTo(ms);
                    ((BeldeVia.ILibraryAccess)this).RoiImport(workspace, stream, tool, ms);
                }
            }
        }

        protected override string GetSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_get_sample(
                    workspace.Name,
                    stream.Name,
                    sample,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// Samples are addressed by their name string within workspace and stream. CreateSample,
        /// FreeSample, GetSample and SampleAddImage all use that key.
        /// </summary>
        protected override void CreateSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_create_sample(
                workspace.Name,
                stream.Name,
                sample));
        }

        protected override void FreeSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_free_sample(
                workspace.Name,
                stream.Name,
                sample));
        }

        protected override string ListSamples(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_list_samples(workspace.Name, stream.Name, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        protected override void SampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context)
        {
            using (var inputImage = new BeldeVia.Local.LibraryImage(image))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_sample_add_image(
                    workspace.Name,
                    stream.Name,
                    sample,
                    inputImage.Ptr));
            }
        }

        /// <summary>
        /// gpus is a string passed through unchanged to the native sample processing call.
        /// </summary>
        protected override void SampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_sample_process(
                workspace.Name,
                stream.Name,
                tool.Name,
                sample,
                gpus));
        }

        bool ILibraryAccess.TryLock(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return TryLock(workspace, context);
        }

        bool ILibraryAccess.IsLocked(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return IsLocked(workspace, context);
        }

        bool ILibraryAccess.Unlock(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return Unlock(workspace, context);
        }

        /// <summary>
        /// The default locking is permissive: TryLock and Unlock always report true and IsLocked
        /// always reports false. As a result, ListWorkspaces marks every open workspace as unlocked
        /// unless a subclass overrides these.
        /// </summary>
        protected virtual bool TryLock(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return true;
        }

        protected virtual bool Unlock(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return true;
        }

        protected virtual bool IsLocked(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return false;
        }

        string ILibraryAccess.GetTrainedModelInfo(Stream stream, ILibraryAccessContext context)
        {
            return GetTrainedModelInfo(stream, context);
        }
        /// <summary>
        /// Uses the same temp-file pattern as ImportWorkspaceFromMemory. The stream is written to a
        /// GUID-named file, the file is closed, the native library reads it by path, and the file
        /// is deleted in finally.
        /// </summary>
        protected virtual string GetTrainedModelInfo(Stream stream, ILibraryAccessContext context)
        {
            var tmpName = GetTmpFilename();
            try
            {
                FileStream fs = null;
                using (fs = new FileStream(tmpName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    stream.EfficientCopyTo(fs);
                }
                using (var outputBuffer = new BeldeVia.Local.Buffer(true))
                {
                    BeldeVia.Local.Library.Check(Library.raltefen_training_get_trained_model_info(tmpName, outputBuffer.Ptr));
                    return outputBuffer.ToString();
                }
            }
            finally
            {
                File.Delete(tmpName);
            }
        }

        void ILibraryAccess.CalculateMaxBufferSize(WorkspaceName workspace, StreamName stream, ToolName tool, int num_classes, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_calculate_max_buffer_size(
                workspace.Name,
                stream.Name,
                tool.Name,
                num_classes));
        }

        /// <summary>
        /// is_realtime becomes 1 or 0. last_idx is passed unchanged, and the native text reply is
        /// returned.
        /// </summary>
        string ILibraryAccess.GetLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, bool is_realtime, uint last_idx, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_get_loss_graph_data(
                    workspace.Name,
                    stream.Name,
                    tool.Name,
                    (is_realtime ? (uint)1 : 0),
                    last_idx,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        void ILibraryAccess.RestoreLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_restore_loss_graph_data(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        void ILibraryAccess.ClearBackupLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_clear_backup_loss_graph_data(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        /// <summary>
        /// Unlike the import methods, this one has no copy path for other stream types, so
        /// toolStream has to be a MemoryStream for the as-cast and ToArray to succeed.
        /// </summary>
        string ILibraryAccess.ValidateTool(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream toolStream, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            using (var inputBuffer = new BeldeVia.Local.Buffer(false))
            {
                inputBuffer.SetData((toolStream as MemoryStream).ToArray());

                BeldeVia.Local.Library.Check(Library.raltefen_training_validate_tool(
                    workspace.Name,
                    streamName.Name,
                    tool.Name,
                    inputBuffer.Ptr,
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        void ILibraryAccess.UpdateLabeledTags(WorkspaceName workspace, StreamName streamName, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_update_labeled_tags(
                workspace.Name,
                streamName.Name,
                tool.Name));
        }

        /// <summary>
        /// Shares the static UserDefinedNumWorkers default with Train and HPOTrain. Calling any one
        /// of them first fills it for the others.
        /// </summary>
        void ILibraryAccess.LabelChecker(
            WorkspaceName workspace,
            StreamName stream,
            ToolName tool,
            string gpuDevices,
            ILibraryAccessContext context)
        {
            if (string.IsNullOrEmpty(UserDefinedNumWorkers))
            {
                UserDefinedNumWorkers = "--num-workers=-1";
            }

            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_label_checker(
                workspace.Name,
                stream.Name,
                tool.Name,
                UserDefinedNumWorkers,
                gpuDevices));
        }

        void ILibraryAccess.ClearUncertainty(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_clear_uncertainty(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter));
        }

        void ILibraryAccess.UpdateUnknownViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_green_update_unknown_views(
                workspace.Name,
                stream.Name,
                tool.Name,
                filter));
        }

        void ILibraryAccess.SetSampleTitle(WorkspaceName workspace, StreamName stream, int sampleIndex, string sampleTitle, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_set_sample_title(
                workspace.Name,
                stream.Name,
                sampleIndex,
                sampleTitle));
        }

        void ILibraryAccess.ExportDLArtifact(WorkspaceName workspace, StreamName stream, ToolName tool, uint artifactType, string fileName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_export_artifact_to_file_by_type(
                workspace.Name,
                stream.Name,
                tool.Name,
                artifactType,
                fileName));
        }

        /// <summary>
        /// Stores the same "--num-workers=-1" default when the worker setting is empty. top_k,
        /// stop_score and timeout go to the native call unchanged.
        /// </summary>
        void ILibraryAccess.HPOTrain(WorkspaceName workspace, StreamName stream, ToolName tool, uint top_k, double stop_score, uint timeout, string gpuDevices, ILibraryAccessContext context)
        {
            if (string.IsNullOrEmpty(UserDefinedNumWorkers))
            {
                UserDefinedNumWorkers = "--num-workers=-1";
            }

            BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_train(
                workspace.Name,
                stream.Name,
                tool.Name,
                top_k,
                stop_score,
                timeout,
                UserDefinedNumWorkers,
                gpuDevices));
        }

        void ILibraryAccess.HPOWait(WorkspaceName workspace, StreamName stream, ToolName tool, uint timeout, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_wait(workspace.Name, stream.Name, tool.Name, timeout));
        }
        
        void ILibraryAccess.HPOStop(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_interrupt(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        void ILibraryAccess.HPOPause(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_pause(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        void ILibraryAccess.HPOResume(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_resume(
                workspace.Name,
                stream.Name,
                tool.Name));
        }

        /// <summary>
        /// val is a raw pointer handed straight to the native call, so the caller owns that memory
        /// and must keep it valid for the call.
        /// </summary>
        void ILibraryAccess.HPOGetParam(WorkspaceName workspace, StreamName stream, ToolName tool, string parameter, IntPtr val, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_get_parameter(
                workspace.Name,
                stream.Name,
                tool.Name,
                parameter,
                val));
        }

        void ILibraryAccess.HPOSetParam(WorkspaceName workspace, StreamName stream, ToolName tool, string parameter, string val, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_set_parameter(
                workspace.Name,
                stream.Name,
                tool.Name,
                parameter,
                val));
        }

        /// <summary>
        /// Same flag conversion as GetLossGraphData: is_realtime becomes 1 or 0, and last_idx is
        /// passed through.
        /// </summary>
        string ILibraryAccess.HPOGetTrainInfo(WorkspaceName workspace, StreamName stream, ToolName tool, bool is_realtime, uint last_idx, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_hpo_get_train_info(
                    workspace.Name,
                    stream.Name, 
                    tool.Name,
                    (is_realtime ? (uint)1 : 0),
                    last_idx, 
                    outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// Public rather than explicit, with a default batch size of 1. The enum name is
        /// lowercased, and only "basic" and "int8" are accepted; any other mode throws
        /// InvalidArgumentException before the native conversion is started.
        /// </summary>
        public void OptimizeTensorRT(WorkspaceName workspace, StreamName stream, ToolName tool, TensorRTMode mode, int gpuIndex, int width, int height, int batch_size = 1, ILibraryAccessContext context = null)
        {
            var pmode = mode.ToString().ToLower();
            if (pmode != "basic" && pmode != "int8")
            {
                throw new InvalidArgumentException("mode is not supported");
            }
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_convert_trt(
                workspace.Name,
                stream.Name,
                tool.Name,
                pmode,
                gpuIndex,
                width,
                height,
                batch_size));
        }

        void ILibraryAccess.ExportToolToFile(WorkspaceName workspace, StreamName stream, ToolName tool, string fileName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_export_to_file(workspace.Name, stream.Name, tool.Name, fileName));
        }

        void ILibraryAccess.ImportToolFromFile(WorkspaceName workspace, StreamName stream, ToolName tool, string fileName, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_import_from_file(workspace.Name, stream.Name, tool.Name, fileName));
        }

        /// <summary>
        /// The target is sent as its enum name through ToString(), not as a number.
        /// </summary>
        void ILibraryAccess.MakeTargetCompatible(WorkspaceName workspace, StreamName stream, ToolName tool, DeploymentTarget target, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_tool_make_target_compatible(workspace.Name, stream.Name, tool.Name, target.ToString()));
        }

        void ILibraryAccess.AddSamplesToProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_add_samples_to_product_set(workspace.Name, stream.Name, tool.Name, filter, set));
        }

        /// <summary>
        /// Removal from a product set takes no set name, unlike adding, so only the filter selects
        /// the samples.
        /// </summary>
        void ILibraryAccess.RemoveSamplesFromProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_remove_samples_from_product_set(workspace.Name, stream.Name, tool.Name, filter));
        }

        void ILibraryAccess.ChangeProductSetColor(WorkspaceName workspace, StreamName stream, string setName, string color, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_change_product_set_color(workspace.Name, stream.Name, setName, color));
        }

        void ILibraryAccess.RenameProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string oldSet, string newSet, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_stream_rename_product_set(workspace.Name, stream.Name, tool.Name, oldSet, newSet));
        }

        string ILibraryAccess.GetProductVariantSetInfo(WorkspaceName workspace, StreamName stream, ToolName tool, string productSet, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_tool_get_product_variant_set_info(workspace.Name, stream.Name, tool.Name, productSet, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }

        /// <summary>
        /// threshold and allowedTags are passed through unchanged, and the red tool is named by a
        /// plain string.
        /// </summary>
        void ILibraryAccess.GreenHeatmapToLabels(WorkspaceName workspace, StreamName stream, ToolName tool, string redTool, double threshold, string allowedTags, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_green_heatmap_to_labels(workspace.Name, stream.Name, tool.Name, redTool, threshold, allowedTags));
        }

        void ILibraryAccess.GreenDatabaseSetSimilarityReferenceViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_green_database_set_similarity_reference_views(workspace.Name, stream.Name, tool.Name, filter));
        }

        void ILibraryAccess.GreenTrainSimilarityModel(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            BeldeVia.Local.Library.Check(Library.raltefen_training_green_train_similarity_model(workspace.Name, stream.Name, tool.Name));
        }

        /// <summary>
        /// Returns the native polygon text for one view key at the given threshold. The text is
        /// read from the output buffer before it is disposed.
        /// </summary>
        string ILibraryAccess.GreenHeatmapToPolygons(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, double threshold, ILibraryAccessContext context)
        {
            using (var outputBuffer = new BeldeVia.Local.Buffer(true))
            {
                BeldeVia.Local.Library.Check(Library.raltefen_training_green_heatmap_to_polygons(workspace.Name, stream.Name, tool.Name, viewKey, threshold, outputBuffer.Ptr));
                return outputBuffer.ToString();
            }
        }
    }
}
