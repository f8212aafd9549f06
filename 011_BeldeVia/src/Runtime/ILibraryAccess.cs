/*
 * Runtime library entry points addressed by workspace, stream and tool names, each taking an
 * optional context that defaults to null. Attributes set the access needed per method: the three
 * open-from-file or open-from-memory calls carry NoAuthorizationRequired, DeleteWorkspace needs
 * Owner access, and the rest need Write access. Besides workspace lifecycle, tool info and
 * TensorRT optimization, a group of calls shares a sample string to create, fill with images,
 * process, read and free a batched sample. IDisposable lets callers release the access object
 * itself.
 */
using System;
using System.IO;
using RalteFen.NET.Interfaces;
using BeldeVia.Foundation;
using BeldeVia.Runtime;

namespace BeldeVia.Runtime
{
    public interface ILibraryAccess : BeldeVia.ILibraryAccess, IDisposable
    {
        [NoAuthorizationRequired]
        void OpenWorkspaceFromFile(WorkspaceName workspace, string path, ILibraryAccessContext context = null);

        /// <summary>
        /// Same inputs as OpenWorkspaceFromFile plus a gpuStandard string.
        /// </summary>
        [NoAuthorizationRequired]
        void OpenWorkspaceFromFile2(WorkspaceName workspace, string path, string gpuStandard, ILibraryAccessContext context = null);

        [NoAuthorizationRequired]
        void OpenWorkspaceFromMemory(WorkspaceName workspace, Stream stream, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void OpenWorkspace(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CloseWorkspace(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SaveWorkspace(WorkspaceName workspace, string path, ILibraryAccessContext context = null);

        /// <summary>
        /// The only member here that requires Owner access rather than Write.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        void DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetToolInfo(WorkspaceName workspace, StreamName streamName, ToolName toolName, ILibraryAccessContext context = null);

        /// <summary>
        /// batch_size defaults to 1; gpuIndex, width and height have no defaults.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void OptimizeTensorRT(WorkspaceName workspace, StreamName stream, ToolName tool, TensorRTMode mode, int gpuIndex, int width, int height, int batch_size = 1, ILibraryAccessContext contect = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CreateBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void FreeBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BatchedSampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context = null);

        /// <summary>
        /// Unlike the other batched-sample calls, processing also names a tool and takes a gpus
        /// string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BatchedSampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context = null);
    }
}
