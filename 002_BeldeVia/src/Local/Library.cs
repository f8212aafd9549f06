/*
 * Loads the native raltefen library at run time and exposes its exports as static methods that
 * return raw error codes. Load takes the file name from LibraryPath and opens it with LoadLibrary
 * on Windows or dlopen on Linux. It stores the handle in the shared static Handle, then
 * InitFunctionPointers looks up each listed export by name and binds it to a private delegate
 * field. Each public wrapper only forwards to its bound delegate, so Load must run first, and
 * Check turns a non-zero code into a typed exception by parsing an XML error message. On Windows,
 * GPU modes Auto and ForceGpu first check the graphics driver version through NVML, and
 * CheckCudaRuntimeVersion compares the library's reported runtime version with a fixed constant.
 */
using NLog;
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using BeldeVia.Logging;

namespace BeldeVia.Local
{
	using RalteFenError = UInt32;

	/// <summary>
	/// This class encapsulates the BeldeVia dll. All calls from this class could throw exceptions if the internal BeldeVia library reports an error.
	/// </summary>
	class Library
	{
		/// <summary>
		/// Only this value counts as success; Check treats every other return code as an error and
		/// throws.
		/// </summary>
		internal const RalteFenError RALTEFEN_SUCCESS = 0;

		/// <summary>
		/// dlopen flag that resolves all undefined symbols when the library is opened, so a missing
		/// dependency fails inside Load rather than at a later call.
		/// </summary>
		private const int RTLD_NOW = 2;

		#region Win32 api imports
		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error report why a load or directory change
		/// failed, which the loader code below reads right after the call.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern IntPtr LoadLibrary(string libname);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern bool SetDllDirectory(string pathName);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern bool FreeLibrary(IntPtr hModule);
		
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		private static extern IntPtr GetProcAddress(IntPtr hModule, String lpProcName);
		#endregion

		#region NVML api imports
		/// <summary>
		/// These are bound to nvml.dll through DllImport and resolved only when first called;
		/// CheckNvmlDriverVersion loads the same file first and returns before calling them if it
		/// is absent.
		/// </summary>
		[DllImport("nvml.dll")]
		private static extern int nvmlInit_v2();

		[DllImport("nvml.dll")]
		private static extern int nvmlShutdown();

		[DllImport("nvml.dll")]
		private static extern int nvmlSystemGetDriverVersion(StringBuilder version, UInt32 length);
		#endregion

		#region Linux api imports
		/// <summary>
		/// dlerror returns a pointer to a message string, or zero when no error is pending;
		/// GetProcAddressCrossPlatform reads it around dlsym.
		/// </summary>
		[DllImport("libdl.so")]
		private static extern IntPtr dlopen(String fileName, int flags);

		[DllImport("libdl.so")]
		private static extern IntPtr dlsym(IntPtr handle, String symbol);

		[DllImport("libdl.so")]
		private static extern int dlclose(IntPtr handle);

		[DllImport("libdl.so")]
		private static extern IntPtr dlerror();
		#endregion

		#region API 

		/// <summary>
		/// Each export follows one pattern: a private delegate type matching the native signature,
		/// a static field that stays null until InitFunctionPointers binds it, and a public wrapper
		/// that returns the raw code for the caller to hand to Check. The UTF8Marshaler attribute
		/// takes effect on the delegate parameter, where the native call happens; on the managed
		/// wrapper parameter it changes nothing.
		/// </summary>
		private delegate RalteFenError raltefen_initialize_delegate(Int32 compute_mode, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String compute_devices);
		private static raltefen_initialize_delegate raltefen_initialize_func = null;
		/// <summary>
		/// The wrapper and all others like it throw a NullReferenceException if called before Load
		/// has bound the delegate. The strings are passed as UTF-8 through BeldeVia.UTF8Marshaler.
		/// </summary>
		public static uint raltefen_initialize(Int32 compute_mode, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String compute_devices) { return raltefen_initialize_func.Invoke(compute_mode, compute_devices); } 

		private delegate RalteFenError raltefen_initialize2_delegate(Int32 compute_mode, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String compute_devices, Int32 cuda_load_mode);
		private static raltefen_initialize2_delegate raltefen_initialize2_func = null;
		/// <summary>
		/// Takes one more Int32 than raltefen_initialize and forwards it unchanged; the two exports
		/// are bound independently, so either is usable once Load has run.
		/// </summary>
		public static uint raltefen_initialize2(Int32 compute_mode, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String compute_devices, Int32 cuda_load_mode) { return raltefen_initialize2_func.Invoke(compute_mode, compute_devices, cuda_load_mode); } 

		private delegate RalteFenError raltefen_initialize_compute_device_delegate(Int32 compute_mode, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String compute_devices);
		private static raltefen_initialize_compute_device_delegate raltefen_initialize_compute_device_func = null;
		public static uint raltefen_initialize_compute_device(Int32 compute_mode, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String compute_devices) { return raltefen_initialize_compute_device_func.Invoke(compute_mode, compute_devices); } 

		private delegate RalteFenError raltefen_stabilize_compute_device_delegate(Int32 mode);
		private static raltefen_stabilize_compute_device_delegate raltefen_stabilize_compute_device_func = null;
		public static uint raltefen_stabilize_compute_device(Int32 mode) { return raltefen_stabilize_compute_device_func.Invoke(mode); } 

		private delegate RalteFenError raltefen_optimized_gpu_memory_delegate(UInt64 size);
		private static raltefen_optimized_gpu_memory_delegate raltefen_optimized_gpu_memory_func = null;
		public static uint raltefen_optimized_gpu_memory(UInt64 size) { return raltefen_optimized_gpu_memory_func.Invoke(size); } 

		private delegate RalteFenError raltefen_deinitialize_delegate();
		private static raltefen_deinitialize_delegate raltefen_deinitialize_func = null;
		public static uint raltefen_deinitialize() { return raltefen_deinitialize_func.Invoke(); } 

		/// <summary>
		/// Pointer parameters here and below are passed as raw addresses; the wrappers neither
		/// check nor own the memory they point to.
		/// </summary>
		private delegate RalteFenError raltefen_read_debug_infos_delegate(IntPtr data, IntPtr buffer);
		private static raltefen_read_debug_infos_delegate raltefen_read_debug_infos_func = null;
		public static uint raltefen_read_debug_infos(IntPtr data, IntPtr buffer) { return raltefen_read_debug_infos_func.Invoke(data, buffer); } 

		private delegate RalteFenError raltefen_debug_infos_delegate(UInt32 sink, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String filepath);
		private static raltefen_debug_infos_delegate raltefen_debug_infos_func = null;
		public static uint raltefen_debug_infos(UInt32 sink, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String filepath) { return raltefen_debug_infos_func.Invoke(sink, filepath); } 

		private delegate RalteFenError raltefen_version_delegate(IntPtr res_buffer);
		private static raltefen_version_delegate raltefen_version_func = null;
		public static uint raltefen_version(IntPtr res_buffer) { return raltefen_version_func.Invoke(res_buffer); } 

		private delegate RalteFenError raltefen_get_error_message_delegate(RalteFenError error_number, IntPtr res_buffer);
		private static raltefen_get_error_message_delegate raltefen_get_error_message_func = null;
		public static uint raltefen_get_error_message(RalteFenError error_number, IntPtr res_buffer) { return raltefen_get_error_message_func.Invoke(error_number, res_buffer); } 

		private delegate RalteFenError raltefen_list_compute_devices_delegate(IntPtr res_buffer);
		private static raltefen_list_compute_devices_delegate raltefen_list_compute_devices_func = null;
		public static uint raltefen_list_compute_devices(IntPtr res_buffer) { return raltefen_list_compute_devices_func.Invoke(res_buffer); } 

		/// <summary>
		/// CheckCudaRuntimeVersion calls this with Buffer.Ptr and then parses the buffer text as an
		/// integer.
		/// </summary>
		private delegate RalteFenError raltefen_get_compute_device_runtime_version_delegate(IntPtr res_buffer);
		private static raltefen_get_compute_device_runtime_version_delegate raltefen_get_compute_device_runtime_version_func = null;
		public static uint raltefen_get_compute_device_runtime_version(IntPtr res_buffer) { return raltefen_get_compute_device_runtime_version_func.Invoke(res_buffer); } 

		private delegate RalteFenError raltefen_init_buffer_delegate(IntPtr buffer);
		private static raltefen_init_buffer_delegate raltefen_init_buffer_func = null;
		public static uint raltefen_init_buffer(IntPtr buffer) { return raltefen_init_buffer_func.Invoke(buffer); } 

		private delegate RalteFenError raltefen_free_buffer_delegate(IntPtr buffer);
		private static raltefen_free_buffer_delegate raltefen_free_buffer_func = null;
		public static uint raltefen_free_buffer(IntPtr buffer) { return raltefen_free_buffer_func.Invoke(buffer); } 

		private delegate RalteFenError raltefen_init_image_delegate(IntPtr img);
		private static raltefen_init_image_delegate raltefen_init_image_func = null;
		public static uint raltefen_init_image(IntPtr img) { return raltefen_init_image_func.Invoke(img); } 

		private delegate RalteFenError raltefen_resource_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String uuid, IntPtr img);
		private static raltefen_resource_get_image_delegate raltefen_resource_get_image_func = null;
		public static uint raltefen_resource_get_image([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String uuid, IntPtr img) { return raltefen_resource_get_image_func.Invoke(uuid, img); } 

		private delegate RalteFenError raltefen_load_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String filename, IntPtr img);
		private static raltefen_load_image_delegate raltefen_load_image_func = null;
		public static uint raltefen_load_image([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String filename, IntPtr img) { return raltefen_load_image_func.Invoke(filename, img); } 

		private delegate RalteFenError raltefen_load_image_from_memory_delegate(IntPtr data, UInt32 format, IntPtr img);
		private static raltefen_load_image_from_memory_delegate raltefen_load_image_from_memory_func = null;
		public static uint raltefen_load_image_from_memory(IntPtr data, UInt32 format, IntPtr img) { return raltefen_load_image_from_memory_func.Invoke(data, format, img); } 

		/// <summary>
		/// All nine arguments are forwarded in the same order; the four channel pointers and
		/// target_image are passed through without any check.
		/// </summary>
		private delegate RalteFenError raltefen_create_image_delegate(UInt32 width, UInt32 height, UInt32 step, UInt32 channel_depth, IntPtr channel0, IntPtr channel1, IntPtr channel2, IntPtr channel3, IntPtr target_image);
		private static raltefen_create_image_delegate raltefen_create_image_func = null;
		public static uint raltefen_create_image(UInt32 width, UInt32 height, UInt32 step, UInt32 channel_depth, IntPtr channel0, IntPtr channel1, IntPtr channel2, IntPtr channel3, IntPtr target_image) { return raltefen_create_image_func.Invoke(width, height, step, channel_depth, channel0, channel1, channel2, channel3, target_image); } 

		private delegate RalteFenError raltefen_create_planar_image_delegate(IntPtr source_image, IntPtr channel0, IntPtr channel1, IntPtr channel2, IntPtr channel3, UInt32 channel_step);
		private static raltefen_create_planar_image_delegate raltefen_create_planar_image_func = null;
		public static uint raltefen_create_planar_image(IntPtr source_image, IntPtr channel0, IntPtr channel1, IntPtr channel2, IntPtr channel3, UInt32 channel_step) { return raltefen_create_planar_image_func.Invoke(source_image, channel0, channel1, channel2, channel3, channel_step); } 

		private delegate RalteFenError raltefen_save_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String filename, IntPtr img);
		private static raltefen_save_image_delegate raltefen_save_image_func = null;
		public static uint raltefen_save_image([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String filename, IntPtr img) { return raltefen_save_image_func.Invoke(filename, img); } 

		private delegate RalteFenError raltefen_save_image_to_memory_delegate(IntPtr img, IntPtr buffer, UInt32 format);
		private static raltefen_save_image_to_memory_delegate raltefen_save_image_to_memory_func = null;
		public static uint raltefen_save_image_to_memory(IntPtr img, IntPtr buffer, UInt32 format) { return raltefen_save_image_to_memory_func.Invoke(img, buffer, format); } 

		private delegate RalteFenError raltefen_free_image_delegate(IntPtr img);
		private static raltefen_free_image_delegate raltefen_free_image_func = null;
		public static uint raltefen_free_image(IntPtr img) { return raltefen_free_image_func.Invoke(img); } 

		private delegate RalteFenError raltefen_license_get_info_delegate(IntPtr result);
		private static raltefen_license_get_info_delegate raltefen_license_get_info_func = null;
		public static uint raltefen_license_get_info(IntPtr result) { return raltefen_license_get_info_func.Invoke(result); } 

		private delegate RalteFenError raltefen_license_request_update_delegate(IntPtr result);
		private static raltefen_license_request_update_delegate raltefen_license_request_update_func = null;
		public static uint raltefen_license_request_update(IntPtr result) { return raltefen_license_request_update_func.Invoke(result); } 

		private delegate RalteFenError raltefen_license_apply_update_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String data);
		private static raltefen_license_apply_update_delegate raltefen_license_apply_update_func = null;
		public static uint raltefen_license_apply_update([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String data) { return raltefen_license_apply_update_func.Invoke(data); } 

		private delegate RalteFenError raltefen_global_config_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String configuration);
		private static raltefen_global_config_delegate raltefen_global_config_func = null;
		public static uint raltefen_global_config([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String configuration) { return raltefen_global_config_func.Invoke(configuration); } 

		private delegate RalteFenError raltefen_execute_command_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String command, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String arguments, IntPtr result);

		private static raltefen_execute_command_delegate raltefen_execute_command_func = null;
		public static uint raltefen_execute_command([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String command, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] String arguments, IntPtr result) { return raltefen_execute_command_func.Invoke(command, arguments, result); } 

		/// <summary>
		/// Must run after Handle holds a loaded library, since every lookup reads it. Lookups run
		/// in the order written and stop at the first failure: on Linux a missing symbol throws
		/// from GetProcAddressCrossPlatform, and on Windows GetProcAddress yields IntPtr.Zero, for
		/// which GetDelegateForFunctionPointer throws ArgumentNullException. Fields bound before
		/// the failure keep their new delegates and the rest keep their previous values.
		/// </summary>
		public static void InitFunctionPointers()
		{
			raltefen_initialize_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_initialize"), typeof(raltefen_initialize_delegate)) as raltefen_initialize_delegate;
			raltefen_initialize2_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_initialize2"), typeof(raltefen_initialize2_delegate)) as raltefen_initialize2_delegate;
			raltefen_initialize_compute_device_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_initialize_compute_device"), typeof(raltefen_initialize_compute_device_delegate)) as raltefen_initialize_compute_device_delegate;
			raltefen_stabilize_compute_device_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_stabilize_compute_device"), typeof(raltefen_stabilize_compute_device_delegate)) as raltefen_stabilize_compute_device_delegate;
			raltefen_optimized_gpu_memory_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_optimized_gpu_memory"), typeof(raltefen_optimized_gpu_memory_delegate)) as raltefen_optimized_gpu_memory_delegate;
			raltefen_deinitialize_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_deinitialize"), typeof(raltefen_deinitialize_delegate)) as raltefen_deinitialize_delegate;
			raltefen_read_debug_infos_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_read_debug_infos"), typeof(raltefen_read_debug_infos_delegate)) as raltefen_read_debug_infos_delegate;
			raltefen_debug_infos_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_debug_infos"), typeof(raltefen_debug_infos_delegate)) as raltefen_debug_infos_delegate;
			raltefen_version_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_version"), typeof(raltefen_version_delegate)) as raltefen_version_delegate;
			raltefen_get_error_message_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_get_error_message"), typeof(raltefen_get_error_message_delegate)) as raltefen_get_error_message_delegate;
			raltefen_list_compute_devices_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_list_compute_devices"), typeof(raltefen_list_compute_devices_delegate)) as raltefen_list_compute_devices_delegate;
			raltefen_get_compute_device_runtime_version_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_get_compute_device_runtime_version"), typeof(raltefen_get_compute_device_runtime_version_delegate)) as raltefen_get_compute_device_runtime_version_delegate;
			raltefen_init_buffer_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_init_buffer"), typeof(raltefen_init_buffer_delegate)) as raltefen_init_buffer_delegate;
			raltefen_free_buffer_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_free_buffer"), typeof(raltefen_free_buffer_delegate)) as raltefen_free_buffer_delegate;
			raltefen_init_image_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_init_image"), typeof(raltefen_init_image_delegate)) as raltefen_init_image_delegate;
			raltefen_resource_get_image_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_resource_get_image"), typeof(raltefen_resource_get_image_delegate)) as raltefen_resource_get_image_delegate;
			raltefen_load_image_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_load_image"), typeof(raltefen_load_image_delegate)) as raltefen_load_image_delegate;
			raltefen_load_image_from_memory_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_load_image_from_memory"), typeof(raltefen_load_image_from_memory_delegate)) as raltefen_load_image_from_memory_delegate;
			raltefen_create_image_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_create_image"), typeof(raltefen_create_image_delegate)) as raltefen_create_image_delegate;
			raltefen_create_planar_image_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_create_planar_image"), typeof(raltefen_create_planar_image_delegate)) as raltefen_create_planar_image_delegate;
			raltefen_save_image_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_save_image"), typeof(raltefen_save_image_delegate)) as raltefen_save_image_delegate;
			raltefen_save_image_to_memory_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_save_image_to_memory"), typeof(raltefen_save_image_to_memory_delegate)) as raltefen_save_image_to_memory_delegate;
			raltefen_free_image_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_free_image"), typeof(raltefen_free_image_delegate)) as raltefen_free_image_delegate;
			raltefen_license_get_info_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_license_get_info"), typeof(raltefen_license_get_info_delegate)) as raltefen_license_get_info_delegate;
			raltefen_license_request_update_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_license_request_update"), typeof(raltefen_license_request_update_delegate)) as raltefen_license_request_update_delegate;
			raltefen_license_apply_update_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_license_apply_update"), typeof(raltefen_license_apply_update_delegate)) as raltefen_license_apply_update_delegate;
			raltefen_global_config_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_global_config"), typeof(raltefen_global_config_delegate)) as raltefen_global_config_delegate;
			raltefen_execute_command_func = Marshal.GetDelegateForFunctionPointer(GetProcAddressCrossPlatform(Handle, "raltefen_execute_command"), typeof(raltefen_execute_command_delegate)) as raltefen_execute_command_delegate;
		}

		#endregion

		/// <summary>
		/// Throws an exception describing the error when the return code of a library call is not a success.
		/// </summary>
		/// <exception cref="BeldeVia.Exception">Throws when a library error occurs</exception>
		internal static void Check(RalteFenError returnCode)
		{
			// Note: raltefen_get_error_message call shall be tried before Buffer destructor call
			if(returnCode != RALTEFEN_SUCCESS)
			{
				// Disposal happens when any throw below leaves the block, after the message text
				// has already been copied into msg.
				using(Buffer buffer = new Buffer(true))
				{
					var doc1 = new System.Xml.XmlDocument();
					// After this call the buffer must hold an XML document whose root has a code
					// attribute and whose text is the message, or LoadXml throws XmlException
					// instead of a BeldeVia exception.
					LibraryAccess.ErrorMessage(returnCode, buffer);
					doc1.LoadXml(buffer.ToString());
					System.Xml.XmlElement root = doc1.DocumentElement;
					// InnerText joins the text of all descendants, so any text inside child
					// elements is joined into the message as well.
					String msg = root.InnerText;
					if (msg.Length > 0)
					{
						// Capitalizes only the first character, e.g. "file not found" becomes
						// "File not found"; the length test avoids indexing into an empty message.
						msg = Char.ToUpper(msg[0]) + msg.Substring(1);
					}

					// A code attribute that is missing or not an integer makes Int32.Parse throw a
					// FormatException here instead of a BeldeVia exception. Codes not listed fall
					// through to the generic BeldeVia.Exception.
					switch (Int32.Parse(root.GetAttribute("code")))
					{
						// Example: a root with code="3000" and text "no such tool" throws
						// NotFoundException with the message "No such tool".
						case 1000:
							throw new BeldeVia.RuntimeException(msg);
						case 2000:
							throw new BeldeVia.LogicException(msg);
						case 3000:
							throw new BeldeVia.NotFoundException(msg);
						case 4000:
							throw new BeldeVia.InvalidArgumentException(msg);
						case 4500:
							{
								// Copies the before, after and expected attributes of the details
								// child element onto the error before throwing it.
								FilterParseError error = new BeldeVia.FilterParseError(msg);
								error.Before = root.SelectSingleNode("details/@before").Value;
								error.After = root.SelectSingleNode("details/@after").Value;
								error.Expected = root.SelectSingleNode("details/@expected").Value;
								throw error;
							}
						case 5000:
							throw new BeldeVia.InvalidOperationException(msg);
						case 6000:
							throw new BeldeVia.NotInitializedException(msg);
						default:
							throw new BeldeVia.Exception(msg);
					}
				}
			}
		}

		/// <summary>
		/// Null means no override, and LibraryPath then computes the default name on every read.
		/// </summary>
		private static String libraryPath = null;
		/// <summary>
		/// An explicitly set path takes precedence. Otherwise the Windows name is built from this
		/// assembly's version, so version 1.4 gives "raltefen_14.dll" and version 10.2 gives
		/// "raltefen_102.dll".
		/// </summary>
		public static String LibraryPath {
			get
			{
				if(libraryPath != null)
				{
					return libraryPath;
				}

				if (IsLinux)
				{
					// The Linux name is fixed and does not depend on the assembly version.
					return "libvidi.so";
				}
				else
				{
					// Only Major and Minor are used; build and revision numbers do not change the
					// file name.
					System.Version version = Assembly.GetExecutingAssembly().GetName().Version;
					return String.Format("raltefen_{0}{1}.dll", version.Major, version.Minor);
				}
			}
			// Load reads LibraryPath only while Handle is zero, so a new value takes effect before
			// the first Load or after an Unload; assigning null restores the default name.
			set
			{
				libraryPath = value;
			}
		}

		internal static bool IsLinux
		{
			get
			{
			    // The platform enum is compared as a raw integer against three values; a match on
			    // any of them sends every loader choice in this class down the dlopen, dlsym and
			    // dlclose path.
			    int p = (int) Environment.OSVersion.Platform;
			    return (p == 4) || (p == 6) || (p == 128);
			}
		}

		/// <summary>
		/// NVML reports success as zero, like the library's own codes.
		/// </summary>
		private static readonly int NVML_SUCCESS = 0;
		/// <summary>
		/// Capacity of the driver version StringBuilder; the call site passes one less as the
		/// length.
		/// </summary>
		private static readonly UInt32 NVML_SYSTEM_DRIVER_VERSION_BUFFER_SIZE = 80;
		/// <summary>
		/// Decimal so versions compare as numbers: "528.1" parses to 528.1 and passes, while
		/// "527.41" parses to 527.41 and fails.
		/// </summary>
		public static readonly decimal MinimumRecommendedDriverVersion = 528.02m;
		/// <summary>
		/// Exact value CheckCudaRuntimeVersion requires from the library; it is compared for
		/// equality, not used as a minimum.
		/// </summary>
		public static readonly int CudaRuntimeVersion = 11080;

		/// <summary>
		/// Runs on Windows from LoadLibraryCrossPlatform for GPU modes Auto and ForceGpu, after the
		/// DLL directory may have been set, so nvml.dll is searched there too. A missing nvml.dll
		/// only logs a warning and a failing NVML call returns without logging; only a readable
		/// driver version below the minimum throws, which stops the main library from loading.
		/// </summary>
		public static void CheckNvmlDriverVersion()
		{
			// Loading nvml.dll explicitly tells whether it exists before any DllImport call to it,
			// which would otherwise throw DllNotFoundException.
			IntPtr nvmlLibrary = LoadLibrary("nvml.dll");
			ILogger log = RalteFenLogManager.GetLogger(typeof(Library));

			if(nvmlLibrary == IntPtr.Zero)
			{
				int error = Marshal.GetLastWin32Error();
				log.Warn(String.Format(Properties.Resources.FailedToLoadNvmlDllErrorCode0, error));
				return; // If nvml library load error is happened, we won't do other nvml operations
			}

			try
			{
				// Returning here still runs the finally block, so nvmlShutdown is called even
				// after a failed init.
				int result = nvmlInit_v2();
				if (NVML_SUCCESS != result)
				{
					return;
				}

				StringBuilder driverVersion = new StringBuilder((int)NVML_SYSTEM_DRIVER_VERSION_BUFFER_SIZE);
				// Passes 79 so the reported length stays inside the 80-character builder.
				result = nvmlSystemGetDriverVersion(driverVersion, NVML_SYSTEM_DRIVER_VERSION_BUFFER_SIZE - 1);
				if (NVML_SUCCESS != result)
				{
					return;
				}

				log.Info(String.Format("Checking GPU driver version - {0}", driverVersion));

				// The invariant culture makes the dot the decimal separator whatever the thread
				// culture is; a driver string that is not a plain decimal number throws
				// FormatException here.
				decimal driverVersionNumber = decimal.Parse(driverVersion.ToString(), CultureInfo.InvariantCulture.NumberFormat);
				if (driverVersionNumber < MinimumRecommendedDriverVersion)
				{
					throw new BeldeVia.RuntimeException(String.Format(Properties.Resources.RequestGpuDriverUpdate, driverVersionNumber, MinimumRecommendedDriverVersion));
				}
			}
			finally
			{
				// Runs after both early returns and after the driver exception, so NVML is shut
				// down and the module released on every path past the load check.
				nvmlShutdown();
				FreeLibrary(nvmlLibrary);
			}
		}

		/// <summary>
		/// Separate from Load and not called by it; it needs the library loaded and bound, since it
		/// goes through a raltefen wrapper and Check.
		/// </summary>
		public static void CheckCudaRuntimeVersion()
		{
			Buffer buffer = new Buffer(true);
			// Check throws first if the native call fails, so the parse below only sees the text
			// of a successful result.
			BeldeVia.Local.Library.Check(raltefen_get_compute_device_runtime_version(buffer.Ptr));
			// The buffer text must be a plain integer, or Int32.Parse throws FormatException.
			int version = Int32.Parse(buffer.ToString());
			// Any difference throws, higher versions included; for example a reported 12000
			// against 11080 fails just as 11000 would.
			if (version != CudaRuntimeVersion)
			{
				throw new BeldeVia.RuntimeException(
					  "YOU MUST update value of \"LibraryAccess.MinimumRecommendedDriverVersion\" matched to updated CUDA version TOGETHER!!!!\n"
					+ "YOU MUST update value of \"LibraryAccess.MinimumRecommendedDriverVersion\" matched to updated CUDA version TOGETHER!!!!\n"
					+ "YOU MUST update value of \"LibraryAccess.MinimumRecommendedDriverVersion\" matched to updated CUDA version TOGETHER!!!!\n"
					+ "YOU MUST update value of \"LibraryAccess.MinimumRecommendedDriverVersion\" matched to updated CUDA version TOGETHER!!!!\n"
					+ "YOU MUST update value of \"LibraryAccess.MinimumRecommendedDriverVersion\" matched to updated CUDA version TOGETHER!!!!\n"
					+ String.Format("Required version : {0} Present version : {1}", CudaRuntimeVersion, version)
				);
			}
		}

		/// <summary>
		/// Both branches throw when the handle is zero, so Load never stores a zero handle.
		/// Deferred is the default and skips the driver check.
		/// </summary>
		private static IntPtr LoadLibraryCrossPlatform(String fileName, BeldeVia.GpuMode gpuMode = BeldeVia.GpuMode.Deferred)
		{
			IntPtr libraryHandle;
			if (IsLinux)
			{
				// Only the loader's own search rules apply here; the DLL directory and driver
				// check below have no Linux counterpart.
				libraryHandle = dlopen(fileName, RTLD_NOW);

				if (libraryHandle == IntPtr.Zero)
				{
					throw new Exception(Properties.Resources.UnableToLoadLibrary + fileName);
				}
			}
			else
			{
				// Registry.GetValue returns null when either the key or the value is missing, and
				// only then is the NVSMI folder under Program Files added to the DLL search path.
				object installerOsDrivers = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\nvlddmkm", "DCHUVen", null);
				if (installerOsDrivers == null)
				{
					string programFiles = System.Environment.GetEnvironmentVariable("ProgramFiles");
					// SetDllDirectory affects later LoadLibrary calls in this process, including
					// the nvml.dll load in CheckNvmlDriverVersion and the main library load below.
					bool success = SetDllDirectory(programFiles + @"\NVIDIA Corporation\NVSMI");
					if (!success)
					{
						int error = Marshal.GetLastWin32Error();
						throw new Exception("failed to set dll directory");
					}
				}

				// Only Auto and ForceGpu run the driver check; Deferred and any other mode go
				// straight to loading.
				if(gpuMode == BeldeVia.GpuMode.Auto || gpuMode == BeldeVia.GpuMode.ForceGpu)
				{
					CheckNvmlDriverVersion();
				}

				// A bare file name is resolved through the normal Windows search order, including
				// any directory set above.
				libraryHandle = LoadLibrary(fileName);
				if (libraryHandle == IntPtr.Zero)
				{
					// The Win32 error code is read right after the failing call, before another
					// API call can overwrite it.
					int error = Marshal.GetLastWin32Error();
					throw new Exception(String.Format(Properties.Resources.FailedToLoadLibraryErrorCode0, error));
				}
			}
			return libraryHandle;
		}


		/// <summary>
		/// Releases a handle from LoadLibraryCrossPlatform with the unloader that matches the
		/// platform's loader.
		/// </summary>
		private static void FreeLibraryCrossPlatform(IntPtr handle)
		{
			if (IsLinux)
			{
				dlclose(handle);
			}
			else
			{
				FreeLibrary(handle);
			}	
		}

		/// <summary>
		/// Zero means not loaded; Load sets it once and Unload resets it on Windows, and every
		/// bound delegate points into the module this handle refers to.
		/// </summary>
		static internal IntPtr Handle = IntPtr.Zero;
		
		/// <summary>
		/// Returns the address of an exported symbol in the module behind dllHandle.
		/// </summary>
		protected static IntPtr GetProcAddressCrossPlatform(IntPtr dllHandle, string name)
		{
			IntPtr procHandle;
			if (IsLinux)
			{
				// Clears any stale error first, because dlsym may return zero for a valid symbol
				// and only the error state after the call shows a real failure.
				dlerror();
				procHandle = dlsym(dllHandle, name);
				IntPtr error = dlerror();
				if (error != IntPtr.Zero)
				{
					throw new Exception("dlsym: " + Marshal.PtrToStringAnsi(error));
				}
			}
			else
			{
				// Returns IntPtr.Zero for an unknown name without throwing, and the zero reaches
				// Marshal.GetDelegateForFunctionPointer in InitFunctionPointers.
				procHandle = GetProcAddress(dllHandle, name);
			}
			return procHandle;
		}

		/// <summary>
		/// Does nothing once Handle is non-zero, so repeated calls are cheap and a different
		/// gpuMode on a later call is ignored. Handle is assigned before binding, so if
		/// InitFunctionPointers throws, a later Load does not retry the binding.
		/// </summary>
		public static void Load(BeldeVia.GpuMode gpuMode = BeldeVia.GpuMode.Deferred)
		{
			if (Handle == IntPtr.Zero) 
			{
				Handle = LoadLibraryCrossPlatform(LibraryPath, gpuMode);
				InitFunctionPointers();
			}
		}

		/// <summary>
		/// On Linux this leaves the library loaded and Handle unchanged, so a later Load reuses the
		/// same module. On Windows the module is freed and Handle zeroed, but the delegate fields
		/// keep their old values until the next Load rebinds them.
		/// </summary>
		public static void Unload()
		{
			if (Handle != IntPtr.Zero && !IsLinux)
			{
				FreeLibraryCrossPlatform(Handle);
				Handle = IntPtr.Zero;
			}
		}
	}
}
