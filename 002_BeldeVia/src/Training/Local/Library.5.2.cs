/*
 * Declares the private delegate signatures used to call native training entry points. They cover
 * sample images and overlays, sample processing, saving a workspace, setting parameters, adding
 * and fetching stream images, managing tools and sample sets, clearing or accepting views, and
 * exporting tools. A delegate type alone calls nothing: each must be bound to a native function
 * pointer before use, and the binding matches by argument position and type, not by name. Every
 * signature returns an unsigned 32-bit value. Raw IntPtr arguments pass through unmarshaled, so
 * the caller owns the memory they point to.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using BeldeVia.Local;
using BeldeVia.Training;

namespace BeldeVia.Training.Local 
{
	internal partial class Library : BeldeVia.Local.Library
	{
		//*********************************** training.cs ***********************************
		
		#region training.cs class members

		private delegate uint raltefen_training_sample_add_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string sample_name, IntPtr image);
		/// <summary>
		/// Each string parameter names its custom marshaler through a type-name string, and that
		/// string is resolved only when a call is first marshaled. Renaming or moving
		/// BeldeVia.UTF8Marshaler still compiles, but then fails at run time on the first call
		/// through any delegate here. None of these types carries UnmanagedFunctionPointer, so the
		/// platform default calling convention applies when they are bound to native function
		/// pointers. The native exports must use that same convention.
		/// </summary>
		private delegate uint raltefen_training_sample_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string view_key, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string format, IntPtr view_image);
		/// <summary>
		/// Binding to native code is positional, so the parameter name viewKey, where the previous
		/// delegate has view_key, has no effect. Changing the order or type of any parameter does,
		/// and must match the native export exactly.
		/// </summary>
		private delegate uint raltefen_training_sample_get_overlay_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string viewKey, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, IntPtr overlay);
		/// <summary>
		/// Every parameter is a string marshaled in, and there is no pointer argument, so the uint
		/// return is the only thing native code can pass back from this call.
		/// </summary>
		private delegate uint raltefen_training_sample_process_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string sample_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string gpu_list);
		/// <summary>
		/// The callback parameter is marshaled as a native function pointer that stays valid only
		/// while the managed delegate object is alive. If native code can call it after this call
		/// returns, the caller must hold a reference to that delegate until the callback can no
		/// longer fire. Otherwise garbage collection may reclaim it and the native call jumps into
		/// freed code.
		/// </summary>
		private delegate uint raltefen_training_save_workspace2_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, uint flag, Library.callback_after_save_delegate callback_after_save);
		/// <summary>
		/// Matches the previous signature minus the trailing callback, so the two differ only in
		/// whether a callback is supplied. The uint flag is passed as a raw 32-bit unsigned value
		/// with no checking on this side.
		/// </summary>
		private delegate uint raltefen_training_save_workspace_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, uint flag);
		/// <summary>
		/// This is the only signature here without a workspace name argument. The call takes just
		/// two marshaled strings.
		/// </summary>
		private delegate uint raltefen_training_set_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string parameter_path, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string parameter_value);
		/// <summary>
		/// Both IntPtr arguments are passed as bare addresses with no marshaling. If either points
		/// into managed memory, that memory must be pinned for the length of the call, and its
		/// layout must be what the native side expects.
		/// </summary>
		private delegate uint raltefen_training_stream_add_encoded_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, IntPtr image_data, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string image_name, IntPtr added_image_name);
		/// <summary>
		/// Has exactly the same argument types as the previous delegate. Nothing at binding time
		/// checks the native signature, so binding a pointer to the wrong one of these two types
		/// would not fail until the call behaves wrongly.
		/// </summary>
		private delegate uint raltefen_training_stream_add_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, IntPtr image, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string image_name, IntPtr added_image_name);
		/// <summary>
		/// Compared with the encoded-image signature, the trailing pointer is dropped. Apart from
		/// anything native code writes through image_data, the uint return is the only result.
		/// </summary>
		private delegate uint raltefen_training_stream_add_image_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, IntPtr image_data, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string image_name);
		/// <summary>
		/// Has the same argument types and order as the previous delegate, with a raw image pointer
		/// in third position between the stream name and the image name.
		/// </summary>
		private delegate uint raltefen_training_stream_add_image_to_database_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, IntPtr image, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string image_name);
		/// <summary>
		/// Five strings, all marshaled in. For a string parameter the custom marshaler releases its
		/// native copy after the call returns, so native code must copy any string it keeps.
		/// </summary>
		private delegate uint raltefen_training_stream_add_samples_to_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string set);
		/// <summary>
		/// The tool_parent and type strings are passed through verbatim, and any rules on their
		/// content are enforced on the native side, not here.
		/// </summary>
		private delegate uint raltefen_training_stream_add_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_parent, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string type);
		/// <summary>
		/// The color arrives at native code as a string, so its textual format is defined by the
		/// native side. No conversion happens here.
		/// </summary>
		private delegate uint raltefen_training_stream_change_set_color_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string set_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string color);
		/// <summary>
		/// Four strings in fixed order. Swapping tool_name and clone_name at a call site compiles
		/// without complaint because they share a type.
		/// </summary>
		private delegate uint raltefen_training_stream_clone_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string clone_name);
		/// <summary>
		/// The int width is marshaled as a signed 32-bit value. A negative or zero width reaches
		/// native code unchanged, since nothing on this side validates it.
		/// </summary>
		private delegate uint raltefen_training_stream_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string image_name, int width, IntPtr image);
		/// <summary>
		/// Same layout as the previous delegate with an extra format string before width. The
		/// trailing image pointer is again a raw address supplied by the caller.
		/// </summary>
		private delegate uint raltefen_training_stream_get_sample_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string sample_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string format, int width, IntPtr image);
		/// <summary>
		/// The response pointer is the only channel besides the return value through which native
		/// code can hand data back. The caller must pass an address that stays valid for the whole
		/// call.
		/// </summary>
		private delegate uint raltefen_training_stream_list_tools_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, IntPtr response);
		/// <summary>
		/// Four strings. The order workspace, stream, tool, new_parent must match the native
		/// export, since binding is by position.
		/// </summary>
		private delegate uint raltefen_training_stream_move_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string new_parent);
		/// <summary>
		/// Unlike every other signature here, the raw pointer comes first and the workspace name
		/// second. Copying the parameter layout from a neighbouring delegate would silently shift
		/// every argument.
		/// </summary>
		private delegate uint raltefen_training_stream_process_sample_delegate(IntPtr img, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string sample_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string parameters, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string gpu_list, IntPtr res_buffer);
		/// <summary>
		/// Same four-string shape as the accept-views and clear-uncertainty signatures below. The
		/// filter string is handed over as is, so its syntax is whatever native code parses.
		/// </summary>
		private delegate uint raltefen_training_stream_remove_images_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter);
		/// <summary>
		/// Same five-string shape as the add-samples-to-set signature. The two are interchangeable
		/// by type, so the delegate used must match the export it was bound to.
		/// </summary>
		private delegate uint raltefen_training_stream_remove_samples_from_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string set);
		/// <summary>
		/// Three strings, the same shape as the clear-validation-set signature. Binding a pointer
		/// to the wrong one of these two types is not detected.
		/// </summary>
		private delegate uint raltefen_training_stream_remove_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name);
		/// <summary>
		/// The trailing uint mode is passed as a raw unsigned 32-bit value after the prefix string.
		/// Its accepted values are defined by the native side.
		/// </summary>
		private delegate uint raltefen_training_stream_rename_images_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string prefix, uint mode);
		/// <summary>
		/// Same four-string shape as the clone and move signatures above. Only the bound native
		/// pointer distinguishes them.
		/// </summary>
		private delegate uint raltefen_training_stream_rename_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string new_name);
		/// <summary>
		/// The frame_window int follows the name expression and reaches native code as a signed
		/// 32-bit value without range checks.
		/// </summary>
		private delegate uint raltefen_training_stream_sample_mode_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string sample_name_expr, int frame_window);
		/// <summary>
		/// The int sample_index sits between two strings. A caller reordering arguments for
		/// readability would break the positional match with the native export.
		/// </summary>
		private delegate uint raltefen_training_stream_set_sample_title_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, int sample_index, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string sample_title);
		/// <summary>
		/// Four strings ending in filter, identical in shape to the remove-images and
		/// clear-uncertainty signatures.
		/// </summary>
		private delegate uint raltefen_training_tool_accept_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter);
		/// <summary>
		/// Has the same argument types as the previous delegate. Only the native pointer it is
		/// bound to tells them apart.
		/// </summary>
		private delegate uint raltefen_training_tool_clear_uncertainty_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter);
		/// <summary>
		/// Takes just workspace, stream and tool names, with no filter. The uint return is its only
		/// result.
		/// </summary>
		private delegate uint raltefen_training_tool_clear_validation_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name);
		/// <summary>
		/// The trailing int what is a signed 32-bit value whose meaning is set by native code. Any
		/// out-of-range value is passed through unchecked.
		/// </summary>
		private delegate uint raltefen_training_tool_clear_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, int what);
		/// <summary>
		/// The four trailing ints gpu_index, width, height and batch_size share one type. An
		/// argument swap at a call site compiles and reaches native code unnoticed, so call sites
		/// must keep this order.
		/// </summary>
		private delegate uint raltefen_training_tool_convert_trt_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string mode, int gpu_index, int width, int height, int batch_size);
		/// <summary>
		/// The command and arguments strings go in and the result pointer comes back as a raw
		/// address. Whatever native code writes there, the caller must read and later release
		/// according to the native side's rules.
		/// </summary>
		private delegate uint raltefen_training_tool_exec_command_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string command, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string arguments, IntPtr result);
		/// <summary>
		/// The file name is handed to native code as a marshaled string. The file itself is written
		/// by native code, not by anything on this side.
		/// </summary>
		private delegate uint raltefen_training_tool_export_to_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string file_name);
		/// <summary>
		/// tool_data is the only non-string argument and the only way exported content can reach
		/// the caller. It must point to storage valid for the call.
		/// </summary>
		private delegate uint raltefen_training_tool_export_to_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr tool_data);
		/// <summary>
		/// The options string goes in and the statistics pointer is a caller-supplied address.
		/// Nothing here interprets the data native code places behind it.
		/// </summary>
		private delegate uint raltefen_training_tool_get_database_summary_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, IntPtr statistics);
		/// <summary>
		/// Takes a view key and a signed int width before the raw view_image pointer, the same
		/// trailing layout as the stream image signatures above.
		/// </summary>
		private delegate uint raltefen_training_tool_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string view_key, int width, IntPtr view_image);
		/// <summary>
		/// Two strings, image_name and options, come before the marking pointer. The order of the
		/// five strings must match the native export exactly.
		/// </summary>
		private delegate uint raltefen_training_tool_get_marking_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string image_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, IntPtr marking);
		/// <summary>
		/// Three strings followed by a raw mask_image pointer. Like the other pointer arguments, it
		/// must stay valid until the native call returns.
		/// </summary>
		private delegate uint raltefen_training_tool_get_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr mask_image);
		#endregion
	}
}
