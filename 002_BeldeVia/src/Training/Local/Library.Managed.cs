/*
 * Declares delegate types for a training interface: two public callback shapes and many private
 * function shapes. Most of the private shapes take workspace, stream and tool name strings plus
 * numbers or raw pointers, and all of them return a UInt32. Every String parameter goes through
 * the UTF8Marshaler custom marshaler, while IntPtr parameters pass raw addresses with no
 * conversion. None of the delegate types carries UnmanagedFunctionPointer, so the platform default
 * calling convention applies whenever they are marshaled to or from function pointers.
 */
using System;
using System.Runtime.InteropServices;
using BeldeVia.Training;
using BeldeVia.Local;
using NLog;

namespace BeldeVia.Training.Local
{
  internal partial class Library : BeldeVia.Local.Library
  {
    /// <summary>
    /// A parameterless, void-returning callback type. When an instance is handed to native code as
    /// a function pointer, the caller must keep the delegate object referenced for as long as
    /// native code may call it, because the garbage collector does not track the native copy.
    /// </summary>
    public delegate void callback_after_save_delegate();

    /// <summary>
    /// Returns bool with no MarshalAs, so across interop the result is marshaled by default as a
    /// 4-byte Win32 BOOL: false becomes 0 and true becomes 1. A native caller must therefore read
    /// it as a 32-bit integer, not a one-byte bool.
    /// </summary>
    public delegate bool callback_train_cancelled_delegate();

    /// <summary>
    /// Five strings (workspace, stream, tool, view_id, id) come before four Double values, which
    /// pass by value as 64-bit floats. Marshaling relies purely on position, so the native function
    /// must declare the same order and types; swapping pos_x and pos_y here would silently exchange
    /// the coordinates.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_add_feature_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String view_id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String id, Double pos_x, Double pos_y, Double angle, Double width);
    /// <summary>
    /// Has exactly the same parameter list as the remove_model delegate below, yet the two remain
    /// distinct delegate types, and an instance of one cannot be assigned to the other.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_add_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String model_name);
    /// <summary>
    /// Like add_model but with a trailing UInt32 model_type, passed as an unsigned 32-bit value;
    /// nothing in this class gives its values any meaning.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_create_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String model_name, UInt32 model_type);
    /// <summary>
    /// buffer is an IntPtr, so nothing is copied or converted: the caller supplies an address and
    /// is responsible for the memory it points to and for reading whatever is there after the call.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_export_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String model_name, IntPtr buffer);
    /// <summary>
    /// Identical parameters to the export_model shape; here too the buffer is a raw address whose
    /// layout and lifetime are handled by the caller, not by the marshaler.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_import_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String model_name, IntPtr buffer);
    /// <summary>
    /// Takes only the three scope names plus res_buffer, with no model or view name, so the call is
    /// scoped by workspace, stream and tool alone.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_list_models_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, IntPtr res_buffer);
    /// <summary>
    /// labeled is a UInt32 rather than bool, so it travels as a plain 32-bit integer with no BOOL
    /// conversion. feature_idx is unsigned here, whereas the set_feature delegates below take a
    /// signed Int32 index, and each must keep matching its own native counterpart.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_remove_feature_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String view_id, UInt32 labeled, UInt32 feature_idx);
    private delegate UInt32 raltefen_training_blue_remove_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String model_name);
    /// <summary>
    /// Carries two marshaled names, model_name and new_name, in that order; swapping them at a call
    /// site would still compile and marshal without error.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_rename_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String model_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String new_name);
    /// <summary>
    /// Same leading parameters as add_feature, but with a signed Int32 feature_idx inserted after
    /// view_id. This shifts id and the four Double values one position later than in add_feature.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_set_feature_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String view_id, Int32 feature_idx, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String id, Double pos_x, Double pos_y, Double angle, Double width);
    /// <summary>
    /// Extends set_feature with a trailing Double height, giving five floating-point values after
    /// id. Keep height last, since positional marshaling would otherwise feed the width value into
    /// height.
    /// </summary>
    private delegate UInt32 raltefen_training_blue_set_feature_rect_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String view_id, Int32 feature_idx, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String id, Double pos_x, Double pos_y, Double angle, Double width, Double height);
    /// <summary>
    /// num_classes is a signed Int32 while the result is UInt32; a negative count passes to native
    /// code unchanged as its two's-complement bits, because the delegate performs no check.
    /// </summary>
    private delegate UInt32 raltefen_training_calculate_max_buffer_size_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, Int32 num_classes);
    /// <summary>
    /// Takes only the three scope names, like the hpo_interrupt, hpo_pause and hpo_resume
    /// delegates; these four types share one signature yet remain distinct delegate types.
    /// </summary>
    private delegate UInt32 raltefen_training_clear_backup_loss_graph_data_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name);
    /// <summary>
    /// Scoped by workspace name alone. discard_auto_save is a UInt32 passed as a raw 32-bit integer
    /// rather than a marshaled bool, so any value, not just 0 or 1, reaches native code unchanged.
    /// </summary>
    private delegate UInt32 raltefen_training_close_workspace_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, UInt32 discard_auto_save);
    /// <summary>
    /// Addresses a sample by workspace, stream and sample name, with no tool name; the free_sample
    /// and get_sample delegates use the same three-name scope.
    /// </summary>
    private delegate UInt32 raltefen_training_create_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String sample_name);
    /// <summary>
    /// Two marshaled strings, workspace_name then workspace_path. Both go through UTF8Marshaler, so
    /// path characters are converted by that marshaler and not by the default ANSI or Unicode
    /// string marshaling.
    /// </summary>
    private delegate UInt32 raltefen_training_create_workspace_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_path);
    /// <summary>
    /// count is a Double, not an integer, so a fractional value passes through unchanged; the
    /// validation-set delegate below has the identical signature.
    /// </summary>
    private delegate UInt32 raltefen_training_database_select_training_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String filter, Double count);
    private delegate UInt32 raltefen_training_database_select_validation_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String filter, Double count);
    /// <summary>
    /// Same as the plain file export but with a UInt32 artifact_type inserted before file_name, so
    /// the two shapes differ in arity and cannot be swapped.
    /// </summary>
    private delegate UInt32 raltefen_training_export_artifact_to_file_by_type_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, UInt32 artifact_type, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String file_name);
    private delegate UInt32 raltefen_training_export_artifact_to_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String file_name);
    /// <summary>
    /// The memory variant replaces file_name with training_artifact, a raw address; interpreting
    /// the data it points to is left to the caller.
    /// </summary>
    private delegate UInt32 raltefen_training_export_artifact_to_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, IntPtr training_artifact);
    /// <summary>
    /// The 2 variant adds a trailing export_option string to the to_file shape. Binding either type
    /// to an entry point with the other arity would leave native code reading arguments that were
    /// never passed.
    /// </summary>
    private delegate UInt32 raltefen_training_export_runtime_workspace_to_file2_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_path, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String export_option);
    private delegate UInt32 raltefen_training_export_runtime_workspace_to_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_path);
    /// <summary>
    /// The IntPtr comes second and export_option third, so the option string is the last parameter
    /// in both 2 variants.
    /// </summary>
    private delegate UInt32 raltefen_training_export_runtime_workspace_to_memory2_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, IntPtr workspace_data, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String export_option);
    private delegate UInt32 raltefen_training_export_runtime_workspace_to_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, IntPtr workspace_data);
    /// <summary>
    /// with_images is a signed Int32 here and in the memory variant, while the other flags in this
    /// class are UInt32; each must keep the width and signedness of its native parameter.
    /// </summary>
    private delegate UInt32 raltefen_training_export_workspace_to_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_path, Int32 with_images);
    /// <summary>
    /// Parameter order differs from the file variant: with_images comes before the workspace_data
    /// pointer, and no path is passed.
    /// </summary>
    private delegate UInt32 raltefen_training_export_workspace_to_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, Int32 with_images, IntPtr workspace_data);
    private delegate UInt32 raltefen_training_free_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String sample_name);
    /// <summary>
    /// is_realtime and last_idx are unsigned 32-bit values followed by a raw pointer;
    /// hpo_get_train_info ends with the same three parameters in the same order.
    /// </summary>
    private delegate UInt32 raltefen_training_get_loss_graph_data_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, UInt32 is_realtime, UInt32 last_idx, IntPtr loss_graph_data);
    /// <summary>
    /// The only delegate here that is addressed by a single parameter_path string instead of
    /// workspace, stream and tool names; parameter_value is a raw pointer that the caller owns.
    /// </summary>
    private delegate UInt32 raltefen_training_get_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String parameter_path, IntPtr parameter_value);
    private delegate UInt32 raltefen_training_get_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String sample_name, IntPtr buffer);
    /// <summary>
    /// Takes a path to a trained model rather than workspace scope names, with trained_model_info
    /// passed as a raw pointer.
    /// </summary>
    private delegate UInt32 raltefen_training_get_trained_model_info_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String trained_model_path, IntPtr trained_model_info);
    /// <summary>
    /// filter and val are both marshaled strings placed before the unsigned mode, so argument order
    /// is the only thing that distinguishes them at the native boundary.
    /// </summary>
    private delegate UInt32 raltefen_training_green_tag_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String val, UInt32 mode);
    private delegate UInt32 raltefen_training_green_update_unknown_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String filter);
    /// <summary>
    /// val is a raw pointer here, whereas hpo_set_parameter below takes val as a marshaled string,
    /// so the get and set shapes are not interchangeable.
    /// </summary>
    private delegate UInt32 raltefen_training_hpo_get_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String parameter, IntPtr val);
    private delegate UInt32 raltefen_training_hpo_get_train_info_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, UInt32 is_realtime, UInt32 last_idx, IntPtr train_info);
    private delegate UInt32 raltefen_training_hpo_interrupt_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name);
    private delegate UInt32 raltefen_training_hpo_pause_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name);
    private delegate UInt32 raltefen_training_hpo_resume_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name);
    private delegate UInt32 raltefen_training_hpo_set_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String parameter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String val);
    /// <summary>
    /// Mixes types in a fixed order: UInt32 top_K, Double stop_score, UInt32 timeout, then two
    /// marshaled strings, options and gpu_list. Because a Double sits between two UInt32 values, a
    /// wrong native declaration would misalign every later argument.
    /// </summary>
    private delegate UInt32 raltefen_training_hpo_train_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, UInt32 top_K, Double stop_score, UInt32 timeout, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String options, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String gpu_list);
    /// <summary>
    /// Same three scope names as the other hpo delegates, plus a UInt32 timeout, the same type that
    /// hpo_train uses for its timeout.
    /// </summary>
    private delegate UInt32 raltefen_training_hpo_wait_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, UInt32 timeout);
    /// <summary>
    /// Uses ws_name where the other delegates use workspace_name; parameter names do not affect
    /// marshaling, only position and type do.
    /// </summary>
    private delegate UInt32 raltefen_training_import_artifact_from_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String file_name);
    /// <summary>
    /// The memory counterpart of the file import: file_name is replaced by a raw buffer address,
    /// which the caller must keep valid for the duration of the call.
    /// </summary>
    private delegate UInt32 raltefen_training_import_artifact_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] String tool_name, IntPtr buffer);
  }
}
