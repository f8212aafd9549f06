/*
 * Library-level entry points that act on workspaces, streams and tools by name, each taking an
 * optional access context. The three open-from-file and open-from-memory calls are marked
 * NoAuthorizationRequired; every other call carries AuthorizeWorkspaceAccess. The batched-sample
 * calls address one sample by a string within a stream, which the create, add-image, process, get
 * and free calls all take.
 */
using System.IO;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Runtime
{
    public interface ILibraryAccess : BeldeVia.ILibraryAccess
    {
        [NoAuthorizationRequired]
        void OpenWorkspaceFromFile(WorkspaceName workspace, string path, ILibraryAccessContext context = null);

        /// <summary>
        /// Variant of OpenWorkspaceFromFile that also takes a gpuHdm string.
        /// </summary>
        [NoAuthorizationRequired]
        void OpenWorkspaceFromFile2(WorkspaceName workspace, string path, string gpuHdm, ILibraryAccessContext context = null);

        [NoAuthorizationRequired]
        void OpenWorkspaceFromMemory(WorkspaceName workspace, Stream stream, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void OpenWorkspace(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CloseWorkspace(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SaveWorkspace(WorkspaceName workspace, string path, ILibraryAccessContext context = null);

        /// <summary>
        /// Deletion is the only call here that demands Owner access; all other authorized calls ask
        /// for Write.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        void DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetToolInfo(WorkspaceName workspace, StreamName streamName, ToolName toolName, ILibraryAccessContext context = null);

        /// <summary>
        /// batch_size defaults to 1 when omitted; mode, gpuIndex, width and height must always be
        /// given.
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
        /// GPUs are passed here as a string, unlike the integer gpuIndex that OptimizeTensorRT
        /// takes.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BatchedSampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context = null);
    }
}
