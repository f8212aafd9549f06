/*
 * Declares private delegate types that mirror native training functions, one type per entry point,
 * usable only inside the partial Library class that extends the local Library. Every delegate
 * returns a uint. Every string argument goes through the UTF8Marshaler custom marshaler, so
 * managed strings cross as UTF-8 text instead of through the runtime's default string marshaling.
 * Images, buffers and result holders cross as raw IntPtr values. The declarations have no
 * behaviour of their own: each parameter list is a positional contract with native code, and they
 * are listed in alphabetical order of native name. None of them carries an
 * UnmanagedFunctionPointer attribute, so any of them bound to native code uses the platform's
 * default calling convention.
 */
using System;
using System.Runtime.InteropServices;
using BeldeVia.Local;

namespace BeldeVia.Training.Local
{
    internal partial class Library : BeldeVia.Local.Library
    {
        /// <summary>
        /// The workspace, stream and tool names pick one tool, and most delegates below begin with
        /// that same triple. timeout is unsigned 32-bit, so a negative managed int must not be cast
        /// into it: -1 would arrive as 4294967295.
        /// </summary>
        private delegate uint raltefen_training_hpo_wait_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, uint timeout);

        /// <summary>
        /// The file and memory variants of each import share their first three arguments and differ
        /// only in the last one: a path string here, a raw pointer in the next declaration.
        /// </summary>
        private delegate uint raltefen_training_import_artifact_from_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string file_name);

        /// <summary>
        /// buffer is a bare IntPtr, so nothing is copied or pinned on the caller's behalf. The
        /// memory it points at must stay valid and unmoved for the whole native call, for example
        /// pinned managed memory or unmanaged memory.
        /// </summary>
        private delegate uint raltefen_training_import_artifact_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, IntPtr buffer);

        /// <summary>
        /// This type has exactly the same shape as the artifact import from a file. Nothing at
        /// compile time catches one of the two being bound to the other's native function.
        /// </summary>
        private delegate uint raltefen_training_import_talmevo_model_from_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string file_name);

        /// <summary>
        /// The shape matches the artifact memory import, with the same pointer lifetime rule for
        /// buffer.
        /// </summary>
        private delegate uint raltefen_training_import_talmevo_model_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, IntPtr buffer);

        /// <summary>
        /// Workspace-level calls take no stream or tool name. All three arguments here are strings,
        /// so swapping workspace_path and workspace_archive still compiles but hands each value to
        /// the wrong native parameter.
        /// </summary>
        private delegate uint raltefen_training_import_workspace_from_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_path, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_archive);

        /// <summary>
        /// workspace_data replaces the archive path with a raw pointer, and the caller keeps
        /// ownership of the memory behind it.
        /// </summary>
        private delegate uint raltefen_training_import_workspace_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_path, IntPtr workspace_data);

        /// <summary>
        /// The third string is sample_name, not a tool name, even though most neighbours put
        /// tool_name in that position. image is an unmanaged pointer that the caller must keep
        /// alive during the call.
        /// </summary>
        private delegate uint raltefen_training_init_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string sample_name, IntPtr image);

        /// <summary>
        /// Five consecutive strings deepen the path from workspace to region. Because they share
        /// one type, their order is the only thing tying each value to its native parameter.
        /// </summary>
        private delegate uint raltefen_training_layout_model_add_region_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string region_name);

        /// <summary>
        /// result is where the native side writes the region listing. Its layout and ownership are
        /// whatever the caller allocated before the call.
        /// </summary>
        private delegate uint raltefen_training_layout_model_list_regions_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name, IntPtr result);

        /// <summary>
        /// Adding takes a region name, but removal takes region_idx, an unsigned position, so
        /// callers have to know the index the listing reports.
        /// </summary>
        private delegate uint raltefen_training_layout_model_remove_region_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name, uint region_idx);

        /// <summary>
        /// depth is a signed int, while most counts and indexes here are uint. Its width and sign
        /// must match the native declaration and should not be changed to match the others.
        /// </summary>
        private delegate uint raltefen_training_list_parameters_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string parameter_path, int depth, IntPtr val);

        /// <summary>
        /// buffer receives the sample listing for one stream; no tool name is involved.
        /// </summary>
        private delegate uint raltefen_training_list_samples_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, IntPtr buffer);

        /// <summary>
        /// The only argument is the output pointer, so the call has no filter of any kind.
        /// </summary>
        private delegate uint raltefen_training_list_workspaces_delegate(IntPtr workspace_list);

        /// <summary>
        /// The node-level calls mirror the layout-region calls above, but add_node takes no name
        /// beyond model_name.
        /// </summary>
        private delegate uint raltefen_training_model_add_node_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name);

        /// <summary>
        /// result is caller-supplied storage that the native side fills.
        /// </summary>
        private delegate uint raltefen_training_model_list_nodes_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name, IntPtr result);

        /// <summary>
        /// UInt32 and uint are the same type, so node_idx marshals exactly like region_idx in the
        /// region removal above.
        /// </summary>
        private delegate uint raltefen_training_model_remove_node_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name, UInt32 node_idx);

        /// <summary>
        /// recover_from_auto_save is a uint, not a bool, so it crosses as a plain 32-bit integer
        /// and no bool marshaling rule applies.
        /// </summary>
        private delegate uint raltefen_training_open_workspace_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_path, uint recover_from_auto_save);

        /// <summary>
        /// gpu_list is passed as a single UTF-8 string rather than as an array, so any structure
        /// inside it is parsed by the native side.
        /// </summary>
        private delegate uint raltefen_training_process_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string sample_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string gpu_list);

        /// <summary>
        /// Arrays cross as pointers to their first element and carry no length. That is why
        /// outer_count_points and count_inners travel as separate arguments, and inner_count_points
        /// holds one count per inner entry. The counts must agree with the array contents, because
        /// the native side cannot check them.
        /// </summary>
        private delegate uint raltefen_training_red_add_region_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name, uint outer_count_points, double[] outer_points, uint count_inners, uint[] inner_count_points, double[] inner_points);

        /// <summary>
        /// gpu_index is a signed int here and in the other assisted-labeler calls, while clear_pos
        /// and clear_neg are uints passed side by side. Swapping those two compiles without
        /// complaint.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_clear_prior_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, int gpu_index, uint clear_pos, uint clear_neg);

        /// <summary>
        /// Each uint array is paired with its own count for the same reason as in the region-add
        /// call. previous_label_image is an input pointer, and output_label and output_logit are
        /// caller-provided destinations.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_decoding_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key, int gpu_index, uint[] labeled_points, uint labeled_points_count, uint[] bound_boxes, uint bound_boxes_count, IntPtr previous_label_image, IntPtr output_label, IntPtr output_logit);

        /// <summary>
        /// format is a string and force is a signed int. Both come after view_key, which names the
        /// view being encoded.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_encoding_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string format, int gpu_index, int force);

        /// <summary>
        /// requested_gpu goes in as text, and allocated_gpu is a pointer the native side writes to.
        /// Reading it afterwards requires storage the caller prepared.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_load_decoder_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string requested_gpu, IntPtr allocated_gpu);

        /// <summary>
        /// The shape is identical to the decoder load, so the two are told apart only by the native
        /// function each is bound to.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_load_encoder_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string requested_gpu, IntPtr allocated_gpu);

        /// <summary>
        /// The three outputs are all raw pointers to caller storage. Apart from the selector
        /// strings and gpu_index, nothing is passed in.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_suggest_initial_label_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key, int gpu_index, IntPtr output_points, IntPtr output_label, IntPtr output_logit);

        /// <summary>
        /// The decoder and encoder unloads have identical shapes and take the GPU index rather than
        /// the string used when loading.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_unload_decoder_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, int gpu_index);

        /// <summary>
        /// The shape is identical to the decoder unload, with the same positional order of names
        /// and GPU index.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_unload_encoder_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, int gpu_index);

        /// <summary>
        /// This call takes no GPU index, only the names down to view_key.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_unload_encoding_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key);

        /// <summary>
        /// labeled_points is paired with labeled_points_count because an array crosses without a
        /// length. label_image is an input pointer.
        /// </summary>
        private delegate uint raltefen_training_red_assisted_labeler_update_prior_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key, int gpu_index, uint[] labeled_points, uint labeled_points_count, IntPtr label_image);

        /// <summary>
        /// region is a pointer the native side fills for the chosen view and class.
        /// </summary>
        private delegate uint raltefen_training_red_get_region_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name, IntPtr region);

        /// <summary>
        /// This call takes only strings and no buffer, so any result stays on the native side and
        /// only the uint return comes back.
        /// </summary>
        private delegate uint raltefen_training_red_label_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name);

        /// <summary>
        /// Only the tool triple is passed.
        /// </summary>
        private delegate uint raltefen_training_red_measure_baseline_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);

        /// <summary>
        /// labeled and region_idx are adjacent uints, so their order alone keeps them apart, and
        /// swapping them silently changes which region is targeted.
        /// </summary>
        private delegate uint raltefen_training_red_remove_region_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key, uint labeled, uint region_idx);

        /// <summary>
        /// The set call takes filter where the get call takes view_key. region is a caller-owned
        /// pointer read by the native side.
        /// </summary>
        private delegate uint raltefen_training_red_set_region_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string filter, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name, IntPtr region);

        /// <summary>
        /// Only the tool triple is passed; the delegate shape gives no output channel other than
        /// the uint return.
        /// </summary>
        private delegate uint raltefen_training_restore_loss_graph_data_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);

        /// <summary>
        /// width and height are unsigned. The six doubles go individually in the order m00, m10,
        /// m01, m11, m02, m12, and because they share one type, a reordering compiles and binds
        /// without error but hands the native side the wrong entries. mask_image is a raw pointer.
        /// </summary>
        private delegate uint raltefen_training_roi_add_view_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IntPtr mask_image);

        /// <summary>
        /// The apply and discard preview calls have identical shapes, so only the bound native
        /// function distinguishes them.
        /// </summary>
        private delegate uint raltefen_training_roi_apply_preview_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);

        /// <summary>
        /// name is the fourth string and selects which views are cleared.
        /// </summary>
        private delegate uint raltefen_training_roi_clear_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string name);

        /// <summary>
        /// The shape matches the apply preview declaration above.
        /// </summary>
        private delegate uint raltefen_training_roi_discard_preview_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);

        /// <summary>
        /// buffer is caller-provided storage for the exported data, with the same lifetime rule as
        /// the other raw pointers.
        /// </summary>
        private delegate uint raltefen_training_roi_export_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, IntPtr buffer);

        /// <summary>
        /// mask_image is an output pointer and the counterpart of the mask passed when a view is
        /// added.
        /// </summary>
        private delegate uint raltefen_training_roi_get_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name, IntPtr mask_image);
    }
}
