/*
 * Exposes the training operations as public static methods on the partial Library class. Each
 * method passes its arguments, unchanged and in the same order, to the member with the same name
 * plus _func, and returns that member's uint result as is. No method here checks arguments,
 * converts types, catches exceptions or keeps state, so each call stands alone and this code
 * enforces no order between calls. Most methods name their target with workspace, stream and tool
 * strings. Results come back through IntPtr arguments that the caller supplies, and the wrapper
 * never allocates, reads or frees them.
 */
using System;

namespace BeldeVia.Training.Local
{
    partial class Library : BeldeVia.Local.Library
    {
        #region API functions
        #region Training Tool
        /// <summary>
        /// deployment_target is a plain string and is not checked here, so an empty or null value
        /// is passed on as given. Any exception thrown by the _func member propagates, because no
        /// method in this class catches one.
        /// </summary>
        public static uint raltefen_training_tool_make_target_compatible(String workspace_name, String stream_name, String tool_name, String deployment_target)
        {
            return raltefen_training_tool_make_target_compatible_func(workspace_name, stream_name, tool_name, deployment_target);
        }
        /// <summary>
        /// tool_task picks one task of the tool, whereas raltefen_training_tool_interrupt below
        /// takes no task argument. Both return the forwarded uint status unchanged.
        /// </summary>
        public static uint raltefen_training_tool_interrupt_task(String workspace_name, String stream_name, String tool_name, uint tool_task)
        {
            return raltefen_training_tool_interrupt_task_func(workspace_name, stream_name, tool_name, tool_task);
        }
        /// <summary>
        /// Takes the same three names as the task variant but no tool_task. It returns as soon as
        /// the forwarded member returns, and the wrapper adds no waiting of its own.
        /// </summary>
        public static uint raltefen_training_tool_interrupt(String workspace_name, String stream_name, String tool_name)
        {
            return raltefen_training_tool_interrupt_func(workspace_name, stream_name, tool_name);
        }
        /// <summary>
        /// timeout is a uint passed through untouched, so this code gives no meaning to its unit or
        /// to a value such as zero. The wrapper neither loops nor sleeps.
        /// </summary>
        public static uint raltefen_training_tool_wait(String workspace_name, String stream_name, String tool_name, uint timeout)
        {
            return raltefen_training_tool_wait_func(workspace_name, stream_name, tool_name, timeout);
        }
        /// <summary>
        /// This takes two adjacent uints, tool_task and then timeout. A swap would still compile,
        /// so keep tool_task first, as in raltefen_training_tool_interrupt_task.
        /// </summary>
        public static uint raltefen_training_tool_wait_on_task(String workspace_name, String stream_name, String tool_name, uint tool_task, uint timeout)
        {
            return raltefen_training_tool_wait_on_task_func(workspace_name, stream_name, tool_name, tool_task, timeout);
        }
        /// <summary>
        /// Takes only the three names, so no parameter values travel through this call. The status
        /// comes back unchanged from the _func member.
        /// </summary>
        public static uint raltefen_training_tool_update_parameters(String workspace_name, String stream_name, String tool_name)
        {
            return raltefen_training_tool_update_parameters_func(workspace_name, stream_name, tool_name);
        }
        /// <summary>
        /// status is a caller-supplied IntPtr forwarded as a raw address. This method does not
        /// allocate, read or free the memory behind it, so the caller keeps ownership and reads it
        /// after the call.
        /// </summary>
        public static uint raltefen_training_tool_get_status(String workspace_name, String stream_name, String tool_name, IntPtr status)
        {
            return raltefen_training_tool_get_status_func(workspace_name, stream_name, tool_name, status);
        }
        /// <summary>
        /// Tool export and import come in file and memory forms. The file forms take a file_name
        /// string and the memory forms take an IntPtr, in the same position after tool_name.
        /// </summary>
        public static uint raltefen_training_tool_export_to_file(String workspace_name, String stream_name, String tool_name, String file_name)
        {
            return raltefen_training_tool_export_to_file_func(workspace_name, stream_name, tool_name, file_name);
        }
        /// <summary>
        /// tool_data is forwarded as a pointer value and never inspected, so IntPtr.Zero reaches
        /// raltefen_training_tool_export_to_memory_func unchanged.
        /// </summary>
        public static uint raltefen_training_tool_export_to_memory(String workspace_name, String stream_name, String tool_name, IntPtr tool_data)
        {
            return raltefen_training_tool_export_to_memory_func(workspace_name, stream_name, tool_name, tool_data);
        }
        /// <summary>
        /// This is the counterpart of the file export, with the same four strings in the same
        /// order. A path that does not exist is not detected here.
        /// </summary>
        public static uint raltefen_training_tool_import_from_file(String workspace_name, String stream_name, String tool_name, String file_name)
        {
            return raltefen_training_tool_import_from_file_func(workspace_name, stream_name, tool_name, file_name);
        }
        /// <summary>
        /// The artifact methods drop the tool_ prefix from their names but still take tool_name as
        /// the third argument. Their argument lists therefore match the tool export calls above.
        /// </summary>
        public static uint raltefen_training_export_artifact_to_file(String workspace_name, String stream_name, String tool_name, String file_name)
        {
            return raltefen_training_export_artifact_to_file_func(workspace_name, stream_name, tool_name, file_name);
        }
        /// <summary>
        /// training_artifact sits where tool_data sits in the tool's memory export: a caller-owned
        /// IntPtr passed on as is, with no length argument.
        /// </summary>
        public static uint raltefen_training_export_artifact_to_memory(String workspace_name, String stream_name, String tool_name, IntPtr training_artifact)
        {
            return raltefen_training_export_artifact_to_memory_func(workspace_name, stream_name, tool_name, training_artifact);
        }
        /// <summary>
        /// artifact_type is inserted between tool_name and file_name. It is a uint forwarded
        /// without any range check, so every uint value, including zero, reaches the _func member.
        /// </summary>
        public static uint raltefen_training_export_artifact_to_file_by_type(String workspace_name, String stream_name, String tool_name, uint artifact_type, String file_name)
        {
            return raltefen_training_export_artifact_to_file_by_type_func(workspace_name, stream_name, tool_name, artifact_type, file_name);
        }
        /// <summary>
        /// This is the memory import counterpart of raltefen_training_tool_export_to_memory, and
        /// tool_data keeps the same position.
        /// </summary>
        public static uint raltefen_training_tool_import_from_memory(String workspace_name, String stream_name, String tool_name, IntPtr tool_data)
        {
            return raltefen_training_tool_import_from_memory_func(workspace_name, stream_name, tool_name, tool_data);
        }
        /// <summary>
        /// The first parameter is named ws_name here instead of workspace_name. Positional callers
        /// are unaffected, but callers that use named arguments must write ws_name.
        /// </summary>
        public static uint raltefen_training_import_artifact_from_file(String ws_name, String stream_name, String tool_name, String file_name)
        {
            return raltefen_training_import_artifact_from_file_func(ws_name, stream_name, tool_name, file_name);
        }
        /// <summary>
        /// buffer is passed straight through. The signature carries no size, so the wrapper cannot
        /// and does not check how much memory it points at.
        /// </summary>
        public static uint raltefen_training_import_artifact_from_memory(String ws_name, String stream_name, String tool_name, IntPtr buffer)
        {
            return raltefen_training_import_artifact_from_memory_func(ws_name, stream_name, tool_name, buffer);
        }
        /// <summary>
        /// This has the same shape as the artifact file import, including the ws_name parameter
        /// name, but goes to its own _func member.
        /// </summary>
        public static uint raltefen_training_import_talmevo_model_from_file(String ws_name, String stream_name, String tool_name, String file_name)
        {
            return raltefen_training_import_talmevo_model_from_file_func(ws_name, stream_name, tool_name, file_name);
        }
        /// <summary>
        /// This is the memory form of the model import above. buffer travels as a raw pointer with
        /// no length argument.
        /// </summary>
        public static uint raltefen_training_import_talmevo_model_from_memory(String ws_name, String stream_name, String tool_name, IntPtr buffer)
        {
            return raltefen_training_import_talmevo_model_from_memory_func(ws_name, stream_name, tool_name, buffer);
        }
        /// <summary>
        /// options is a string forwarded verbatim, and its format is not interpreted here.
        /// statistics is the caller's pointer and comes last.
        /// </summary>
        public static uint raltefen_training_tool_get_database_summary(String workspace_name, String stream_name, String tool_name, String options, IntPtr statistics)
        {
            return raltefen_training_tool_get_database_summary_func(workspace_name, stream_name, tool_name, options, statistics);
        }
        /// <summary>
        /// Two strings, image_name and then options, come before the marking pointer. Because both
        /// are strings, swapping them would still compile.
        /// </summary>
        public static uint raltefen_training_tool_get_marking(String workspace_name, String stream_name, String tool_name, String image_name, String options, IntPtr marking)
        {
            return raltefen_training_tool_get_marking_func(workspace_name, stream_name, tool_name, image_name, options, marking);
        }
        /// <summary>
        /// This preview call passes an image_key and a preview pointer, while the apply and discard
        /// calls below take only the three names. This code imposes no order among the three calls.
        /// </summary>
        public static uint raltefen_training_roi_preview(String workspace_name, String stream_name, String tool_name, String image_key, IntPtr preview)
        {
            return raltefen_training_roi_preview_func(workspace_name, stream_name, tool_name, image_key, preview);
        }
        /// <summary>
        /// Takes only the workspace, stream and tool names. No preview handle is passed, so the
        /// names are all that reach the _func member.
        /// </summary>
        public static uint raltefen_training_roi_apply_preview(String workspace_name, String stream_name, String tool_name)
        {
            return raltefen_training_roi_apply_preview_func(workspace_name, stream_name, tool_name);
        }
        /// <summary>
        /// This mirrors the apply call with the same three arguments, routed to
        /// raltefen_training_roi_discard_preview_func instead.
        /// </summary>
        public static uint raltefen_training_roi_discard_preview(String workspace_name, String stream_name, String tool_name)
        {
            return raltefen_training_roi_discard_preview_func(workspace_name, stream_name, tool_name);
        }
        /// <summary>
        /// feature_idx is an int here but a uint in raltefen_training_blue_remove_feature. A
        /// negative index can therefore reach the set calls, but it cannot be expressed for remove.
        /// </summary>
        public static uint raltefen_training_blue_set_feature(String workspace_name, String stream_name, String tool_name, String view_id, int feature_idx, String id, double pos_x, double pos_y, double angle, double width)
        {
            // pos_x, pos_y, angle and width are four adjacent doubles. The compiler cannot catch a
            // reordering among them, so keep this order when editing either side.
            return raltefen_training_blue_set_feature_func(workspace_name, stream_name, tool_name, view_id, feature_idx, id, pos_x, pos_y, angle, width);
        }
        /// <summary>
        /// This is the same argument list as raltefen_training_blue_set_feature with height
        /// appended at the end. Keep width before height, since both are doubles and a swap would
        /// still compile.
        /// </summary>
        public static uint raltefen_training_blue_set_feature_rect(String workspace_name, String stream_name, String tool_name, String view_id, int feature_idx, String id, double pos_x, double pos_y, double angle, double width, double height)
        {
            // Forwards eleven arguments. Apart from height, which is appended at the end, the list
            // matches the non-rect call position by position.
            return raltefen_training_blue_set_feature_rect_func(workspace_name, stream_name, tool_name, view_id, feature_idx, id, pos_x, pos_y, angle, width, height);
        }
        public static uint raltefen_training_blue_remove_feature(String workspace_name, String stream_name, String tool_name, String view_id, uint labeled, uint feature_idx)
        {
            // labeled and feature_idx are adjacent uints forwarded as given. A swapped pair would
            // compile and reach the _func member without any error here.
            return raltefen_training_blue_remove_feature_func(workspace_name, stream_name, tool_name, view_id, labeled, feature_idx);
        }
        public static uint raltefen_training_blue_create_model(String workspace_name, String stream_name, String tool_name, String model_name, uint model_type)
        {
            // model_type is a uint passed without validation, so any value, including zero,
            // reaches raltefen_training_blue_create_model_func.
            return raltefen_training_blue_create_model_func(workspace_name, stream_name, tool_name, model_name, model_type);
        }
        public static uint raltefen_training_blue_rename_model(String workspace_name, String stream_name, String tool_name, String model_name, String new_name)
        {
            // model_name comes first and new_name second. Both are strings, so argument order is
            // the only guard against renaming the wrong way round.
            return raltefen_training_blue_rename_model_func(workspace_name, stream_name, tool_name, model_name, new_name);
        }
        public static uint raltefen_training_blue_remove_model(String workspace_name, String stream_name, String tool_name, String model_name)
        {
            // Takes only the model name after the three names. Nothing here checks that the model
            // exists.
            return raltefen_training_blue_remove_model_func(workspace_name, stream_name, tool_name, model_name);
        }
        public static uint raltefen_training_blue_list_models(String workspace_name, String stream_name, String tool_name, IntPtr res_buffer)
        {
            // res_buffer is a caller-supplied IntPtr forwarded as a raw value. Nothing is read
            // back from it here, so the caller interprets its contents after the call returns.
            return raltefen_training_blue_list_models_func(workspace_name, stream_name, tool_name, res_buffer);
        }
        public static uint raltefen_training_blue_export_model(String workspace_name, String stream_name, String tool_name, String model_name, IntPtr buffer)
        {
            // Export and import of a single blue model share one signature: model_name, then a raw
            // buffer pointer.
            return raltefen_training_blue_export_model_func(workspace_name, stream_name, tool_name, model_name, buffer);
        }
        public static uint raltefen_training_blue_import_model(String workspace_name, String stream_name, String tool_name, String model_name, IntPtr buffer)
        {
            // Takes the same five arguments in the same order as the export call above. Only the
            // target member differs.
            return raltefen_training_blue_import_model_func(workspace_name, stream_name, tool_name, model_name, buffer);
        }
        public static uint raltefen_training_model_add_node(String workspace_name, String stream_name, String tool_name, String model_name)
        {
            // A node is added by model name alone, with no index. The remove call below instead
            // takes a uint node_idx.
            return raltefen_training_model_add_node_func(workspace_name, stream_name, tool_name, model_name);
        }
        public static uint raltefen_training_model_remove_node(String workspace_name, String stream_name, String tool_name, String model_name, uint node_idx)
        {
            // node_idx is unsigned, so a negative index cannot be expressed. Any uint, including
            // one past the last node, is forwarded unchanged.
            return raltefen_training_model_remove_node_func(workspace_name, stream_name, tool_name, model_name, node_idx);
        }
        public static uint raltefen_training_model_list_nodes(String workspace_name, String stream_name, String tool_name, String model_name, IntPtr result)
        {
            // result is the caller's IntPtr, passed after model_name and never read here.
            return raltefen_training_model_list_nodes_func(workspace_name, stream_name, tool_name, model_name, result);
        }
        public static uint raltefen_training_layout_model_list_regions(String workspace_name, String stream_name, String tool_name, String model_name, IntPtr result)
        {
            // Region listing for layout models has the same argument shape as node listing, with
            // result last.
            return raltefen_training_layout_model_list_regions_func(workspace_name, stream_name, tool_name, model_name, result);
        }
        public static uint raltefen_training_layout_model_add_region(String workspace_name, String stream_name, String tool_name, String model_name, String region_name)
        {
            // Regions are added by a string region_name but removed by a uint region_idx, so the
            // add and remove calls address regions differently.
            return raltefen_training_layout_model_add_region_func(workspace_name, stream_name, tool_name, model_name, region_name);
        }
        public static uint raltefen_training_layout_model_remove_region(String workspace_name, String stream_name, String tool_name, String model_name, uint region_idx)
        {
            // region_idx is forwarded without a bounds check.
            return raltefen_training_layout_model_remove_region_func(workspace_name, stream_name, tool_name, model_name, region_idx);
        }
        public static uint raltefen_training_tool_set_view_train(String workspace_name, String stream_name, String tool_name, String filter, int train)
        {
            // train is an int, not a bool, and is forwarded as is, so any int value reaches the
            // _func member. filter is a string passed verbatim.
            return raltefen_training_tool_set_view_train_func(workspace_name, stream_name, tool_name, filter, train);
        }
        public static uint raltefen_training_tool_set_view_validation(String workspace_name, String stream_name, String tool_name, String filter, int validation)
        {
            // Same shape as the train call, with validation as the int argument.
            return raltefen_training_tool_set_view_validation_func(workspace_name, stream_name, tool_name, filter, validation);
        }
        public static uint raltefen_training_tool_set_view_group(String workspace_name, String stream_name, String tool_name, String filter, String group)
        {
            // group is a string, so the last argument here is text rather than the int used by the
            // two calls above.
            return raltefen_training_tool_set_view_group_func(workspace_name, stream_name, tool_name, filter, group);
        }
        public static uint raltefen_training_tool_accept_views(String workspace_name, String stream_name, String tool_name, String filter)
        {
            // Takes only a filter after the three names and forwards it verbatim.
            return raltefen_training_tool_accept_views_func(workspace_name, stream_name, tool_name, filter);
        }
        public static uint raltefen_training_tool_get_sample_image(String workspace_name, String stream_name, String tool_name, String view_key, String format, int width, IntPtr view_image)
        {
            // format comes before width. width is a signed int forwarded without clamping, so zero
            // or negative values reach the member unchanged.
            return raltefen_training_tool_get_sample_image_func(workspace_name, stream_name, tool_name, view_key, format, width, view_image);
        }
        public static uint raltefen_training_tool_get_image(String workspace_name, String stream_name, String tool_name, String view_key, int width, IntPtr view_image)
        {
            // This has no format argument, so width moves up to the fifth position and view_image
            // follows it.
            return raltefen_training_tool_get_image_func(workspace_name, stream_name, tool_name, view_key, width, view_image);
        }
        public static uint raltefen_training_tool_clear_views(String workspace_name, String stream_name, String tool_name, String filter, int what)
        {
            // what is an int forwarded as is, and its values are not interpreted here.
            return raltefen_training_tool_clear_views_func(workspace_name, stream_name, tool_name, filter, what);
        }
        public static uint raltefen_training_tool_clear_validation_set(String workspace_name, String stream_name, String tool_name)
        {
            // Takes no filter, unlike raltefen_training_tool_clear_views, only the three names.
            return raltefen_training_tool_clear_validation_set_func(workspace_name, stream_name, tool_name);
        }
        public static uint raltefen_training_view_set_mask(String workspace_name, String stream_name, String tool_name, String filter, IntPtr mask_image)
        {
            // set_mask takes a filter string, while get_mask below takes a view_key in the same
            // position. Both pass mask_image as a raw pointer.
            return raltefen_training_view_set_mask_func(workspace_name, stream_name, tool_name, filter, mask_image);
        }
        public static uint raltefen_training_view_get_mask(String workspace_name, String stream_name, String tool_name, String view_key, IntPtr mask_image)
        {
            // mask_image is forwarded as a raw IntPtr here too. The wrapper does not allocate an
            // image for it.
            return raltefen_training_view_get_mask_func(workspace_name, stream_name, tool_name, view_key, mask_image);
        }
        /// <summary>
        /// count is a double, not an integer, and is forwarded without rounding. The same applies
        /// to raltefen_training_database_select_validation_set.
        /// </summary>
        public static uint raltefen_training_database_select_training_set(String workspace_name, String stream_name, String tool_name, String filter, double count)
        {
            // For example, 0.5 and 50.0 both arrive at the _func member as exactly those values.
            // This code does not decide whether count means a fraction or a number of views.
            return raltefen_training_database_select_training_set_func(workspace_name, stream_name, tool_name, filter, count);
        }
        public static uint raltefen_training_database_select_validation_set(String workspace_name, String stream_name, String tool_name, String filter, double count)
        {
            // Same argument list as the training set call, routed to the validation _func member.
            return raltefen_training_database_select_validation_set_func(workspace_name, stream_name, tool_name, filter, count);
        }
        public static uint raltefen_training_roi_set_mask(String workspace_name, String stream_name, String tool_name, IntPtr mask_image)
        {
            // Unlike raltefen_training_view_set_mask, this ROI mask call takes no filter, only the
            // three names and the mask pointer.
            return raltefen_training_roi_set_mask_func(workspace_name, stream_name, tool_name, mask_image);
        }
        public static uint raltefen_training_roi_clear_views(String workspace_name, String stream_name, String tool_name, String name)
        {
            // name is the fourth argument, the same position raltefen_training_roi_add_view uses
            // for it.
            return raltefen_training_roi_clear_views_func(workspace_name, stream_name, tool_name, name);
        }
        public static uint raltefen_training_roi_add_view(String workspace_name, String stream_name, String tool_name, String name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IntPtr mask_image)
        {
            // The six doubles are ordered m00, m10, m01, m11, m02, m12, grouped by their second
            // digit. A caller that passes them as m00, m01, m02, m10, m11, m12 would still compile
            // and send different values. width and height are uints and come before them.
            return raltefen_training_roi_add_view_func(workspace_name, stream_name, tool_name, name, width, height, m00, m10, m01, m11, m02, m12, mask_image);
        }
        public static uint raltefen_training_roi_get_mask(String workspace_name, String stream_name, String tool_name, IntPtr mask_image)
        {
            // This ROI mask read takes neither a filter nor a view key, only the three names and
            // the pointer.
            return raltefen_training_roi_get_mask_func(workspace_name, stream_name, tool_name, mask_image);
        }
        public static uint raltefen_training_roi_export(String workspace_name, String stream_name, String tool_name, IntPtr buffer)
        {
            // ROI export and import each take one buffer pointer after the names. Neither passes a
            // length, so buffer size is not checked in this code.
            return raltefen_training_roi_export_func(workspace_name, stream_name, tool_name, buffer);
        }
        public static uint raltefen_training_roi_import(String workspace_name, String stream_name, String tool_name, IntPtr buffer)
        {
            // Same four arguments as the export, routed to the import member.
            return raltefen_training_roi_import_func(workspace_name, stream_name, tool_name, buffer);
        }
        public static uint raltefen_training_red_label_views(String workspace_name, String stream_name, String tool_name, String filter, String class_name)
        {
            // filter and class_name are adjacent strings, so their order is the only guard against
            // mixing them up.
            return raltefen_training_red_label_views_func(workspace_name, stream_name, tool_name, filter, class_name);
        }
        public static uint raltefen_training_red_set_region_image(String workspace_name, String stream_name, String tool_name, String filter, String class_name, IntPtr region)
        {
            // region is an IntPtr placed after class_name and forwarded as a raw value.
            return raltefen_training_red_set_region_image_func(workspace_name, stream_name, tool_name, filter, class_name, region);
        }
        public static uint raltefen_training_red_get_region_image(String workspace_name, String stream_name, String tool_name, String view_key, String class_name, IntPtr region)
        {
            // Reading takes a view_key where setting takes a filter. class_name stays fourth...
            // fifth in both.
            return raltefen_training_red_get_region_image_func(workspace_name, stream_name, tool_name, view_key, class_name, region);
        }
        public static uint raltefen_training_red_remove_region(String workspace_name, String stream_name, String tool_name, String view_key, uint labeled, uint region_idx)
        {
            // labeled and region_idx are adjacent uints, the same pattern as
            // raltefen_training_blue_remove_feature, and a swap would compile.
            return raltefen_training_red_remove_region_func(workspace_name, stream_name, tool_name, view_key, labeled, region_idx);
        }
        public static uint raltefen_training_red_add_region(String workspace_name, String stream_name, String tool_name, String view_key, String class_name, uint outer_count_points, double[] outer_points, uint count_inners, uint[] inner_count_points, double[] inner_points)
        {
            // The counts and arrays are passed separately and never compared here.
            // outer_count_points is not checked against outer_points.Length, and count_inners is
            // not checked against inner_count_points.Length, so the caller must keep them
            // consistent. A null array is passed on as given.
            return raltefen_training_red_add_region_func(workspace_name, stream_name, tool_name, view_key, class_name, outer_count_points, outer_points, count_inners, inner_count_points, inner_points);
        }
        public static uint raltefen_training_red_measure_baseline(String ws_name, String stream_name, String tool_name)
        {
            // Takes only the three names, with the first one called ws_name.
            return raltefen_training_red_measure_baseline_func(ws_name, stream_name, tool_name);
        }
        public static uint raltefen_training_red_assisted_labeler_load_encoder(String requested_gpu, IntPtr allocated_gpu)
        {
            // Loading takes no workspace, stream or tool names, only requested_gpu as a string and
            // allocated_gpu as a pointer. The unload call below instead takes the names and an int
            // gpu_index.
            return raltefen_training_red_assisted_labeler_load_encoder_func(requested_gpu, allocated_gpu);
        }
        public static uint raltefen_training_red_assisted_labeler_unload_encoder(String ws_name, String stream_name, String tool_name, int gpu_index)
        {
            // gpu_index is a signed int, so a negative index is forwarded unchanged.
            return raltefen_training_red_assisted_labeler_unload_encoder_func(ws_name, stream_name, tool_name, gpu_index);
        }
        public static uint raltefen_training_red_assisted_labeler_encoding(String ws_name, String stream_name, String tool_name, String view_key, String format, int gpu_index, int force)
        {
            // force is an int rather than a bool and is forwarded as given. view_key and format
            // are adjacent strings, so a swap would compile.
            return raltefen_training_red_assisted_labeler_encoding_func(ws_name, stream_name, tool_name, view_key, format, gpu_index, force);
        }
        public static uint raltefen_training_red_assisted_labeler_unload_encoding(String ws_name, String stream_name, String tool_name, String view_key)
        {
            // Takes view_key but no gpu_index, unlike the encoding call above.
            return raltefen_training_red_assisted_labeler_unload_encoding_func(ws_name, stream_name, tool_name, view_key);
        }
        public static uint raltefen_training_red_assisted_labeler_load_decoder(String requested_gpu, IntPtr allocated_gpu)
        {
            // Same two-argument shape as the encoder load.
            return raltefen_training_red_assisted_labeler_load_decoder_func(requested_gpu, allocated_gpu);
        }
        public static uint raltefen_training_red_assisted_labeler_unload_decoder(String ws_name, String stream_name, String tool_name, int gpu_index)
        {
            // Same shape as the encoder unload, routed to the decoder member.
            return raltefen_training_red_assisted_labeler_unload_decoder_func(ws_name, stream_name, tool_name, gpu_index);
        }
        public static uint raltefen_training_red_assisted_labeler_decoding(String ws_name, String stream_name, String tool_name, String view_key, int gpu_index, uint[] labeled_points, uint labeled_points_count, uint[] bound_boxes, uint bound_boxes_count, IntPtr previous_label_image, IntPtr output_label, IntPtr output_logit)
        {
            // Each uint array travels with its own count: labeled_points with
            // labeled_points_count, and bound_boxes with bound_boxes_count. The counts are not
            // derived from the arrays here, so the caller must keep them in step. Three IntPtr
            // values follow and are passed as raw addresses.
            return raltefen_training_red_assisted_labeler_decoding_func(ws_name, stream_name, tool_name, view_key, gpu_index, labeled_points, labeled_points_count, bound_boxes, bound_boxes_count, previous_label_image, output_label, output_logit);
        }

        public static uint raltefen_training_red_assisted_labeler_suggest_initial_label(String ws_name, String stream_name, String tool_name, String view_key, int gpu_index, IntPtr output_points, IntPtr output_label, IntPtr output_logit)
        {
            // The three pointers come in the order output_points, output_label, output_logit. All
            // are IntPtr, so a swap would compile.
            return raltefen_training_red_assisted_labeler_suggest_initial_label_func(ws_name, stream_name, tool_name, view_key, gpu_index, output_points, output_label, output_logit);
        }

        public static uint raltefen_training_red_assisted_labeler_update_prior(String ws_name, String stream_name, String tool_name, String view_key, int gpu_index, uint[] labeled_points, uint labeled_points_count, IntPtr label_image)
        {
            // labeled_points and its count again travel separately. label_image is a single IntPtr
            // at the end.
            return raltefen_training_red_assisted_labeler_update_prior_func(ws_name, stream_name, tool_name, view_key, gpu_index, labeled_points, labeled_points_count, label_image);
        }

        /// <summary>
        /// clear_pos and clear_neg are separate uint arguments, forwarded as given. This method
        /// takes no view_key, unlike raltefen_training_red_assisted_labeler_update_prior.
        /// </summary>
        public static uint raltefen_training_red_assisted_labeler_clear_prior(String ws_name, String stream_name, String tool_name, int gpu_index, uint clear_pos, uint clear_neg)
        {
            // gpu_index comes before the two uint flags, and each flag is forwarded without a
            // range check.
            return raltefen_training_red_assisted_labeler_clear_prior_func(ws_name, stream_name, tool_name, gpu_index, clear_pos, clear_neg);
        }
        public static uint raltefen_training_green_tag_views(String workspace_name, String stream_name, String tool_name, String filter, String val, uint mode)
        {
            // mode is a uint forwarded without a range check. val is a string that comes after
            // filter.
            return raltefen_training_green_tag_views_func(workspace_name, stream_name, tool_name, filter, val, mode);
        }
        /// <summary>
        /// The sample methods from here to raltefen_training_list_samples take no tool name. The
        /// third string is the sample name, so a tool name passed in that position would still
        /// compile.
        /// </summary>
        public static uint raltefen_training_create_sample(String workspace_name, String stream_name, String sample_name)
        {
            // Creating, freeing and reading a sample are separate calls, and nothing here ties
            // them together or tracks which samples exist.
            return raltefen_training_create_sample_func(workspace_name, stream_name, sample_name);
        }
        public static uint raltefen_training_sample_add_image(String workspace_name, String stream_name, String sample_name, IntPtr image)
        {
            // image is a raw pointer forwarded without being read.
            return raltefen_training_sample_add_image_func(workspace_name, stream_name, sample_name, image);
        }
        public static uint raltefen_training_free_sample(String workspace_name, String stream_name, String sample_name)
        {
            // Takes only the three strings. No local record of the sample is cleared, since this
            // class keeps none.
            return raltefen_training_free_sample_func(workspace_name, stream_name, sample_name);
        }
        public static uint raltefen_training_get_sample(String workspace_name, String stream_name, String sample_name, IntPtr buffer)
        {
            // buffer is the caller's pointer, passed after sample_name.
            return raltefen_training_get_sample_func(workspace_name, stream_name, sample_name, buffer);
        }
        public static uint raltefen_training_list_samples(String workspace_name, String stream_name, IntPtr buffer)
        {
            // Takes only workspace and stream names plus a buffer, the shortest name list among
            // the sample calls.
            return raltefen_training_list_samples_func(workspace_name, stream_name, buffer);
        }
        /// <summary>
        /// This call takes a tool name and a sample name and forwards the same argument list as
        /// raltefen_training_process_sample.
        /// </summary>
        public static uint raltefen_training_sample_process(String workspace_name, String stream_name, String tool_name, String sample_name, String gpu_list)
        {
            // gpu_list is a string forwarded verbatim, and no GPU ids are parsed here.
            return raltefen_training_sample_process_func(workspace_name, stream_name, tool_name, sample_name, gpu_list);
        }
        public static uint raltefen_training_sample_get_image(String workspace_name, String stream_name, String tool_name, String view_key, String format, IntPtr view_image)
        {
            // This call does take tool_name. view_key and format are adjacent strings.
            return raltefen_training_sample_get_image_func(workspace_name, stream_name, tool_name, view_key, format, view_image);
        }
        public static uint raltefen_training_get_trained_model_info(String trained_model_path, IntPtr trained_model_info)
        {
            // Identifies the model by a path string alone, with no workspace, stream or tool
            // names.
            return raltefen_training_get_trained_model_info_func(trained_model_path, trained_model_info);
        }
        public static uint raltefen_training_calculate_max_buffer_size(String workspace_name, String stream_name, String tool_name, int num_classes)
        {
            // num_classes is a signed int forwarded unchanged, and the uint result is returned as
            // is.
            return raltefen_training_calculate_max_buffer_size_func(workspace_name, stream_name, tool_name, num_classes);
        }
        public static uint raltefen_training_get_loss_graph_data(String workspace_name, String stream_name, String tool_name, uint is_realtime, uint last_idx, IntPtr loss_graph_data)
        {
            // is_realtime and last_idx are adjacent uints. is_realtime is not a bool, so any uint
            // value reaches the member.
            return raltefen_training_get_loss_graph_data_func(workspace_name, stream_name, tool_name, is_realtime, last_idx, loss_graph_data);
        }
        public static uint raltefen_training_restore_loss_graph_data(String workspace_name, String stream_name, String tool_name)
        {
            // Restoring and clearing the backup both take only the three names.
            return raltefen_training_restore_loss_graph_data_func(workspace_name, stream_name, tool_name);
        }
        public static uint raltefen_training_clear_backup_loss_graph_data(String workspace_name, String stream_name, String tool_name)
        {
            // Same three names, routed to the clear member instead of the restore member.
            return raltefen_training_clear_backup_loss_graph_data_func(workspace_name, stream_name, tool_name);
        }
        public static uint raltefen_training_validate_tool(String workspace_name, String stream_name, String tool_name, IntPtr buffer, IntPtr result)
        {
            // buffer and result are two IntPtr arguments in that order, and swapping them would
            // compile.
            return raltefen_training_validate_tool_func(workspace_name, stream_name, tool_name, buffer, result);
        }
        public static uint raltefen_training_update_labeled_tags(String workspace_name, String stream_name, String tool_name)
        {
            // Takes only the three names.
            return raltefen_training_update_labeled_tags_func(workspace_name, stream_name, tool_name);
        }
        public static uint raltefen_training_hpo_train(String workspace_name, String stream_name, String tool_name, uint top_K, double stop_score, uint timeout, String options, String gpu_list)
        {
            // The arguments are top_K as a uint, stop_score as a double, timeout as a uint, then
            // options and gpu_list as strings. The two trailing strings are adjacent and easy to
            // swap.
            return raltefen_training_hpo_train_func(workspace_name, stream_name, tool_name, top_K, stop_score, timeout, options, gpu_list);
        }

        public static uint raltefen_training_hpo_wait(String workspace_name, String stream_name, String tool_name, uint timeout)
        {
            // Same shape as raltefen_training_tool_wait, but routed to the HPO member.
            return raltefen_training_hpo_wait_func(workspace_name, stream_name, tool_name, timeout);
        }

        public static uint raltefen_training_hpo_interrupt(String workspace_name, String stream_name, String tool_name)
        {
            // Interrupt, pause and resume take only the three names.
            return raltefen_training_hpo_interrupt_func(workspace_name, stream_name, tool_name);
        }

        public static uint raltefen_training_hpo_pause(String workspace_name, String stream_name, String tool_name)
        {
            // No paused flag is kept here, so calling resume without an earlier pause is still
            // passed through.
            return raltefen_training_hpo_pause_func(workspace_name, stream_name, tool_name);
        }

        public static uint raltefen_training_hpo_resume(String workspace_name, String stream_name, String tool_name)
        {
            // Same three names as pause, routed to the resume member.
            return raltefen_training_hpo_resume_func(workspace_name, stream_name, tool_name);
        }

        public static uint raltefen_training_hpo_get_parameter(String workspace_name, String stream_name, String tool_name, String parameter, IntPtr val)
        {
            // val is an IntPtr here, while the set call below takes val as a String.
            return raltefen_training_hpo_get_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
        }

        public static uint raltefen_training_hpo_set_parameter(String workspace_name, String stream_name, String tool_name, String parameter, String val)
        {
            // Both parameter and val are strings forwarded verbatim, with no parsing of the value.
            return raltefen_training_hpo_set_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
        }

        public static uint raltefen_training_hpo_get_train_info(String workspace_name, String stream_name, String tool_name, uint is_realtime, uint last_idx, IntPtr train_info)
        {
            // Same argument shape as raltefen_training_get_loss_graph_data, with train_info as the
            // pointer.
            return raltefen_training_hpo_get_train_info_func(workspace_name, stream_name, tool_name, is_realtime, last_idx, train_info);
        }

        public static uint raltefen_training_tool_label_checker(String workspace_name, String stream_name, string tool_name, string options, string gpu_list)
        {
            // String and string name the same type in C#, so the mixed spelling in this signature
            // has no effect on callers.
            return raltefen_training_tool_label_checker_func(workspace_name, stream_name, tool_name, options, gpu_list);
        }

        public static uint raltefen_training_tool_clear_uncertainty(String workspace_name, String stream_name, String tool_name, String filter)
        {
            // Takes a filter after the three names and forwards it verbatim.
            return raltefen_training_tool_clear_uncertainty_func(workspace_name, stream_name, tool_name, filter);
        }

        public static uint raltefen_training_green_update_unknown_views(String workspace_name, String stream_name, String tool_name, String filter)
        {
            // Same four-argument shape as the uncertainty clear above.
            return raltefen_training_green_update_unknown_views_func(workspace_name, stream_name, tool_name, filter);
        }

        public static uint raltefen_training_green_heatmap_to_polygons(String ws_name, String stream_name, String tool_name, String view_key, double threshold, IntPtr output_polygons)
        {
            // threshold is a double forwarded without a range check. output_polygons is the
            // caller's pointer.
            return raltefen_training_green_heatmap_to_polygons_func(ws_name, stream_name, tool_name, view_key, threshold, output_polygons);
        }

        public static uint raltefen_training_green_heatmap_to_labels(String ws_name, String stream_name, String tool_name, String red_tool_name, double threshold, String allowed_tags)
        {
            // red_tool_name is a second tool string after tool_name. threshold and allowed_tags
            // follow, and allowed_tags is passed verbatim.
            return raltefen_training_green_heatmap_to_labels_func(ws_name, stream_name, tool_name, red_tool_name, threshold, allowed_tags);
        }

        public static uint raltefen_training_green_database_set_similarity_reference_views(String ws_name, String stream_name, String tool_name, String filter)
        {
            // Takes a filter string after ws_name, stream_name and tool_name.
            return raltefen_training_green_database_set_similarity_reference_views_func(ws_name, stream_name, tool_name, filter);
        }

        public static uint raltefen_training_green_train_similarity_model(String ws_name, String stream_name, String tool_name)
        {
            // Takes only the three names.
            return raltefen_training_green_train_similarity_model_func(ws_name, stream_name, tool_name);
        }

        public static uint raltefen_training_tool_convert_trt(String workspace_name, String stream_name, String tool_name, String mode, int gpu_index, int width, int height, int batch_size = 1)
        {
            // batch_size defaults to 1, so a call with seven arguments forwards 1 as the eighth.
            // As a C# optional parameter, that default is fixed into each caller when the caller
            // is compiled.
            return raltefen_training_tool_convert_trt_func(workspace_name, stream_name, tool_name, mode, gpu_index, width, height, batch_size);
        }
        #endregion
        #region Training Stream
        public static uint raltefen_training_stream_process_sample(IntPtr img, String workspace_name, String stream_name, String tool_name, String sample_name, String parameters, String gpu_list, IntPtr res_buffer)
        {
            // img comes first, ahead of the names, unlike every other method in this class.
            // res_buffer comes last.
            return raltefen_training_stream_process_sample_func(img, workspace_name, stream_name, tool_name, sample_name, parameters, gpu_list, res_buffer);
        }
        #endregion
        #region Training Blue Tool
        /// <summary>
        /// This takes no feature index, unlike raltefen_training_blue_set_feature. Otherwise, the
        /// arguments after view_id follow the same order.
        /// </summary>
        public static uint raltefen_training_blue_add_feature(String workspace_name, String stream_name, String tool_name, String view_id, String id, double pos_x, double pos_y, double angle, double width)
        {
            // Forwards nine arguments, the same as set_feature without feature_idx.
            return raltefen_training_blue_add_feature_func(workspace_name, stream_name, tool_name, view_id, id, pos_x, pos_y, angle, width);
        }
        public static uint raltefen_training_blue_add_model(String workspace_name, String stream_name, String tool_name, String model_name)
        {
            // Takes no model_type, unlike raltefen_training_blue_create_model.
            return raltefen_training_blue_add_model_func(workspace_name, stream_name, tool_name, model_name);
        }
        #endregion
        #region Training Red Tool
        /// <summary>
        /// The unsafe modifier requires the assembly to be compiled with unsafe code allowed. The
        /// body only forwards the IntPtr.
        /// </summary>
        public static unsafe uint raltefen_training_tool_set_mask(String workspace_name, String stream_name, String tool_name, IntPtr mask_image)
        {
            return raltefen_training_tool_set_mask_func(workspace_name, stream_name, tool_name, mask_image);
        }
        /// <summary>
        /// Also declared unsafe, and it forwards the same four arguments to the get member.
        /// </summary>
        public static unsafe uint raltefen_training_tool_get_mask(String workspace_name, String stream_name, String tool_name, IntPtr mask_image)
        {
            return raltefen_training_tool_get_mask_func(workspace_name, stream_name, tool_name, mask_image);
        }
        #endregion
        #region Training Sample
        /// <summary>
        /// This takes the same argument list as raltefen_training_sample_add_image, forwarded to a
        /// different member.
        /// </summary>
        public static uint raltefen_training_init_sample(String workspace_name, String stream_name, String sample_name, IntPtr image)
        {
            // sample_name and image go on to raltefen_training_init_sample_func unchanged.
            return raltefen_training_init_sample_func(workspace_name, stream_name, sample_name, image);
        }
        public static uint raltefen_training_process_sample(String workspace_name, String stream_name, String tool_name, String sample_name, String gpu_list)
        {
            // Same arguments in the same order as raltefen_training_sample_process.
            return raltefen_training_process_sample_func(workspace_name, stream_name, tool_name, sample_name, gpu_list);
        }
        #endregion
        #region Training Green Tool
        public static uint raltefen_training_sample_get_overlay(String workspace_name, String stream_name, String tool_name, String viewKey, String options, IntPtr overlay)
        {
            // The view key parameter is spelled viewKey here rather than view_key, which matters
            // only to callers that use named arguments.
            return raltefen_training_sample_get_overlay_func(workspace_name, stream_name, tool_name, viewKey, options, overlay);
        }
        #endregion
        #region Training Results
        /// <summary>
        /// width comes before render_options here, but raltefen_training_tool_get_sample_image puts
        /// format before width. Keep each order as declared.
        /// </summary>
        public static uint raltefen_training_tool_get_overlay(String workspace_name, String stream_name, String tool_name, String view_key, int width, String render_options, IntPtr overlay_image)
        {
            // width is a signed int forwarded unchanged, like the other image calls.
            return raltefen_training_tool_get_overlay_func(workspace_name, stream_name, tool_name, view_key, width, render_options, overlay_image);
        }
        #endregion
        #region Training Product Sets
        public static uint raltefen_training_tool_get_product_variant_set_info(String workspace_name, String stream_name, String tool_name, String product_set, IntPtr model_info)
        {
            // product_set is a string, and model_info is a pointer passed as a raw value.
            return raltefen_training_tool_get_product_variant_set_info_func(workspace_name, stream_name, tool_name, product_set, model_info);
        }
        public static uint raltefen_training_stream_add_samples_to_product_set(String workspace_name, String stream_name, String tool_name, String filter, String set)
        {
            // filter and then set are adjacent strings, so a swap would compile.
            return raltefen_training_stream_add_samples_to_product_set_func(workspace_name, stream_name, tool_name, filter, set);
        }
        public static uint raltefen_training_stream_remove_samples_from_product_set(String workspace_name, String stream_name, String tool_name, String filter)
        {
            // Removal takes the filter but no set name.
            return raltefen_training_stream_remove_samples_from_product_set_func(workspace_name, stream_name, tool_name, filter);
        }
        public static uint raltefen_training_stream_rename_product_set(String workspace_name, String stream_name, String tool_name, String old_set, String new_set)
        {
            // old_set comes before new_set. Both are strings, so order is the only guard.
            return raltefen_training_stream_rename_product_set_func(workspace_name, stream_name, tool_name, old_set, new_set);
        }
        public static uint raltefen_training_stream_change_product_set_color(String workspace_name, String stream_name, String set_name, String color)
        {
            // The third argument is set_name, not a tool name. A tool name passed third would
            // compile and be forwarded as the set name.
            return raltefen_training_stream_change_product_set_color_func(workspace_name, stream_name, set_name, color);
        }
        #endregion
        #endregion
    }
}
