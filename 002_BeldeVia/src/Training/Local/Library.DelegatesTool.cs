/*
 * Declares private delegate types, one per native training-tool operation, nested in a partial
 * subclass of BeldeVia.Local.Library so that only code in this class can use them. Every signature
 * starts with the same three strings, workspace_name, stream_name and tool_name, then adds that
 * operation's own arguments, and every one returns uint. Only types are declared here. No
 * instances are created and no native code is loaded. Several delegates share an identical
 * parameter list but remain distinct types that cannot be assigned to one another.
 */
using BeldeVia.Local;
using System;
using System.Runtime.InteropServices;

namespace BeldeVia.Training.Local {
internal partial class Library : BeldeVia.Local.Library {

  /// <summary>
  /// Each delegate declares the managed shape of one native training entry point. The native side
  /// cannot check it, so parameter order, count and types must match that export exactly. A
  /// mismatch is not reported and only shows up as a corrupted stack or garbage values at run time.
  /// None of the delegates carry UnmanagedFunctionPointerAttribute, so they use the platform
  /// default calling convention. Every string parameter goes through the custom marshaler named
  /// "BeldeVia.UTF8Marshaler". That name is resolved by reflection only when a call is marshaled,
  /// so renaming or moving that type compiles fine and then fails on the first call. The trailing
  /// IntPtr receives output; as a raw pointer it is not converted, and the caller supplies and
  /// reads the memory it points to.
  /// </summary>
  private delegate uint raltefen_training_tool_exec_command_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string command, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string arguments, IntPtr result);
  /// <summary>
  /// Same parameter list as the import_from_file delegate, yet the two are distinct types, so an
  /// instance of one cannot be assigned or cast to the other; the file name is one more UTF-8
  /// string and only the uint comes back.
  /// </summary>
  private delegate uint raltefen_training_tool_export_to_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string file_name);
  /// <summary>
  /// Unlike the file export, the fourth argument is a raw pointer whose bits are passed unchanged,
  /// so the memory behind tool_data must have the layout the native export expects and stay valid
  /// until the call returns.
  /// </summary>
  private delegate uint raltefen_training_tool_export_to_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr tool_data);
  /// <summary>
  /// Four strings then one pointer; because options and statistics differ in type, passing them in
  /// the wrong order fails at compile time, unlike two adjacent strings.
  /// </summary>
  private delegate uint raltefen_training_tool_get_database_summary_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, IntPtr statistics);
  /// <summary>
  /// width is a 32-bit signed int passed by value between view_key and the pointer; nothing on the
  /// managed side validates it, so a negative value reaches native code as is.
  /// </summary>
  private delegate uint raltefen_training_tool_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string view_key, int width, IntPtr view_image);
  /// <summary>
  /// Five strings precede the pointer; image_name and options are both strings, so swapping them
  /// still compiles and only shows up as wrong native behavior.
  /// </summary>
  private delegate uint raltefen_training_tool_get_marking_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string image_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, IntPtr marking);
  /// <summary>
  /// Mirrors the set_mask parameter list exactly; only the entry point an instance is bound to
  /// distinguishes the two.
  /// </summary>
  private delegate uint raltefen_training_tool_get_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr mask_image);
  /// <summary>
  /// Same leading arguments as get_image, but a render_options string follows width, so width is
  /// the fifth of seven parameters here while the pointer stays last.
  /// </summary>
  private delegate uint raltefen_training_tool_get_overlay_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string view_key, int width, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string render_options, IntPtr overlay_image);
  /// <summary>
  /// val is a pointer here, while set_parameter passes val as a UTF-8 string, so the two calls need
  /// different argument handling despite sharing parameter names.
  /// </summary>
  private delegate uint raltefen_training_tool_get_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string parameter, IntPtr val);
  /// <summary>
  /// product_set is the only string beyond the three identifiers; model_info is passed as a bare
  /// address.
  /// </summary>
  private delegate uint raltefen_training_tool_get_product_variant_set_info_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string product_set, IntPtr model_info);
  /// <summary>
  /// Compared with get_image, a format string is inserted before width, moving width to sixth
  /// place; code adapted from get_image must add format at exactly that position.
  /// </summary>
  private delegate uint raltefen_training_tool_get_sample_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string view_key, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string format, int width, IntPtr view_image);
  /// <summary>
  /// Only the three identifiers and a pointer, the smallest shape of any pointer-taking delegate in
  /// this class.
  /// </summary>
  private delegate uint raltefen_training_tool_get_status_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr status);
  /// <summary>
  /// Identical in shape to export_to_file; only the native function each delegate is bound to tells
  /// them apart.
  /// </summary>
  private delegate uint raltefen_training_tool_import_from_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string file_name);
  /// <summary>
  /// Shares the export_to_memory shape; if tool_data comes from a managed buffer, that buffer must
  /// be pinned for the whole call so the garbage collector cannot move it.
  /// </summary>
  private delegate uint raltefen_training_tool_import_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr tool_data);
  /// <summary>
  /// No arguments beyond the identifiers and no pointer, so the returned uint is the only thing
  /// that comes back.
  /// </summary>
  private delegate uint raltefen_training_tool_interrupt_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name);
  /// <summary>
  /// tool_task is a uint passed by value, so a value above int.MaxValue, for example 0x80000000,
  /// travels unchanged rather than as a negative number.
  /// </summary>
  private delegate uint raltefen_training_tool_interrupt_task_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, uint tool_task);
  /// <summary>
  /// options precedes gpu_list, both strings, and nothing but the uint comes back.
  /// </summary>
  private delegate uint raltefen_training_tool_label_checker_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string gpu_list);
  /// <summary>
  /// ascending is declared int, not bool, so no bool marshaling applies and the caller's 32-bit
  /// value reaches native code as is; filter and sort are adjacent strings, so swapping them still
  /// compiles.
  /// </summary>
  private delegate uint raltefen_training_tool_list_database_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string sort, int ascending, IntPtr res_buffer);
  /// <summary>
  /// Same shape as get_status; only the bound entry point differs.
  /// </summary>
  private delegate uint raltefen_training_tool_list_parameters_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr val);
  /// <summary>
  /// One extra string, deployment_target, and no output pointer.
  /// </summary>
  private delegate uint raltefen_training_tool_make_target_compatible_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string deployment_target);
  /// <summary>
  /// filter then gpu_list; unlike list_database, there is no output pointer, so only the uint comes
  /// back.
  /// </summary>
  private delegate uint raltefen_training_tool_process_database_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string gpu_list);
  /// <summary>
  /// Same shape as import_from_file and export_to_file: the three identifiers plus one string.
  /// </summary>
  private delegate uint raltefen_training_tool_remove_class_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string name);
  /// <summary>
  /// name and new_name are adjacent strings of the same type, so the compiler cannot catch them
  /// being passed in reverse order.
  /// </summary>
  private delegate uint raltefen_training_tool_rename_class_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string new_name);
  /// <summary>
  /// Same shape as interrupt, yet a separate delegate type.
  /// </summary>
  private delegate uint raltefen_training_tool_reset_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name);
  /// <summary>
  /// bookmark is a uint by value after filter; a value such as 4294967295 passes unchanged.
  /// </summary>
  private delegate uint raltefen_training_tool_set_bookmark_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, uint bookmark);
  /// <summary>
  /// color travels as a UTF-8 string, not a number, and no conversion or check is applied to it in
  /// managed code.
  /// </summary>
  private delegate uint raltefen_training_tool_set_class_color_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string color);
  /// <summary>
  /// Same shape as get_mask; mask_image is a bare address, so any managed buffer behind it must
  /// stay pinned until the call returns.
  /// </summary>
  private delegate uint raltefen_training_tool_set_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, IntPtr mask_image);
  /// <summary>
  /// filter and memo are consecutive strings, so passing them in the wrong order compiles.
  /// </summary>
  private delegate uint raltefen_training_tool_set_memo_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string memo);
  /// <summary>
  /// val is a string here, marshaled through the UTF-8 marshaler like the identifiers, unlike the
  /// pointer in get_parameter.
  /// </summary>
  private delegate uint raltefen_training_tool_set_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string parameter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string val);
  /// <summary>
  /// group is a string, whereas the train and validation setters below take an int in the same
  /// position.
  /// </summary>
  private delegate uint raltefen_training_tool_set_view_group_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string group);
  /// <summary>
  /// train is an int passed as is after filter, with no bool conversion.
  /// </summary>
  private delegate uint raltefen_training_tool_set_view_train_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, int train);
  /// <summary>
  /// Same layout as set_view_train, with validation as the int.
  /// </summary>
  private delegate uint raltefen_training_tool_set_view_validation_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string filter, int validation);
  /// <summary>
  /// Compared with train, options is inserted ahead of gpu_list and training_artifact_key follows
  /// it, so a caller moving from train must shift gpu_list to fifth place.
  /// </summary>
  private delegate uint raltefen_training_tool_train2_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string gpu_list, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string training_artifact_key);
  /// <summary>
  /// Extends train2 with a callback delegate that is marshaled to a native function pointer. The
  /// runtime keeps that delegate alive only for the duration of this call. If native code may
  /// invoke it after the call returns, the caller must hold a reference to it until then. Otherwise
  /// the garbage collector can reclaim it, and the later native call into it can crash the process.
  /// </summary>
  private delegate uint raltefen_training_tool_train3_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string options, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string gpu_list, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string training_artifact_key, callback_train_cancelled_delegate callback_train_cancelled);
  /// <summary>
  /// The shortest training signature: gpu_list follows the identifiers directly, with no options or
  /// artifact key.
  /// </summary>
  private delegate uint raltefen_training_tool_train_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")]string gpu_list);
}

}
