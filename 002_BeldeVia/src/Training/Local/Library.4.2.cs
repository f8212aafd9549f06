/*
 * Declares the native-call signatures that the Library class can bind to: each nested private
 * delegate type fixes one entry point's parameter list and its UInt32 result, and none holds a
 * body or state. Every string parameter goes through UTF8Marshaler, numeric arrays go out as
 * pointers to their first element, and IntPtr arguments pass raw addresses with no conversion. No
 * UnmanagedFunctionPointer attribute is applied, so the platform's default calling convention
 * governs any instance bound to native code. Being private members of a partial class, these types
 * are reachable only from code inside Library.
 */
using System;
using System.Runtime.InteropServices;

using BeldeVia.Local;


namespace BeldeVia.Training.Local {

	partial class Library : BeldeVia.Local.Library {




		/// <summary>
		/// Takes only four UTF8 strings, so only the file's name crosses the boundary and the
		/// managed side never reads its contents for this call.
		/// </summary>
		private delegate UInt32 raltefen_training_import_talmevo_model_from_file_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string file_name);


		/// <summary>
		/// Same three leading names as the file variant, but a raw pointer replaces the file name;
		/// interop neither pins nor copies what it addresses, so that memory must stay valid until
		/// the call returns.
		/// </summary>
		private delegate UInt32 raltefen_training_import_talmevo_model_from_memory_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			IntPtr buffer);


		/// <summary>
		/// Name, path and archive all travel as UTF8 strings, so the archive is identified by text
		/// rather than handed over as data.
		/// </summary>
		private delegate UInt32 raltefen_training_import_workspace_from_file_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_path,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_archive);


		/// <summary>
		/// Memory counterpart of the file import: the archive string becomes an IntPtr, with the
		/// same rule that the pointed-to data must outlive the call.
		/// </summary>
		private delegate UInt32 raltefen_training_import_workspace_from_memory_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_path,
			IntPtr workspace_data);


		/// <summary>
		/// The image is an opaque IntPtr; the sample is addressed by workspace, stream and sample
		/// name, with no tool name in the path.
		/// </summary>
		private delegate UInt32 raltefen_training_init_sample_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string sample_name,
			IntPtr image);


		/// <summary>
		/// A region is added by name here but removed by UInt32 index in the remove signature
		/// below, so callers must map names to positions themselves.
		/// </summary>
		private delegate UInt32 raltefen_training_layout_model_add_region_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string region_name);


		/// <summary>
		/// The UInt32 return cannot hold a list, so any region listing can only come back through
		/// the memory that result addresses.
		/// </summary>
		private delegate UInt32 raltefen_training_layout_model_list_regions_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name,
			IntPtr result);


		/// <summary>
		/// region_idx is unsigned, so a negative sentinel such as -1 cannot be passed without an
		/// explicit cast that turns it into a large positive value.
		/// </summary>
		private delegate UInt32 raltefen_training_layout_model_remove_region_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name,
			UInt32 region_idx);


		/// <summary>
		/// depth is a signed Int32, unlike the UInt32 indexes elsewhere in this class, so negative
		/// values reach the native side unchanged.
		/// </summary>
		private delegate UInt32 raltefen_training_list_parameters_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string parameter_path,
			Int32 depth,
			IntPtr val);


		/// <summary>
		/// Samples are listed per workspace and stream only; no tool name is part of this path.
		/// </summary>
		private delegate UInt32 raltefen_training_list_samples_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			IntPtr buffer);


		/// <summary>
		/// The only parameter is the output pointer, so this call has no name arguments to scope
		/// the listing.
		/// </summary>
		private delegate UInt32 raltefen_training_list_workspaces_delegate(IntPtr workspace_list);


		/// <summary>
		/// No node name or index is passed: adding takes only the model's four-part path, while
		/// removal below needs a UInt32 position.
		/// </summary>
		private delegate UInt32 raltefen_training_model_add_node_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name);


		/// <summary>
		/// Same four-name path as the add call, plus an output pointer, since the UInt32 return
		/// cannot itself carry a list.
		/// </summary>
		private delegate UInt32 raltefen_training_model_list_nodes_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name,
			IntPtr result);


		/// <summary>
		/// node_idx is unsigned like region_idx, so the same rule about negative sentinels applies.
		/// </summary>
		private delegate UInt32 raltefen_training_model_remove_node_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string model_name,
			UInt32 node_idx);


		/// <summary>
		/// recover_from_auto_save is a plain UInt32 rather than bool, so the value goes through as
		/// a 32-bit integer with no boolean conversion applied.
		/// </summary>
		private delegate UInt32 raltefen_training_open_workspace_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_path,
			UInt32 recover_from_auto_save);


		/// <summary>
		/// Device choice is passed as the gpu_list string rather than a numeric index, unlike the
		/// gpu_index int of the labeler calls.
		/// </summary>
		private delegate UInt32 raltefen_training_process_sample_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string sample_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string gpu_list);


		/// <summary>
		/// With LPArray and no SizeParamIndex, each array reaches native code as a single pointer
		/// with no length, so outer_count_points, count_inners and the entries of
		/// inner_count_points are the only size information the callee receives. Each count here
		/// comes before its array; the labeler signatures put the count after it.
		/// </summary>
		private delegate UInt32 raltefen_training_red_add_region_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name,
			UInt32 outer_count_points,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8)] double[] outer_points,
			UInt32 count_inners,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] UInt32[] inner_count_points,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8)] double[] inner_points);


		/// <summary>
		/// gpu_index is a signed int while clear_pos and clear_neg are separate UInt32 values, so
		/// the two can be set independently in one call.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_clear_prior_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			int gpu_index,
			UInt32 clear_pos,
			UInt32 clear_neg);


		/// <summary>
		/// Here each array is followed by its own count, the reverse of red_add_region, so argument
		/// order must be checked per signature. previous_label_image goes in as an IntPtr alongside
		/// the two output pointers; none of the three is marshaled.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_decoding_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key,
			int gpu_index,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] UInt32[] labeled_points, UInt32 labeled_points_count,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] UInt32[] bound_boxes, UInt32 bound_boxes_count,
			IntPtr previous_label_image,
			IntPtr output_label,
			IntPtr output_logit);


		/// <summary>
		/// format is a UTF8 string and force a signed int, both passed by value; the result is
		/// reported only as the UInt32 return.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_encoding_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string format,
			int gpu_index,
			int force);


		/// <summary>
		/// Load takes a textual GPU request and an output pointer, with no workspace names, whereas
		/// the matching unload takes workspace, stream and tool plus an int gpu_index.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_load_decoder_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string requested_gpu,
			IntPtr allocated_gpu);


		/// <summary>
		/// Identical in shape to the decoder load, yet a distinct delegate type, so an instance of
		/// one cannot be assigned to a variable of the other.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_load_encoder_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string requested_gpu,
			IntPtr allocated_gpu);


		/// <summary>
		/// Only names and a gpu_index go in; points, label and logit are all IntPtr outputs, so the
		/// caller supplies every destination.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_suggest_initial_label_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key,
			int gpu_index,
			IntPtr output_points,
			IntPtr output_label,
			IntPtr output_logit);


		/// <summary>
		/// Unload identifies its target by workspace, stream, tool and integer gpu_index, not by
		/// the string passed at load time.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_unload_decoder_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			int gpu_index);


		/// <summary>
		/// Same signature as the decoder unload; separate types keep the two entry points from
		/// being swapped by assignment.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_unload_encoder_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			int gpu_index);


		/// <summary>
		/// Unlike the two unload calls above, this one takes a view_key and no gpu_index.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_unload_encoding_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key);


		/// <summary>
		/// labeled_points is followed by its count, as in decoding; label_image is an unmarshaled
		/// IntPtr that must stay valid for the call.
		/// </summary>
		private delegate UInt32 raltefen_training_red_assisted_labeler_update_prior_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key,
			int gpu_index,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] UInt32[] labeled_points, UInt32 labeled_points_count,
			IntPtr label_image);


		/// <summary>
		/// The target is chosen by view_key and class_name, and region is the only pointer
		/// argument.
		/// </summary>
		private delegate UInt32 raltefen_training_red_get_region_image_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name,
			IntPtr region);


		/// <summary>
		/// Takes a filter string where the region-image getter takes a view_key, so one call can
		/// address views selected by text.
		/// </summary>
		private delegate UInt32 raltefen_training_red_label_views_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string filter,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name);


		/// <summary>
		/// Only the three scoping names are passed; any measured value can come back only as the
		/// UInt32 return.
		/// </summary>
		private delegate UInt32 raltefen_training_red_measure_baseline_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);


		/// <summary>
		/// labeled is passed as a UInt32 before region_idx; both are plain integers, so their order
		/// in the call must match this signature exactly.
		/// </summary>
		private delegate UInt32 raltefen_training_red_remove_region_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string view_key,
			UInt32 labeled,
			UInt32 region_idx);


		/// <summary>
		/// Mirrors the getter's shape but selects by filter instead of view_key, the same selector
		/// used by label_views.
		/// </summary>
		private delegate UInt32 raltefen_training_red_set_region_image_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string filter,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string class_name,
			IntPtr region);


		/// <summary>
		/// Takes only the three scoping names, so nothing beyond them and the UInt32 return crosses
		/// the boundary.
		/// </summary>
		private delegate UInt32 raltefen_training_restore_loss_graph_data_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);


		/// <summary>
		/// width and height are UInt32, and the six doubles are passed by value in the order m00,
		/// m10, m01, m11, m02, m12, grouped by the second index; since all six share one type, a
		/// swapped order compiles without error. mask_image is a raw pointer.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_add_view_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string name,
			UInt32 width,
			UInt32 height,
			double m00, double m10, double m01, double m11, double m02, double m12,
			IntPtr mask_image);


		/// <summary>
		/// Same three-name shape as discard_preview below; the two differ only by entry point.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_apply_preview_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);


		/// <summary>
		/// The extra name string selects which views to clear within the tool.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_clear_views_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string name);


		/// <summary>
		/// Shares apply_preview's signature, so only the chosen entry point decides the effect.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_discard_preview_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name);


		/// <summary>
		/// Export and import share one shape of three names plus a buffer pointer; the direction of
		/// data flow is set only by which entry point is bound.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_export_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			IntPtr buffer);


		/// <summary>
		/// Same shape as set_mask at the end of the class, with mask_image as the only pointer.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_get_mask_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			IntPtr mask_image);


		/// <summary>
		/// The buffer is an unmarshaled IntPtr, so its contents must remain valid until the call
		/// returns.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_import_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			IntPtr buffer);


		/// <summary>
		/// image_key names the source image, and preview is a pointer the native side receives
		/// unchanged.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_preview_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string image_key,
			IntPtr preview);


		/// <summary>
		/// Counterpart of get_mask with the identical parameter list, so the two are told apart
		/// only by name.
		/// </summary>
		private delegate UInt32 raltefen_training_roi_set_mask_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string tool_name,
			IntPtr mask_image);


	}


}
