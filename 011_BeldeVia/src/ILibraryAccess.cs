/*
 * Declares the disposable contract through which callers reach the library's compute devices,
 * license, log messages, workspaces and, within them, streams, tools, samples, regions of
 * interest, models and sharing. Each member carries one authorization attribute. Some need no
 * authorization, some are marked NoOneAuthorized, and workspace members name the least access
 * level (Read, Write or Owner) the caller must hold. Every method ends with an optional
 * ILibraryAccessContext that defaults to null. Most results come back as plain strings, streams,
 * byte arrays or IImage values rather than typed objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalteFen.NET.Interfaces;

namespace BeldeVia
{
    /// <summary>
    /// Low-level access to the library: devices, license, log messages, workspaces, streams, tools,
    /// samples, regions of interest, models and workspace sharing.
    /// </summary>
    public interface ILibraryAccess : IDisposable
    {
        /// <summary>
        /// True when results are cached.
        /// </summary>
        bool UseCaching { [NoAuthorizationRequired] get; }

        [NoAuthorizationRequired]
        string Version(ILibraryAccessContext context = null);

        /// <summary>
        /// Listing devices needs no authorization, while the calls below that initialize, stabilize
        /// or size device memory are all NoOneAuthorized.
        /// </summary>
        [NoAuthorizationRequired]
        string ListComputeDevices(ILibraryAccessContext context = null);

        [NoAuthorizationRequired]
        string LicenseGetInfo(ILibraryAccessContext context = null);

        /// <summary>
        /// Both license-changing calls are NoOneAuthorized, whereas reading license info above
        /// needs no authorization.
        /// </summary>
        [NoOneAuthorized]
        string LicenseRequestUpdate(ILibraryAccessContext context = null);

        [NoOneAuthorized]
        void LicenseApplyUpdate(string data, ILibraryAccessContext context = null);

        /// <summary>
        /// ComputeMode is a plain int and ComputeDevices a plain string, and this interface does
        /// not define the values they accept.
        /// </summary>
        [NoOneAuthorized]
        void InitializeComputeDevices(int ComputeMode, string ComputeDevices, ILibraryAccessContext context = null);

        [NoOneAuthorized]
        void StabilizeComputeDevices(int StabilizeMode, ILibraryAccessContext context = null);

        /// <summary>
        /// MemorySize is an unsigned 64-bit value, so a negative size cannot be passed.
        /// </summary>
        [NoOneAuthorized]
        void OptimizedGPUMemory(ulong MemorySize, ILibraryAccessContext context = null);

        /// <summary>
        /// Log access is stream-based: GetLogMessages returns a Stream, and ReadLogMessages takes a
        /// Stream and returns another.
        /// </summary>
        [NoAuthorizationRequired]
        Stream GetLogMessages(bool debugMessages, ILibraryAccessContext context = null);

        [NoAuthorizationRequired]
        Stream ReadLogMessages(Stream stream, ILibraryAccessContext context = null);

        /// <summary>
        /// prefix defaults to the empty string rather than null, so a caller who omits it never
        /// passes null.
        /// </summary>
        [NoAuthorizationRequired]
        string ListWorkspaces(string prefix = "", ILibraryAccessContext context = null);

        /// <summary>
        /// Both command entry points take the command name and its arguments as plain strings and
        /// are NoOneAuthorized. One returns text and the other raw bytes.
        /// </summary>
        [NoOneAuthorized]
        string ExecCommand(string commandName, string arguments, ILibraryAccessContext context = null);

        [NoOneAuthorized]
        byte[] ExecCommandGetByte(string commandName, string arguments, ILibraryAccessContext context = null);

        /// <summary>
        /// Reading the display name needs only Read, the lowest workspace level used in this
        /// interface.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Read)]
        string GetWorkspaceDisplayName(WorkspaceName workspace, ILibraryAccessContext context = null);

        /// <summary>
        /// Listing recipients requires Owner, the same level as the share and unshare calls at the
        /// end. Stream, tool, sample, ROI and model calls need only Write.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        IEnumerable<WorkspaceRecipient> GetWorkspaceRecipients(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string ListStreams(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string ListTools(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null);

        /// <summary>
        /// The resource is identified by uuid alone, with no WorkspaceName argument, and
        /// fetch_from_cache defaults to true.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage ResourceGetImage(string uuid, bool fetch_from_cache = true, ILibraryAccessContext context = null);

        /// <summary>
        /// Workspace, stream and tool are passed as typed names, but sample, parameters and gpus
        /// are plain strings, along with an image. The result is returned as text.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string Process(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string parameters, string gpus, IImage image, ILibraryAccessContext context = null);

        /// <summary>
        /// Marked Obsolete. SampleGetViewImage below takes the same workspace, stream, tool and
        /// viewKey arguments, with format in place of options.
        /// </summary>
        [Obsolete("will be removed in next release")]
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage SampleGetOverlayImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string options, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage SampleGetViewImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string format, ILibraryAccessContext context = null);

        /// <summary>
        /// The parameter calls address values by a parameter_path string and take no WorkspaceName
        /// argument.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string ListParameters(string parameter_path, int depth, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetParameter(string parameter_path, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetParameter(string parameter_path, string value, ILibraryAccessContext context = null);

        /// <summary>
        /// The tool-parameter variants take workspace, stream and tool names as plain strings
        /// instead of the WorkspaceName, StreamName and ToolName types used elsewhere.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, string value, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RoiSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, IImage mask, ILibraryAccessContext context = null);

        /// <summary>
        /// Clearing views is scoped to one sample string, while RoiAddView takes no sample
        /// argument.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RoiClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, ILibraryAccessContext context = null);

        /// <summary>
        /// The six doubles are ordered by their second index: m00 and m10, then m01 and m11, then
        /// m02 and m12. width and height are unsigned, and a mask image is passed as well.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RoiAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IImage mask, ILibraryAccessContext context = null);

        /// <summary>
        /// RoiExport returns a Stream and RoiImport consumes one, the same stream shape the model
        /// export and import calls use.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        Stream RoiExport(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RoiImport(WorkspaceName workspace, StreamName stream, ToolName tool, Stream data, ILibraryAccessContext context = null);

        /// <summary>
        /// model_type is an unsigned int whose values this interface does not define. The calls
        /// that follow address an existing model by model_name.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BlueCreateModel(WorkspaceName workspace, StreamName stream, ToolName tool, string name, uint model_type, ILibraryAccessContext context = null);

        /// <summary>
        /// Renaming takes the current model_name and the new name as two separate strings.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BlueRenameModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BlueRemoveModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string BlueListModels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        Stream BlueExportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BlueImportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, Stream data, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ModelAddNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Removal addresses a node by int index, while ModelListNodes returns the nodes as a
        /// string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ModelRemoveNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int index, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string ModelListNodes(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string LayoutModelListRegions(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void LayoutModelAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string region_name, ILibraryAccessContext context = null);

        /// <summary>
        /// As with nodes, a layout region is added by region_name but removed by int region_index.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void LayoutModelRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int region_index, ILibraryAccessContext context = null);

        /// <summary>
        /// Samples are created, freed, read and given images by a sample name string within one
        /// stream. SampleProcess additionally takes a tool and a gpus string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CreateSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void FreeSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string ListSamples(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context = null);

        /// <summary>
        /// Sharing takes a WorkspacePermissions value, while the matching unshare calls take only
        /// the target email or group name.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        void ShareWorkspaceByEmail(WorkspaceName workspace, string targetUserEmail, WorkspacePermissions permission, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        void UnshareWorkspaceByEmail(WorkspaceName workspace, string targetUserEmail, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        void ShareWorkspaceByGroupName(WorkspaceName workspace, string groupName, WorkspacePermissions permission, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        void UnshareWorkspaceByGroupName(WorkspaceName workspace, string groupName, ILibraryAccessContext context = null);

        /// <summary>
        /// Needs no authorization even though it acts on workspaces, and its only parameter is the
        /// optional context.
        /// </summary>
        [NoAuthorizationRequired]
        void UnlockWorkspacesAndRemoveClient(ILibraryAccessContext context = null);
    }
}
