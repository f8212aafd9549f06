/*
 * Exposes the library's workspace, TensorRT and batched-sample operations by forwarding each call
 * to the inherited libraryAccessRequester instead of running it locally. Every forwarded call
 * passes isTraining, the reflected current method and its arguments to MakeRequest, which decides
 * what request to make. OpenWorkspaceFromFile is the only member that does local work: it opens
 * the file and passes the stream to OpenWorkspaceFromMemory. Callers reach the members only
 * through ILibraryAccess, because each is an explicit implementation.
 */
using System.IO;
using System.Reflection;
using BeldeVia.Remote;

namespace BeldeVia.Runtime.Remote.Client
{
    using Stream = System.IO.Stream;

    /// <summary>
    /// Interface for accessing the library functions
    /// </summary>
    /// <remarks>Internal</remarks>
    public class LibraryAccess : BeldeVia.Remote.Client.LibraryAccess, ILibraryAccess
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot construct it directly; the runtime
        /// HttpControl one-argument constructor creates one.
        /// </summary>
        internal LibraryAccess()
        {
        }

        #region Workspace
        /// <summary>
        /// The explicit implementation can only be called through the interface, which is why the
        /// body casts this before reaching OpenWorkspaceFromMemory.
        /// </summary>
        void ILibraryAccess.OpenWorkspaceFromFile(WorkspaceName workspace, string path, ILibraryAccessContext context)
        {
            // The file is opened read-only with FileShare.Read so other readers are not blocked,
            // and the using block closes it once the forwarded request returns.
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ((ILibraryAccess)this).OpenWorkspaceFromMemory(workspace, fileStream, null);
            }
        }

        /// <summary>
        /// Delegates to OpenWorkspaceFromFile, so the workspace still reaches the service as a
        /// stream.
        /// </summary>
        void ILibraryAccess.OpenWorkspaceFromFile2(WorkspaceName workspace, string path, string gpuHdm, ILibraryAccessContext context)
        {
            ((ILibraryAccess)this).OpenWorkspaceFromFile(workspace, path, context);
        }

        void ILibraryAccess.OpenWorkspaceFromMemory(WorkspaceName workspace, Stream stream, ILibraryAccessContext context)
        {
			// GetCurrentMethod must be called here, inside the interface method; moving
			// MakeRequest into a shared helper would make it report the helper instead.
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, context });
        }

        void ILibraryAccess.CloseWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
			// The object array must list arguments in the same order as the interface method's
			// parameters, because it travels with that method's reflected signature.
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        void ILibraryAccess.SaveWorkspace(WorkspaceName workspace, string path, ILibraryAccessContext context)
        {
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, path, context });
        }

        string ILibraryAccess.GetToolInfo(WorkspaceName workspace, StreamName streamName, ToolName toolName, ILibraryAccessContext context)
        {
			// The string MakeRequest yields is returned unchanged as the tool info.
			return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, streamName, toolName, context });
        }
        #endregion

        #region Workspace list
        void ILibraryAccess.OpenWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        void ILibraryAccess.DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }
        #endregion

        #region Tensorrt
        void ILibraryAccess.OptimizeTensorRT(WorkspaceName workspace, StreamName stream, ToolName tool, TensorRTMode mode, int gpuIndex, int width, int height, int batch_size, ILibraryAccessContext context)
        {
			// All eight arguments, including the GPU index, dimensions and batch size, are
			// forwarded without checks, so any range limits are left to the receiving side.
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, mode, gpuIndex, width, height, batch_size, context });
        }
        #endregion

        #region Batched Sample

        void ILibraryAccess.CreateBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, context });
        }

        void ILibraryAccess.FreeBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, context });
        }

        string ILibraryAccess.GetBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
			// Like GetToolInfo, this returns the requester's string result directly.
			return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, context });
        }

        void ILibraryAccess.BatchedSampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context)
        {
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, image, context });
        }

        void ILibraryAccess.BatchedSampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context)
        {
			libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, gpus, context });
        }

        #endregion
    }
}
