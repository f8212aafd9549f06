using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Linq;
using BeldeVia;
using BeldeVia.Local.Properties;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Local
{
    /// <summary>
    /// Abstract class defining the API to access the library. Derive from this class to implement a custom LibraryAccess,
    /// e.g. to implement caching or other operation modes.
    /// </summary>
    public abstract class LibraryAccess : ILibraryAccess, IDisposable
    {
        /// <summary>
        /// Workspace manager used by derived implementations
        /// </summary>
        protected IWorkspaceManager WorkspaceManager { get; set; }

        /// <summary>
        /// Every derived class reports caching as on. This is an explicit, non-virtual interface
        /// implementation, so an override cannot change it.
        /// </summary>
        bool ILibraryAccess.UseCaching => true;

        internal void GlobalConfig(string options)
        {
            Library.Check(Library.raltefen_global_config(options));
        }

        internal void OptimizedGPUMemory(UInt64 MemorySize)
        {
            Library.Check(Library.raltefen_optimized_gpu_memory(MemorySize));
        }

        internal static void InitBuffer(IntPtr buffer)
        {
            // The return code is tested here rather than through Library.Check. Any non-zero value
            // throws, and the message ends with the numeric code only.
            var result = Library.raltefen_init_buffer(buffer);
            if (result != 0)
                throw new Exception(Resources.CannotInitBufferErrorCodeIs + result);
        }

        internal static void FreeBuffer(IntPtr buffer)
        {
            // When no native library is loaded, the free call is skipped. Freeing after unload
            // then does nothing and reports no error, instead of calling into a library that is
            // gone.
            if (Library.Handle != IntPtr.Zero)
                Library.Check(Library.raltefen_free_buffer(buffer));
        }

        internal static void InitImage(IntPtr image)
        {
            Library.Check(Library.raltefen_init_image(image));
        }

        internal static void CreateImage(IntPtr image, uint width, uint height, uint step, ImageChannelDepth channel_depth, IntPtr ch0, IntPtr ch1 = default, IntPtr ch2 = default, IntPtr ch3 = default)
        {
            // Channels that are not given stay IntPtr.Zero. The channel depth enum is passed as
            // its UInt32 value, and the image handle is the last native argument.
            Library.Check(Library.raltefen_create_image(width, height, step, (UInt32)channel_depth, ch0, ch1, ch2, ch3, image));
        }

        /// <summary>
        /// Creates planar image
        /// </summary>
        /// <param name="image"></param>
        /// <param name="channel_step"></param>
        /// <param name="ch0"></param>
        /// <param name="ch1"></param>
        /// <param name="ch2"></param>
        /// <param name="ch3"></param>
        public static void CreatePlanarImage(IntPtr image, uint channel_step, IntPtr ch0, IntPtr ch1 = default, IntPtr ch2 = default, IntPtr ch3 = default)
        {
            // Unlike raltefen_create_image, this native call takes the image handle first and the
            // channel step last.
            Library.Check(Library.raltefen_create_planar_image(image, ch0, ch1, ch2, ch3, channel_step));
        }

        internal static void FreeImage(IntPtr image)
        {
            // Same rule as FreeBuffer: no native library loaded means no call and no error.
            if (Library.Handle != IntPtr.Zero)
                Library.Check(Library.raltefen_free_image(image));
        }

        internal static void ErrorMessage(uint errorCode, Buffer buffer)
        {
            // A failure to get the message text throws a fixed resource text. Nothing from the
            // native side is added to it, and Library.Check is not used on this path.
            if (Library.raltefen_get_error_message(errorCode, buffer.Ptr) != 0)
                throw new Exception(Resources.Error_FailedToGetErrorMessage);
        }

        /// <summary>
        /// Fixed once per instance, when the field is initialized. Every log path this instance
        /// builds uses the same base. Another instance gets its own name and so cannot find this
        /// instance's files through GetLogMessages. The format follows "yyyyMMdd_HHmmss" in local
        /// time and is lowercased. A process named "Inspector" gives "inspector_" followed by that
        /// stamp. Two instances created within the same second in one process get the same base.
        /// </summary>
        private string logFileNameBase = (System.Diagnostics.Process.GetCurrentProcess().ProcessName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")).ToLower();

        /// <summary>
        /// Sets the debug output file path
        /// </summary>
        /// <param name="sink">Type of logging sink</param>
        /// <param name="filePath">Path to log file</param>
        public static void DebugInfos(DebugSink sink, string filePath)
        {
            // The sink flags are passed as their UInt32 value.
            Library.Check(Library.raltefen_debug_infos((UInt32)sink, filePath));
        }

        /// <summary>
        /// Runtime workspace path to be used by an installer run in service mode
        /// </summary>
        protected string ServiceRuntimeWorkspacePath
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                var version = new Version();
                // Same layout as LogPath, but the last folder is "runtime_workspaces" and the
                // minor number is taken from the executing assembly's version. Indexing with 0
                // throws if the assembly has no AssemblyCompanyAttribute.
                string raltefenDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ((AssemblyCompanyAttribute)(assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0])).Company, string.Format("{0} {1}.{2}", version.ProductPathForVPDL, version.BrandMajor, assembly.GetName().Version.Minor), "runtime_workspaces");

                try
                {
                    // Directory.CreateDirectory also creates the company and product folders when
                    // they are missing, and does nothing for a folder that already exists.
                    if (!Directory.Exists(raltefenDataDir))
                        Directory.CreateDirectory(raltefenDataDir);
                }
                catch (Exception e)
                {
                    // Any failure, such as missing access rights or an invalid path, reaches the
                    // caller as a plain Exception that carries only the original message. The
                    // original exception type and stack trace are not kept, so callers cannot
                    // catch IOException or UnauthorizedAccessException here.
                    throw new Exception(e.Message);
                }

                return raltefenDataDir;
            }
        }

        private string LogPath
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Index 0 throws IndexOutOfRangeException if the executing assembly carries no
                // AssemblyCompanyAttribute. The same applies to AssemblyProductAttribute on the
                // next line.
                var company = ((AssemblyCompanyAttribute)(assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0])).Company;
                var product = ((AssemblyProductAttribute)(assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product;
                var version = new Version();
                // Rebuilt on every read. The attributes are read again and the folder is created
                // if it is missing. The folder lies below ApplicationData, then the company, then
                // "<ProductPathForVPDL> <BrandMajor>.<Minor>", then "logs". With BrandMajor 3 and
                // Minor 2 the middle part reads "<ProductPathForVPDL> 3.2". Here the minor part
                // comes from the Version type, not from the assembly.
                string raltefenDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company, string.Format("{0} {1}.{2}", version.ProductPathForVPDL, version.BrandMajor, version.Minor), "logs");

                try
                {
                    if (!Directory.Exists(raltefenDataDir))
                        Directory.CreateDirectory(raltefenDataDir);
                }
                catch (Exception e)
                {
                    // Same as in ServiceRuntimeWorkspacePath: only the message of the original
                    // exception is passed on.
                    throw new Exception(e.Message);
                }

                return raltefenDataDir;
            }
        }

        private string LogFileName
        {
            get
            {
                // For example, "inspector_<stamp>.log".
                return logFileNameBase + ".log";
            }
        }

        private string LogDebugFileName
        {
            get
            {
                // For example, "inspector_<stamp>.debug.log". It sits in the same folder as the
                // plain log.
                return logFileNameBase + ".debug.log";
            }
        }

        /// <param name="CudaMode">
        /// 0 = CUDA is disabled, 1 = CUDA runs on specific GPUs as
        /// defined in CudaDeviceMask, 2 = get GPU preference from
        /// Windows, 3 = highest flops GPU, 4 = highest memory GPU
        /// </param>
        /// <param name="CudaDevices">
        /// A combination of flags that define which GPUs RALTEFEN shall use.
        /// Value 1 indicates the first GPU, 2 the second GPU, and so forth. For instance:
        /// CudaDeviceMask = 3 (1 | 2) for the first and the second GPU
        /// CudaDeviceMask = 6 (2 | 4) for the second and the third GPU
        /// CudaDeviceMask = 5 (1 | 4) for the first and the third GPU
        /// To obtain the correct flags you may use the function ListComputeDevices.
        /// </param>
        /// <param name="activateDebugLogging">Additional debug logging should be done</param>
        public void Initialize(int CudaMode, string CudaDevices, bool activateDebugLogging, CudaLoadMode cudaLoadMode)
        {
            // Select library log file
            DebugInfos(DebugSink.File, Path.Combine(LogPath, LogFileName));
            // Only the file name is printed. The full folder comes from LogPath.
            System.Console.WriteLine("Logging library messages to '{0}'", LogFileName);

            if (activateDebugLogging)
            {
                // The sink flags are combined with '|', so DebugSink is used as a bit set. The
                // debug file shares the instance's base name and ends in ".debug.log".
                DebugInfos(DebugSink.File | DebugSink.Debug, Path.Combine(LogPath, LogDebugFileName));
                System.Console.WriteLine("Logging library debug messages to '{0}'", LogDebugFileName);
            }

            // The load mode enum is passed as its int value. Initialization starts only after both
            // log selections are done.
            Library.Check(Library.raltefen_initialize2(CudaMode, CudaDevices, (int)cudaLoadMode));
        }

        /// <summary>
        /// Deinitializes the RALTEFEN framework.
        /// </summary>
        public void Deinitialize()
        {
            // The debug sink is reset before raltefen_deinitialize, while the native library is
            // still initialized.
            DebugInfos(DebugSink.Debug, "");
            Library.Check(Library.raltefen_deinitialize());
        }

        /// <summary>
        /// Initializes the compute devices.
        /// </summary>
        /// <param name="ComputeMode">
        /// 1 = Optimize stability,
        /// 2 = Optimize speed,
        /// 3 = Optimize speed and stability,
        /// 4 = Optimize speed with extra work space,
        /// 5 = Optimize for stable default setting
        /// </param>
        /// <param name="ComputeDevices">
        /// A combination of flags that define which GPUs RALTEFEN shall use.
        /// Value 1 indicates the first GPU, 2 the second GPU, and so forth. For instance:
        /// CudaDeviceMask = 3 (1 | 2) for the first and the second GPU
        /// CudaDeviceMask = 6 (2 | 4) for the second and the third GPU
        /// CudaDeviceMask = 5 (1 | 4) for the first and the third GPU
        /// To obtain the correct flags you may use the function ListComputeDevices.
        /// </param>
        public void InitializeComputeDevices(int ComputeMode, string ComputeDevices, ILibraryAccessContext context = null)
        {
            // The context parameter is not used. Mode and device string go to the native call
            // unchanged.
            Library.Check(Library.raltefen_initialize_compute_device(ComputeMode, ComputeDevices));
        }

        /// <summary>
        /// This function stabilizes the compute devices using the given mode.
        /// </summary>
        /// <param name="StabilizeMode">
        /// 0 = No stabilization,
        /// 1 = Stabilize engines,
        /// 2 = Stabilize synchronization,
        /// 3 = Stabilize all
        /// </param>
        public void StabilizeComputeDevices(int StabilizeMode, ILibraryAccessContext context = null)
        {
            // The context parameter is not used.
            Library.Check(Library.raltefen_stabilize_compute_device(StabilizeMode));
        }

        /// <summary>
        /// This function executes a special command.
        /// </summary>
        /// <param name="commandName">Name of the command to execute</param>
        /// <param name="arguments">Command arguments (json string)</param>
        /// <returns></returns>
        public string ExecCommand(string commandName, string arguments, ILibraryAccessContext context = null)
        {
            // The result is taken out with ToString while the buffer is still alive. The using
            // block then releases the native buffer.
            using (var output = new Buffer(true))
            {
                Library.Check(Library.raltefen_execute_command(commandName, arguments, output.Ptr));
                return output.ToString();
            }
        }

        /// <summary>
        /// This function executes a special command.
        /// </summary>
        /// <param name="commandName">Name of the command to execute</param>
        /// <param name="arguments">Command arguments (json string)</param>
        /// <returns></returns>
        public byte[] ExecCommandGetByte(string commandName, string arguments, ILibraryAccessContext context = null)
        {
            using (var output = new Buffer(true))
            {
                Library.Check(Library.raltefen_execute_command(commandName, arguments, output.Ptr));
                // The bytes are taken out with ToArray while the buffer is still alive, before the
                // using block releases it.
                return output.ToArray();
            }
        }

        string ILibraryAccess.ListComputeDevices(ILibraryAccessContext context = null)
        {
            using (var devices = new Buffer(true))
            {
                // The device list comes back as text from the native buffer. It is read before the
                // buffer is released.
                Library.Check(Library.raltefen_list_compute_devices(devices.Ptr));
                return devices.ToString();
            }
        }

        /// <summary>
        /// Sends the caller's log data to the native library and returns a new stream that keeps
        /// only message lines. The input stream is read from its current position to its end and is
        /// not closed here, so the caller still owns it. If it is already at its end, an empty
        /// buffer is passed on. The whole input is held in memory twice, once in the MemoryStream
        /// and once in the transfer buffer, so large logs cost memory in proportion to their size.
        /// </summary>
        Stream ILibraryAccess.ReadLogMessages(Stream stream, ILibraryAccessContext context = null)
        {
            using (var bufferTransfer = new Buffer(false))
            using (var bufferReceive = new Buffer(true))
            using (var msInTransfer = new MemoryStream()) // memorystream for bufferTransfer
            {
                // Copies from the current position only. A caller that has already read part of
                // the stream must rewind it first, or the skipped part is never passed on.
                stream.CopyTo(msInTransfer);
                // Copies the input into the transfer buffer, which the native call reads.
                bufferTransfer.SetData(msInTransfer.ToArray());

                // The native call fills bufferReceive with text. Everything after this line works
                // on that text, not on the original input.
                Library.Check(Library.raltefen_read_debug_infos(bufferTransfer.Ptr, bufferReceive.Ptr));

                // The returned MemoryStream now belongs to the caller. It must stay open after
                // this method, so it is not wrapped in a using block.
                var res = new MemoryStream();
                // The writer is deliberately not disposed, because disposing it would also close
                // res before the caller could read it. It writes UTF-8 without a byte order mark.
                var writer = new StreamWriter(res);

                var rdr = new StringReader(bufferReceive.ToString());
                string line;
                // Each line is trimmed first. A line that contains '<' is cut so it starts at the
                // first '<'. A line without '<' but with '#' is kept whole. Every other line,
                // including blank ones, is dropped. For example, "  12 info <msg a/>" becomes
                // "<msg a/>", "# section" is kept as is, and "plain text" is removed.
                while ((line = rdr.ReadLine()) != null)
                {
                    line = line.Trim();

                    // Keep messages starting at '<'
                    var start = line.IndexOf("<");
                    if (start >= 0)
                    {
                        line = line.Substring(start);
                        writer.WriteLine(line);
                    }
                    else
                    {
                        // Keep lines containing '#' as they are
                        start = line.IndexOf('#');
                        if (start >= 0)
                            writer.WriteLine(line);
                    }
                }

                // Without this flush the writer's internal buffer would not reach res, and the
                // caller could get an empty or cut-off stream.
                writer.Flush();
                // Rewinds so the caller reads from the first kept line instead of from the end of
                // what was written.
                res.Position = 0;

                return res;
            }
        }

        Stream ILibraryAccess.GetLogMessages(bool debugMessages, ILibraryAccessContext context = null)
        {
            return GetLogMessages(debugMessages, context);
        }

        /// <summary>
        /// Without debug messages, the open FileStream of the plain log is returned as is and the
        /// caller must dispose it. With debug messages, the debug log is filtered through
        /// ReadLogMessages into a separate MemoryStream. Either way the file must already exist:
        /// FileMode.Open throws FileNotFoundException if Initialize was not run on this instance,
        /// or if debug logging was not switched on.
        /// </summary>
        protected virtual Stream GetLogMessages(bool debugMessages, ILibraryAccessContext context = null)
        {
            if (!debugMessages)
            {
                // FileShare.ReadWrite lets the file be opened while the native library still holds
                // it open for writing. The returned stream shows the file as it is, with no
                // filtering.
                var fileStream = new FileStream(Path.Combine(LogPath, LogFileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                return fileStream;
            }
            else
            {
                // The file stream can be disposed when this block ends, because ReadLogMessages
                // has already copied its content into a new MemoryStream before it returns.
                using (var debugFileStream = new FileStream(Path.Combine(LogPath, LogDebugFileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The debug log path is always passed a null context.
                    return ((ILibraryAccess)this).ReadLogMessages(debugFileStream, null);
                }
            }
        }

        IImage ILibraryAccess.ResourceGetImage(string uuid, bool fetch_from_cache = true, ILibraryAccessContext context = null)
        {
            using (var image = new LibraryImage(ImageFormat.Invalid))
            {
                // The bool is passed to the native call as 1 or 0.
                Library.Check(Library.raltefen_resource_get_image(uuid, image.Ptr));
                return image.GetImage();
            }
        }

        string ILibraryAccess.Version(ILibraryAccessContext context = null)
        {
            return Version();
        }

        /// <summary>
        /// Usable without an instance. The explicit interface member forwards here and ignores the
        /// context.
        /// </summary>
        public static string Version()
        {
            // ensure that library is loaded
            Library.Load(GpuMode.NoSupport);

            using (Buffer buffer = new Buffer(true))
            {
                Library.Check(Library.raltefen_version(buffer.Ptr));
                return buffer.ToString();
            }
        }

        string ILibraryAccess.LicenseGetInfo(ILibraryAccessContext context = null)
        {
            using (Buffer buffer = new Buffer(true))
            {
                Library.Check(Library.raltefen_license_get_info(buffer.Ptr));
                return buffer.ToString();
            }
        }

        string ILibraryAccess.ListWorkspaces(string prefix = "", ILibraryAccessContext context = null)
        {
            return ListWorkspaces(prefix, context);
        }

        string ILibraryAccess.GetWorkspaceDisplayName(WorkspaceName workspace, ILibraryAccessContext context = null)
        {
            return GetWorkspaceDisplayName(workspace, context);
        }

        /// <summary>
        /// Returns null when the workspace is null. Derived classes may override this to return a
        /// richer display name.
        /// </summary>
        protected virtual string GetWorkspaceDisplayName(WorkspaceName workspace, ILibraryAccessContext context = null)
        {
            // default only workspace name
            return workspace?.Name;
        }

        IEnumerable<WorkspaceRecipient> ILibraryAccess.GetWorkspaceRecipients(WorkspaceName workspace, ILibraryAccessContext context = null)
        {
            return GetWorkspaceRecipients(workspace, context);
        }

        /// <summary>
        /// Sharing is not supported by default. A derived class that offers sharing must override
        /// this and the four Share/Unshare methods, which all throw the same NotSupportedException.
        /// </summary>
        protected virtual IEnumerable<WorkspaceRecipient> GetWorkspaceRecipients(WorkspaceName workspace, ILibraryAccessContext context = null)
        {
            // default not supported
            throw new NotSupportedException(Resources.WorkspaceSharingIsOnlySupportedInCloudMode);
        }

        string ILibraryAccess.ListStreams(WorkspaceName workspace, ILibraryAccessContext context = null)
        {
            return ListStreams(workspace, context);
        }

        string ILibraryAccess.ListTools(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null)
        {
            return ListTools(workspace, stream, context);
        }

        string ILibraryAccess.Process(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string parameters, string gpus, IImage image, ILibraryAccessContext context = null)
        {
            // The caller's context is not forwarded. The back end always receives null here.
            return Process(workspace, stream, tool, sample, parameters, gpus, image, null);
        }

        IImage ILibraryAccess.SampleGetOverlayImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string options, ILibraryAccessContext context = null)
        {
            // The context is replaced by null before the call reaches the back end.
            return SampleGetOverlayImage(workspace, stream, tool, viewKey, options, null);
        }

        IImage ILibraryAccess.SampleGetViewImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string format, ILibraryAccessContext context = null)
        {
            // The context is replaced by null before the call reaches the back end.
            return SampleGetViewImage(workspace, stream, tool, viewKey, format, null);
        }

        string ILibraryAccess.LicenseRequestUpdate(ILibraryAccessContext context = null)
        {
            using (Buffer buffer = new Buffer(true))
            {
                Library.Check(Library.raltefen_license_request_update(buffer.Ptr));
                return buffer.ToString();
            }
        }

        void ILibraryAccess.LicenseApplyUpdate(string data, ILibraryAccessContext context = null)
        {
            Library.Check(Library.raltefen_license_apply_update(data));
        }

        /// <summary>
        /// Releases nothing. Disposing does not call Deinitialize, so the native engine stays
        /// initialized until Deinitialize runs.
        /// </summary>
        public void Dispose()
        { }

        string ILibraryAccess.ListParameters(string parameter_path, int depth, ILibraryAccessContext context = null)
        {
            return ListParameters(parameter_path, depth, context);
        }

        string ILibraryAccess.GetParameter(string parameter_path, ILibraryAccessContext context = null)
        {
            return GetParameter(parameter_path, context);
        }

        void ILibraryAccess.SetParameter(string parameter_path, string value, ILibraryAccessContext context = null)
        {
            SetParameter(parameter_path, value, context);
        }

        string ILibraryAccess.GetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, ILibraryAccessContext context = null)
        {
            return GetToolParameter(workspace_name, stream_name, tool_name, parameter_path, context);
        }

        void ILibraryAccess.SetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, string value, ILibraryAccessContext context = null)
        {
            SetToolParameter(workspace_name, stream_name, tool_name, parameter_path, value, context);
        }

        void ILibraryAccess.RoiSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, IImage mask, ILibraryAccessContext context = null)
        {
            RoiSetMask(workspace, stream, tool, mask, context);
        }

        void ILibraryAccess.RoiClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, ILibraryAccessContext context = null)
        {
            RoiClearViews(workspace, stream, tool, sample, context);
        }

        void ILibraryAccess.RoiAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IImage mask, ILibraryAccessContext context = null)
        {
            // Only a null name is rejected, and this happens before the back end is reached. An
            // empty string is passed through as is.
            if (name == null)
                throw new InvalidOperationException(Resources.SampleNameCannotBeNull);

            RoiAddView(workspace, stream, tool, name, width, height, m00, m10, m01, m11, m02, m12, mask, context);
        }

        Stream ILibraryAccess.RoiExport(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null)
        {
            return RoiExport(workspace, stream, tool, context);
        }

        void ILibraryAccess.RoiImport(WorkspaceName workspace, StreamName stream, ToolName tool, Stream data, ILibraryAccessContext context = null)
        {
            RoiImport(workspace, stream, tool, data, context);
        }

        string ILibraryAccess.BlueListModels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null)
        {
            return BlueListModels(workspace, stream, tool, context);
        }

        Stream ILibraryAccess.BlueExportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
        {
            return BlueExportModel(workspace, stream, tool, model_name, context);
        }

        /// <summary>
        /// Among the model calls, this is the only one marked with write access to the workspace.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ILibraryAccess.BlueImportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, Stream data, ILibraryAccessContext context = null)
        {
            BlueImportModel(workspace, stream, tool, model_name, data, context);
        }

        void ILibraryAccess.BlueCreateModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, uint model_type, ILibraryAccessContext context = null)
        {
            BlueCreateModel(workspace, stream, tool, model_name, model_type, context);
        }

        void ILibraryAccess.BlueRenameModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string new_name, ILibraryAccessContext context = null)
        {
            BlueRenameModel(workspace, stream, tool, model_name, new_name, context);
        }

        void ILibraryAccess.BlueRemoveModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
        {
            BlueRemoveModel(workspace, stream, tool, model_name, context);
        }

        void ILibraryAccess.ModelAddNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
        {
            ModelAddNode(workspace, stream, tool, model_name, context);
        }

        void ILibraryAccess.ModelRemoveNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int index, ILibraryAccessContext context = null)
        {
            ModelRemoveNode(workspace, stream, tool, model_name, index, context);
        }

        string ILibraryAccess.ModelListNodes(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
        {
            return ModelListNodes(workspace, stream, tool, model_name, context);
        }

        string ILibraryAccess.LayoutModelListRegions(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
        {
            return LayoutModelListRegions(workspace, stream, tool, model_name, context);
        }

        void ILibraryAccess.LayoutModelAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string region_name, ILibraryAccessContext context = null)
        {
            LayoutModelAddRegion(workspace, stream, tool, model_name, region_name, context);
        }

        void ILibraryAccess.LayoutModelRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int region_index, ILibraryAccessContext context = null)
        {
            LayoutModelRemoveRegion(workspace, stream, tool, model_name, region_index, context);
        }

        void ILibraryAccess.CreateSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
        {
            // The context is replaced by null before the call reaches the back end.
            CreateSample(workspace, stream, sample, null);
        }

        void ILibraryAccess.FreeSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
        {
            // Samples are only freed while the native library is loaded, so releasing a sample
            // after unload is a silent no-op. The back end also gets a null context here.
            if (Library.Handle != IntPtr.Zero)
                FreeSample(workspace, stream, sample, null);
        }

        string ILibraryAccess.GetSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
        {
            return GetSample(workspace, stream, sample, context);
        }

        void ILibraryAccess.SampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context = null)
        {
            SampleAddImage(workspace, stream, sample, image, context);
        }

        void ILibraryAccess.SampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context = null)
        {
            SampleProcess(workspace, stream, tool, sample, gpus, context);
        }   

        void ILibraryAccess.ShareWorkspaceByEmail(WorkspaceName workspace, string targetUserEmail, WorkspacePermissions permission, ILibraryAccessContext context = null)
        {
            ShareWorkspaceByEmail(workspace, targetUserEmail, permission, context);
        }

        protected virtual void ShareWorkspaceByEmail(WorkspaceName workspace, string targetUserEmail, WorkspacePermissions permission, ILibraryAccessContext context = null)
        {
            // Thrown by default. Only an override can provide sharing.
            throw new NotSupportedException(Resources.WorkspaceSharingIsOnlySupportedInCloudMode);
        }

        void ILibraryAccess.ShareWorkspaceByGroupName(WorkspaceName workspace, string groupName, WorkspacePermissions permission, ILibraryAccessContext context = null)
        {
            ShareWorkspaceByGroupName(workspace, groupName, permission, context);
        }

        protected virtual void ShareWorkspaceByGroupName(WorkspaceName workspace, string groupName, WorkspacePermissions permission, ILibraryAccessContext context = null)
        {
            // Thrown by default. Only an override can provide sharing.
            throw new NotSupportedException(Resources.WorkspaceSharingIsOnlySupportedInCloudMode);
        }

        void ILibraryAccess.UnshareWorkspaceByEmail(WorkspaceName workspace, string targetUserEmail, ILibraryAccessContext context = null)
        {
            UnshareWorkspaceByEmail(workspace, targetUserEmail, context);
        }

        protected virtual void UnshareWorkspaceByEmail(WorkspaceName workspace, string targetUserEmail, ILibraryAccessContext context = null)
        {
            // Thrown by default. Only an override can provide sharing.
            throw new NotSupportedException(Resources.WorkspaceSharingIsOnlySupportedInCloudMode);
        }

        void ILibraryAccess.UnshareWorkspaceByGroupName(WorkspaceName workspace, string groupName, ILibraryAccessContext context = null)
        {
            UnshareWorkspaceByGroupName(workspace, groupName, context);
        }

        protected virtual void UnshareWorkspaceByGroupName(WorkspaceName workspace, string groupName, ILibraryAccessContext context = null)
        {
            // Thrown by default. Only an override can provide sharing.
            throw new NotSupportedException(Resources.WorkspaceSharingIsOnlySupportedInCloudMode);
        }

        string ILibraryAccess.ListSamples(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null)
        {
            return ListSamples(workspace, stream, context);
        }

        /// <summary>
        /// Returns the available workspaces converted in JSON format (abstract function).
        /// </summary>
        /// <param name="prefix">Prefix of the workspace names to list.</param>
        /// <returns>Workspaces converted in JSON format.</returns>
        protected abstract string ListWorkspaces(string prefix = "", ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the available steams converted in JSON format.
        /// (abstract function).
        /// </summary>
        /// <returns>Streams converted in JSON format.</returns>
        protected abstract string ListStreams(WorkspaceName workspace, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the available tools converted in JSON format.
        /// (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace to open.</param>
        /// <param name="stream">Name of the stream to open.</param>
        /// <returns>Tools converted in JSON format.</returns>
        protected abstract string ListTools(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null);

        /// <summary>
        /// Analyzes an image using the specified workspace, stream and tool.
        /// (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace to load.</param>
        /// <param name="stream">Name of the stream to select.</param>
        /// <param name="tool">Name of the tool to select.</param>
        /// <param name="sample">Name of the sample to open.</param>
        /// <param name="parameters">Processing parameters.</param>
        /// <param name="gpus">GPUs to use.</param>
        /// <param name="image">Input image.</param>
        /// <returns>Results of the analysis.</returns>
        protected abstract string Process(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string parameters, string gpus, IImage image, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the overlay image in PNG format.
        /// (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace to open.</param>
        /// <param name="stream">Name of the stream to open.</param>
        /// <param name="tool">Name of the tool to open.</param>
        /// <param name="viewKey">Key to identify the view.</param>
        /// <param name="options">Additional options to configure adding the label</param>
        protected abstract IImage SampleGetOverlayImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string options, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the view image in a specified format.
        /// </summary>
        /// <param name="workspace">Name of the workspace to open.</param>
        /// <param name="stream">Name of the stream to open.</param>
        /// <param name="tool">Name of the tool to open.</param>
        /// <param name="viewKey">Key to identify the view.</param>
        /// <param name="format">Format of output image data ("png" or "bmp").</param>
        /// <returns>The image.</returns>
        protected abstract IImage SampleGetViewImage(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, string format, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the parameters (abstract function).
        /// </summary>
        /// <param name="paramater_path">
        /// The paramater path starts by the 'workspace:' and following the
        /// recipe file, tool 1 'tool:', tool 2 'tool:', etc.
        /// </param>
        /// <param name="depth">
        /// Number indicating after how many nodes parameters will no longer
        /// be requested.  For depth = 0 only the values of the parameters
        /// are requested.
        /// Default value is 0.
        /// </param>
        /// <returns>Parameters converted to JSON string.</returns>
        protected abstract string ListParameters(string paramater_path, int depth, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the value of a parameter (abstract function).
        /// </summary>
        /// <param name="parameter_path">
        /// Path of the parameter as well as the parameter name.
        /// </param>
        /// <returns>Returns the value of the parameter.</returns>
        protected abstract string GetParameter(string parameter_path, ILibraryAccessContext context = null);

        /// <summary>
        /// Sets the value of a parameter (abstract function).
        /// </summary>
        /// <param name="parameter_path">
        /// Path of the paramater as well as the parameter name.
        /// </param>
        /// <param name="value">Value of the parameter.</param>
        protected abstract void SetParameter(string parameter_path, string value, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the value of a tool parameter (abstract function).
        /// </summary>
        /// <param name="workspace_name">Name of the workspace.</param>
        /// <param name="stream_name">Name of the stream.</param>
        /// <param name="tool_name">Name of the tool.</param>
        /// <param name="parameter_path">
        /// Path of the parameter as well as the parameter name.
        /// </param>
        /// <returns></returns>
        protected abstract string GetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, ILibraryAccessContext context = null);

        /// <summary>
        /// Sets the value of a tool parameter (abstract function).
        /// </summary>
        /// <param name="workspace_name">Name of the workspace.</param>
        /// <param name="stream_name">Name of the stream.</param>
        /// <param name="tool_name">Name of the tool.</param>
        /// <param name="parameter_path">
        /// Path of the parameter as well as the parameter name.
        /// </param>
        /// <param name="value">Value of the parameter.</param>
        protected abstract void SetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, string value, ILibraryAccessContext context = null);

        /// <summary>
        /// Sets global ROI to the tool (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="mask">Image mask .</param>
        protected abstract void RoiSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, IImage mask, ILibraryAccessContext context = null);

        /// <summary>
        /// Clears views in the tool (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool name.</param>
        /// <param name="sample">Name of the sample.</param>
        protected abstract void RoiClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, ILibraryAccessContext context = null);

        /// <summary>
        /// Adds a new view to the ROI of the tool (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool name.</param>
        /// <param name="name">Name of the sample.</param>
        /// <param name="width">Width of the ROI view.</param>
        /// <param name="height">Height of the ROI view.</param>
        /// <param name="m00">First position of a view transformation matrix.</param>
        /// <param name="m10">Second position of a view transformation matrix.</param>
        /// <param name="m01">Third position of a view transformation matrix.</param>
        /// <param name="m11">Fourth position of a view transformation matrix.</param>
        /// <param name="m02">Fifth position of a view transformation matrix.</param>
        /// <param name="m12">Sixth position of a view transformation matrix.</param>
        /// <param name="mask">Image mask.</param>
        protected abstract void RoiAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IImage mask, ILibraryAccessContext context = null);

        /// <summary>
        /// Export roi and returns an image stream (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <returns>The exported ROI data.</returns>
        protected abstract Stream RoiExport(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// Imports ROI from an exported file (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="data">Stream to import ROI from.</param>
        protected abstract void RoiImport(WorkspaceName workspace, StreamName stream, ToolName tool, Stream data, ILibraryAccessContext context = null);

        /// <summary>
        /// Creates a blue model using a name.
        /// </summary>
        /// <param name="workspace">Name of the workspace to load.</param>
        /// <param name="stream">Name of the stream to load.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        /// <param name="model_type">
        /// Blue model type launched with the analyze command:
        /// Tool.BlueClassifier (0),
        /// Tool.BlueOcv (1),
        /// Tool.BlueOcr (2),
        /// Tool.BlueOcvClassifier (3),
        /// Tool.BlueKeypoints (4),
        /// Tool.BlueSegmenter (5).
        /// </param>
        protected abstract void BlueCreateModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, uint model_type, ILibraryAccessContext context = null);

        /// <summary>
        /// Renames a blue model using current name (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace to load.</param>
        /// <param name="stream">Name of the stream to load.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Current blue model name.</param>
        /// <param name="new_name">New blue model name.</param>
        protected abstract void BlueRenameModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string new_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Removes a blue model using a name (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        protected abstract void BlueRemoveModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the available blue models for the specified tool
        /// (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <returns>Returns the available blue models.</returns>
        protected abstract string BlueListModels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// Exports a blue model (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        protected abstract Stream BlueExportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Imports a blue model from a stream (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        /// <param name="data">Stream to import blue model from.</param>
        protected abstract void BlueImportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, Stream data, ILibraryAccessContext context = null);

        /// <summary>
        /// Add a node in the blue model (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        protected abstract void ModelAddNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Removes a node from the blue model (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        /// <param name="index">Node index.</param>
        protected abstract void ModelRemoveNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int index, ILibraryAccessContext context = null);

        /// <summary>
        /// Lists nodes from the blue model in JSON format (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        protected abstract string ModelListNodes(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Lists regions from the layout blue model in JSON format (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        protected abstract string LayoutModelListRegions(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Add region to the layout blue model (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        /// <param name="region_name">Layout Region Name</param>
        protected abstract void LayoutModelAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string region_name, ILibraryAccessContext context = null);

        /// <summary>
        /// Removes a region from the layout blue model (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="model_name">Blue model name.</param>
        /// <param name="region_index">Region index.</param>
        protected abstract void LayoutModelRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int region_index, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the currently selected sample (abstract function).
        /// </summary>
        protected abstract string GetSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        /// <summary>
        /// Creates a sample (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="sample">Name of the sample.</param>
        protected abstract void CreateSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        /// <summary>
        /// Frees a sample (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="sample">Name of the sample.</param>
        protected abstract void FreeSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns the available samples (abstract function).
        /// </summary>
        protected abstract string ListSamples(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null);

        /// <summary>
        /// Adds an image to a sample (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="sample">Name of the sample.</param>
        /// <param name="image">Input image.</param>
        protected abstract void SampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context = null);

        /// <summary>
        /// Process a sample (abstract function).
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="stream">Name of the stream.</param>
        /// <param name="tool">Name of the tool.</param>
        /// <param name="sample">Name of the sample.</param>
        /// <param name="gpus">GPUs (used for hw limitation).</param>
        protected abstract void SampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context = null);

        /// <summary>
        /// Request unlocking workspaces in this client.
        /// </summary>
        void ILibraryAccess.UnlockWorkspacesAndRemoveClient(ILibraryAccessContext context = null)
        {
            // Forwards to the virtual method, which does nothing unless a derived class overrides
            // it.
            UnlockWorkspacesAndRemoveClient(context);
        }

        /// <summary>
        /// Request unlocking workspaces in this client (virtual function).
        /// </summary>
        protected virtual void UnlockWorkspacesAndRemoveClient(ILibraryAccessContext context = null)
        {
            // default: nothing to do
        }

        /// <summary>
        /// Initializes the compute devices.
        /// </summary>
        /// <param name="ComputeMode">
        /// 1 = Optimize stability,
        /// 2 = Optimize speed,
        /// 3 = Optimize speed and stability,
        /// 4 = Optimize speed with extra work space,
        /// 5 = Optimize for stable default setting
        /// </param>
        /// <param name="ComputeDevices">
        /// A combination of flags that define which GPUs RALTEFEN shall use.
        /// Value 1 indicates the first GPU, 2 the second GPU, and so forth. For instance:
        /// CudaDeviceMask = 3 (1 | 2) for the first and the second GPU
        /// CudaDeviceMask = 6 (2 | 4) for the second and the third GPU
        /// CudaDeviceMask = 5 (1 | 4) for the first and the third GPU
        /// To obtain the correct flags you may use the function ListComputeDevices.
        /// </param>
        /// <param name="context"></param>
        void ILibraryAccess.InitializeComputeDevices(int ComputeMode, string ComputeDevices, ILibraryAccessContext context)
        {
            // The context is dropped. The public overload is called with null, and it does not use
            // the context anyway.
            InitializeComputeDevices(ComputeMode, ComputeDevices, null);
        }

        void ILibraryAccess.StabilizeComputeDevices(int StabilizeMode, ILibraryAccessContext context = null)
        {
            // The context is dropped. The public overload is called with null.
            StabilizeComputeDevices(StabilizeMode, null);
        }

        void ILibraryAccess.OptimizedGPUMemory(UInt64 MemorySize, ILibraryAccessContext context)
        {
            // The context is ignored, and only the memory size reaches the native call.
            OptimizedGPUMemory(MemorySize);
        }
        string ILibraryAccess.ExecCommand(string commandName, string arguments, ILibraryAccessContext context)
        {
            // The context is dropped. The public overload is called with null.
            return ExecCommand(commandName, arguments, null);
        }

        byte[] ILibraryAccess.ExecCommandGetByte(string commandName, string arguments, ILibraryAccessContext context)
        {
            // The context is dropped. The public overload is called with null.
            return ExecCommandGetByte(commandName, arguments, null);
        }
    }
}
