/*
 * Implements the library-access interface as a client-side proxy: no operation does any work
 * locally, and each hands the call to an injected requester. Every call passes three things to
 * MakeRequest: the isTraining flag, the MethodBase of the running method obtained by reflection,
 * and an object array of that method's arguments in parameter order. The requester must be
 * assigned through the internal LibraryAccessRequester property before the first call, because
 * every forwarding member reads that field without a null check. isTraining is fixed once in the
 * constructor from the instance's runtime type, so one instance sends the same flag on every
 * request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using RalteFen.NET.Interfaces;
using RalteFen.NET.Remote;
using BeldeVia.Remote.Client.Requester;


namespace BeldeVia.Remote.Client
{
    using Stream = System.IO.Stream;

    /// <summary>
    /// Keeps no workspace, model, sample or image data of its own. Its only state is the requester
    /// and the training flag, and every forwarding member reads both.
    /// </summary>
    public class LibraryAccess : ILibraryAccess, IDisposable
    {

        /// <summary>
        /// Receives every forwarded call. It is null until LibraryAccessRequester is set, so
        /// calling any forwarding member first throws a NullReferenceException on this field. Being
        /// protected, a subclass can also assign it directly.
        /// </summary>
        protected ILibraryAccessRequester libraryAccessRequester;
        /// <summary>
        /// Sent as the first argument of every request so the requester can tell training instances
        /// from others. Only the constructor writes it here, but because it is protected a subclass
        /// could change it later.
        /// </summary>
        protected Boolean isTraining;

        #region ILibraryAccess

        bool ILibraryAccess.UseCaching
        {
            // Answered locally instead of forwarded. It is always true, makes no request and works
            // even before a requester is assigned.
            get => true;
        }

        internal LibraryAccess()
        {
            // Although this runs in the base constructor, the is test checks the runtime type. A
            // plain LibraryAccess gets false, and a subclass that also implements
            // BeldeVia.Training.ILibraryAccess gets true. Because the constructor is internal,
            // only code with access to this assembly's internals can create or derive from the
            // class.
            isTraining = this is BeldeVia.Training.ILibraryAccess;
        }

        /// <summary>
        /// The internal setter is how the requester is injected. Nothing is cached per requester,
        /// so assigning a new one redirects every later call.
        /// </summary>
        internal Requester.ILibraryAccessRequester LibraryAccessRequester
        {
            get { return libraryAccessRequester; }
            set { libraryAccessRequester = value; }
        }

        /// <summary>
        /// GetCurrentMethod returns the executing method. For an explicit interface implementation
        /// such as this one, the reflected name is qualified with the interface, while the public
        /// methods further down report their plain names, so the requester receives both forms.
        /// </summary>
        string ILibraryAccess.ListComputeDevices(ILibraryAccessContext context)
        {
            // The same MakeRequest call yields string, Stream, IImage, enumerable and byte[]
            // results across this class. Each member converts the returned value to its own
            // declared return type at the return statement.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { context });
        }

        Stream ILibraryAccess.GetLogMessages(bool debugMessages, ILibraryAccessContext context)
        {
            // debugMessages is boxed into the object array, so the requester gets a copy of the
            // bool value, not a link to the caller's variable.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { debugMessages, context });
        }

        Stream ILibraryAccess.ReadLogMessages(Stream stream, ILibraryAccessContext context)
        {
            // The caller's stream object itself is placed in the array. This method does not read,
            // rewind or dispose it, and the Stream it returns is whatever the requester produces.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { stream, context });
        }

        string ILibraryAccess.Version(ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { context });
        }

        IImage ILibraryAccess.ResourceGetImage(string uuid, bool fetch_from_cache, ILibraryAccessContext context)
        {
            // fetch_from_cache is only forwarded. This class keeps no image cache of its own,
            // whatever UseCaching reports.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { uuid, fetch_from_cache, context });
        }

        string ILibraryAccess.ListWorkspaces(string prefix, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { prefix, context });
        }

        string ILibraryAccess.GetWorkspaceDisplayName(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        IEnumerable<WorkspaceRecipient> ILibraryAccess.GetWorkspaceRecipients(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        string ILibraryAccess.ListStreams(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        string ILibraryAccess.ListTools(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, context });
        }

        string ILibraryAccess.Process(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string parameters, string gpus, IImage image, ILibraryAccessContext context)
        {
            // Eight values are sent in declared order, with image just before context. The array
            // must stay aligned with the parameter list that the MethodBase describes; reordering
            // one without the other mismatches every value after the change.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, parameters, gpus, image, context });
        }

        IImage ILibraryAccess.SampleGetOverlayImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string options, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, viewKey, options, context });
        }

        IImage ILibraryAccess.SampleGetViewImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string format, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, viewKey, format, context });
        }

        string ILibraryAccess.LicenseGetInfo(ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { context });
        }

        string ILibraryAccess.LicenseRequestUpdate(ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { context });
        }

        void ILibraryAccess.LicenseApplyUpdate(string data, ILibraryAccessContext context)
        {
            // Void members call MakeRequest only for its effect and discard its result. Nothing
            // here catches exceptions, so any failure inside the requester reaches the caller
            // unchanged.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { data, context });
        }

        string ILibraryAccess.ListParameters(string parameter_path, int depth, ILibraryAccessContext context)
        {
            // depth is boxed as given, with no range check here, so zero or negative values are
            // forwarded unchanged.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { parameter_path, depth, context });
        }

        string ILibraryAccess.GetParameter(string parameter_path, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { parameter_path, context });
        }

        void ILibraryAccess.SetParameter(string parameter_path, string value, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { parameter_path, value, context });
        }

        /// <summary>
        /// Public instead of an explicit implementation, so it can be called on a LibraryAccess
        /// reference without a cast. It takes plain strings rather than WorkspaceName, StreamName
        /// and ToolName. When context is omitted, its null default is still placed in the array, so
        /// five values are always sent.
        /// </summary>
        public string GetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, ILibraryAccessContext context = null)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace_name, stream_name, tool_name, parameter_path, context });
        }

        public void SetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, string value, ILibraryAccessContext context = null)
        {
            // value is sent after parameter_path and before context, which is six values in total.
            // The same rule applies as for GetToolParameter: an omitted context still occupies the
            // last slot.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace_name, stream_name, tool_name, parameter_path, value, context });
        }

        void ILibraryAccess.RoiSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, IImage mask, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, mask, context });
        }

        void ILibraryAccess.RoiClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, context });
        }

        void ILibraryAccess.RoiAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IImage mask, ILibraryAccessContext context)
        {
            // Fourteen values are sent positionally. width and height are boxed uint values, and
            // the six doubles follow in exactly their declared order m00, m10, m01, m11, m02, m12.
            // mask and context come last.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, name, width, height, m00, m10, m01, m11, m02, m12, mask, context });
        }

        void ILibraryAccess.BlueCreateModel(WorkspaceName workspace, StreamName stream, ToolName tool, string name, UInt32 model_type, ILibraryAccessContext context)
        {
            // model_type is a UInt32 boxed and forwarded without validation.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, name, model_type, context });
        }

        void ILibraryAccess.BlueRenameModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, name, context });
        }

        void ILibraryAccess.BlueRemoveModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, context });
        }

        string ILibraryAccess.BlueListModels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        Stream ILibraryAccess.BlueExportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            // The exported Stream comes straight from the requester. This class keeps no reference
            // to it, so the caller holds the only local handle.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, context });
        }

        void ILibraryAccess.BlueImportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, Stream data, ILibraryAccessContext context)
        {
            // The data stream goes into the array untouched, so its current position and open
            // state are whatever the caller left them as.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, data, context });
        }

        void ILibraryAccess.ModelAddNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, context });
        }

        void ILibraryAccess.ModelRemoveNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int index, ILibraryAccessContext context)
        {
            // index is passed unchecked, and negative values are included as they are.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, index, context });
        }

        string ILibraryAccess.ModelListNodes(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, context });
        }

        string ILibraryAccess.LayoutModelListRegions(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, context });
        }

        void ILibraryAccess.LayoutModelAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string region_name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, region_name, context });
        }

        void ILibraryAccess.LayoutModelRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int region_index, ILibraryAccessContext context)
        {
            // Like ModelRemoveNode, this forwards the integer position without bounds checking.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, region_index, context });
        }

        void ILibraryAccess.CreateSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
            // No local record of created samples is kept. Pairing CreateSample with FreeSample is
            // left entirely to the caller and the requester.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, context });
        }

        void ILibraryAccess.FreeSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
            // Sends the same four values as CreateSample. Only the MethodBase differs, and that is
            // what distinguishes the two requests.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, context });
        }

        string ILibraryAccess.ListSamples(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, context });
        }

        string ILibraryAccess.GetSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, context });
        }

        void ILibraryAccess.SampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sample, image, context });
        }

        void ILibraryAccess.SampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, gpus, context });
        }

        public void ShareWorkspaceByEmail(WorkspaceName workspace, String targetUserEmail, WorkspacePermissions permission, ILibraryAccessContext context = null)
        {
            // permission is a WorkspacePermissions value boxed into the array. The email text is
            // not checked here, and an omitted context is sent as null.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, targetUserEmail, permission, context });
        }

        public void ShareWorkspaceByGroupName(WorkspaceName workspace, String groupName, WorkspacePermissions permission, ILibraryAccessContext context = null)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, groupName, permission, context });
        }

        public void UnshareWorkspaceByEmail(WorkspaceName workspace, String targetUserEmail, ILibraryAccessContext context = null)
        {
            // Unsharing sends no permission, so the array holds three values instead of the four
            // used by the share calls.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, targetUserEmail, context });
        }

        public void UnshareWorkspaceByGroupName(WorkspaceName workspace, String groupName, ILibraryAccessContext context = null)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, groupName, context });
        }

        Stream ILibraryAccess.RoiExport(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        void ILibraryAccess.RoiImport(WorkspaceName workspace, StreamName stream, ToolName tool, Stream data, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, data, context });
        }

        /// <summary>
        /// The body is empty. Disposing neither clears nor disposes the requester, so an instance
        /// used after Dispose still forwards calls.
        /// </summary>
        void IDisposable.Dispose()
        {
        }


        #endregion

        public void InitializeComputeDevices(int ComputeMode, string ComputeDevices, ILibraryAccessContext context = null)
        {
            // Declared outside the ILibraryAccess region and public. ComputeMode and
            // ComputeDevices are forwarded exactly as given, with the int boxed.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { ComputeMode, ComputeDevices, context });
        }
        public void StabilizeComputeDevices(int StabilizeMode, ILibraryAccessContext context = null)
        {
            // StabilizeMode is boxed and sent with context. No value is checked locally.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { StabilizeMode, context });
        }
        public void OptimizedGPUMemory(ulong MemorySize, ILibraryAccessContext context = null)
        {
            // MemorySize is boxed as a ulong, so the requester receives the full 64-bit value.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { MemorySize, context });
        }

        public string ExecCommand(string commandName, string arguments, ILibraryAccessContext context = null)
        {
            // Returns the requester's result converted to string.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { commandName, arguments, context });
        }


        public byte[] ExecCommandGetByte(String commandName, String arguments, ILibraryAccessContext context = null)
        {
            // Takes the same arguments as ExecCommand but returns a byte array. The two requests
            // differ only in the MethodBase sent and the conversion applied at the return.
            return libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { commandName, arguments, context });
        }


        void ILibraryAccess.UnlockWorkspacesAndRemoveClient(ILibraryAccessContext context)
        {
            // Sends only the context and returns nothing, like the other void members.
            libraryAccessRequester.MakeRequest(isTraining, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { context });
        }



    }
}
