namespace BeldeVia.Training.Local
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using BeldeVia;
  using BeldeVia.Local;
  using BeldeVia.Training;

  /// <summary>
  /// Internal communication with the C library
  /// </summary>
  internal partial class Library : BeldeVia.Local.Library
  {

    #region Exported functions

    /// <summary>
    /// Waits for a tool to be finished with the current behavior
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_wait(string workspace_name, string stream_name, string tool_name, UInt32 timeout)
    {
      // This forwards unchanged to the matching delegate. The UInt32 status is returned without
      // being checked here, so every caller has to inspect it.
      return raltefen_training_tool_wait_func(workspace_name, stream_name, tool_name, timeout);
    }

    /// <summary>
    /// Waits for a task to be finished
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="tool_task"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_wait_on_task(string workspace_name, string stream_name, string tool_name, UInt32 tool_task, UInt32 timeout)
    {
      // This is the same as the tool wait call, with the task number placed before the timeout.
      // Both are UInt32, so their order matters.
      return raltefen_training_tool_wait_on_task_func(workspace_name, stream_name, tool_name, tool_task, timeout);
    }


    /// <summary>
    /// Updates the parameters in C++ according to the parameter changes in C#
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_update_parameters(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_tool_update_parameters_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// Get status of a tool.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="status"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_get_status(string workspace_name, string stream_name, string tool_name, IntPtr status)
    {
      return raltefen_training_tool_get_status_func(workspace_name, stream_name, tool_name, status);
    }


    /// <summary>
    /// Export the behavior of a tool to a file.
    /// 'Get' works only if the behaviour is in idle state.
    /// The raltefen_training_tool_Wait  function must be called first to ensure that the behavior
    /// is idle by calling this function with a timeout set to 0.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="file_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_export_to_file(string workspace_name, string stream_name, string tool_name, string file_name)
    {
      // The export summaries above require an idle behavior. The wait call with a zero timeout is
      // the way to confirm that before calling this.
      return raltefen_training_tool_export_to_file_func(workspace_name, stream_name, tool_name, file_name);
    }


    /// <summary>
    /// Function for getting the neuro tool data as IntPtr
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="tool_data"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_export_to_memory(string workspace_name, string stream_name, string tool_name, IntPtr tool_data)
    {
      // The tool data pointer is handed straight to the callee. Its lifetime and ownership stay
      // with the caller.
      return raltefen_training_tool_export_to_memory_func(workspace_name, stream_name, tool_name, tool_data);
    }


    /// <summary>
    ///  Import the behavior from a file.
    /// 'Set' works only if the behaviour is in idle state.
    /// The raltefen_training_tool_Wait  function must be called first to ensure that the behavior
    /// is idle by calling this function with a timeout set to 0.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="file_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_import_from_file(string workspace_name, string stream_name, string tool_name, string file_name)
    {
      // Importing likewise needs an idle behavior, so the zero-timeout wait is expected to have
      // succeeded first.
      return raltefen_training_tool_import_from_file_func(workspace_name, stream_name, tool_name, file_name);
    }

    /// <summary>
    /// Export the Trained Model of a tool to file.
    /// 'Get' works only if the behaviour is in idle state.
    /// The raltefen_training_tool_Wait  function must be called first to ensure that the behavior
    /// is idle by calling this function with a timeout set to 0.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="file_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_export_artifact_to_file(string workspace_name, string stream_name, string tool_name, string file_name)
    {
      return raltefen_training_export_artifact_to_file_func(workspace_name, stream_name, tool_name, file_name);
    }


    /// <summary>
    /// Function for getting the trained model as IntPtr
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="training_artifact"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_export_artifact_to_memory(string workspace_name, string stream_name, string tool_name, IntPtr training_artifact)
    {
      return raltefen_training_export_artifact_to_memory_func(workspace_name, stream_name, tool_name, training_artifact);
    }


    /// <summary>
    /// Export the neuro tool data of a specified type to file.
    /// 'Get' works only if the behaviour is in idle state.
    /// The raltefen_training_tool_Wait  function must be called first to ensure that the behavior
    /// is idle by calling this function with a timeout set to 0.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="artifact_type"></param>
    /// <param name="file_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_export_artifact_to_file_by_type(string workspace_name, string stream_name, string tool_name, UInt32 artifact_type, string file_name)
    {
      // The artifact type is passed as a raw UInt32 with no range check here, so any invalid value
      // is left for the callee to reject.
      return raltefen_training_export_artifact_to_file_by_type_func(workspace_name, stream_name, tool_name, artifact_type, file_name);
    }

    /// <summary>
    ///  Function for setting the neuro tool data as IntPtr
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="tool_data"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_import_from_memory(string workspace_name, string stream_name, string tool_name, IntPtr tool_data)
    {
      // The pointer supplied here is read by the callee and is not released by this wrapper.
      return raltefen_training_tool_import_from_memory_func(workspace_name, stream_name, tool_name, tool_data);
    }


    /// <summary>
    ///  Import the Trained Model from a file.
    /// 'Set' works only if the behaviour is in idle state.
    /// The raltefen_training_tool_Wait  function must be called first to ensure that the behavior
    /// is idle by calling this function with a timeout set to 0.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="file_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_import_artifact_from_file(string ws_name, string stream_name, string tool_name, string file_name)
    {
      return raltefen_training_import_artifact_from_file_func(ws_name, stream_name, tool_name, file_name);
    }

    /// <summary>
    ///  Function for setting the trained model as IntPtr
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_import_artifact_from_memory(string ws_name, string stream_name, string tool_name, IntPtr buffer)
    {
      return raltefen_training_import_artifact_from_memory_func(ws_name, stream_name, tool_name, buffer);
    }

    /// <summary>
    /// Import the Talmevo Model from a specified ZIP.
    /// 'Set' works only if the behaviour is in idle state.
    /// The raltefen_training_tool_Wait  function must be called first to ensure that the behavior
    /// is idle by calling this function with a timeout set to 0.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="file_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_import_talmevo_model_from_file(string ws_name, string stream_name, string tool_name, string file_name)
    {
      return raltefen_training_import_talmevo_model_from_file_func(ws_name, stream_name, tool_name, file_name);
    }

    /// <summary>
    /// Import the Talmevo Model as IntPtr
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_import_talmevo_model_from_memory(string ws_name, string stream_name, string tool_name, IntPtr buffer)
    {
      return raltefen_training_import_talmevo_model_from_memory_func(ws_name, stream_name, tool_name, buffer);
    }


    /// <summary>
    /// Get Summary information of the database.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="options"></param>
    /// <param name="statistics"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_get_database_summary(string workspace_name, string stream_name, string tool_name, string options,
                                                                 IntPtr statistics)
    {
      return raltefen_training_tool_get_database_summary_func(workspace_name, stream_name, tool_name, options, statistics);
    }


    /// <summary>
    /// Return the ground truth marking of one view.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="image_name"></param>
    /// <param name="options"></param>
    /// <param name="marking"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_get_marking(string workspace_name, string stream_name, string tool_name, string image_name, string options,
                                                        IntPtr marking)
    {
      return raltefen_training_tool_get_marking_func(workspace_name, stream_name, tool_name, image_name, options, marking);
    }


    /// <summary>
    /// Preview of ROI for the next image added to the database.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="image_key"></param>
    /// <param name="preview"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_preview(string workspace_name, string stream_name, string tool_name, string image_key,
                                                   IntPtr preview)
    {
      return raltefen_training_roi_preview_func(workspace_name, stream_name, tool_name, image_key, preview);
    }


    /// <summary>
    /// Function to apply preview to all available image views.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_apply_preview(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_roi_apply_preview_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// Function to discard preview to all available image views.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_discard_preview(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_roi_discard_preview_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// Add or Replace a Blue feature.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_id"></param>
    /// <param name="feature_idx"></param>
    /// <param name="id"></param>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    /// <param name="angle"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_set_feature(string workspace_name, string stream_name, string tool_name, string view_id,
      int feature_idx, string id, double pos_x, double pos_y, double angle, double width)
    {
      // Feature index, id, position, angle and width keep the order of the parameter list. The
      // four doubles can be swapped without a compile error, so their order must match the callee
      // exactly.
      return raltefen_training_blue_set_feature_func(workspace_name, stream_name, tool_name, view_id,
      feature_idx, id, pos_x, pos_y, angle, width);
    }


    /// <summary>
    /// Add or Replace a Blue feature.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_id"></param>
    /// <param name="feature_idx"></param>
    /// <param name="id"></param>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    /// <param name="angle"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_set_feature_rect(string workspace_name, string stream_name, string tool_name, string view_id,
      int feature_idx, string id, double pos_x, double pos_y, double angle, double width, double height)
    {
      // This is the same as the single-width feature call plus a trailing height. Width and height
      // are adjacent doubles, so mixing them up compiles cleanly.
      return raltefen_training_blue_set_feature_rect_func(workspace_name, stream_name, tool_name, view_id,
      feature_idx, id, pos_x, pos_y, angle, width, height);
    }


    /// <summary>
    /// Remove a Blue feature.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_id"></param>
    /// <param name="labeled"></param>
    /// <param name="feature_idx"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_remove_feature(string workspace_name, string stream_name, string tool_name, string view_id,
      UInt32 labeled, UInt32 feature_idx)
    {
      // The labeled flag comes before the feature index, and both are UInt32. Swapping them
      // compiles without complaint.
      return raltefen_training_blue_remove_feature_func(workspace_name, stream_name, tool_name, view_id, labeled, feature_idx);
    }


    /// <summary>
    /// Create a new model.
    /// model_type 0 for Rule based, 1 for AI model.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="model_type"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_create_model(string workspace_name, string stream_name, string tool_name, string model_name, UInt32 model_type)
    {
      // The model type is an unchecked UInt32. Only the two values listed in the summary are
      // described.
      return raltefen_training_blue_create_model_func(workspace_name, stream_name, tool_name, model_name, model_type);
    }


    /// <summary>
    /// Rename a Blue model.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="new_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_rename_model(string workspace_name, string stream_name, string tool_name, string model_name, string new_name)
    {
      return raltefen_training_blue_rename_model_func(workspace_name, stream_name, tool_name, model_name, new_name);
    }


    /// <summary>
    /// Remove a Blue model.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_remove_model(string workspace_name, string stream_name, string tool_name, string model_name)
    {
      return raltefen_training_blue_remove_model_func(workspace_name, stream_name, tool_name, model_name);
    }


    /// <summary>
    /// List all Blue models.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="res_buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_list_models(string workspace_name, string stream_name, string tool_name, IntPtr res_buffer)
    {
      return raltefen_training_blue_list_models_func(workspace_name, stream_name, tool_name, res_buffer);
    }

    /// <summary>
    /// Export a Blue Model to memory.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_export_model(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr buffer)
    {
      return raltefen_training_blue_export_model_func(workspace_name, stream_name, tool_name, model_name, buffer);
    }


    /// <summary>
    /// Import a Blue Model from memory.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_blue_import_model(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr buffer)
    {
      return raltefen_training_blue_import_model_func(workspace_name, stream_name, tool_name, model_name, buffer);
    }


    /// <summary>
    /// Add a Model node.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_model_add_node(string workspace_name, string stream_name, string tool_name, string model_name)
    {
      return raltefen_training_model_add_node_func(workspace_name, stream_name, tool_name, model_name);
    }


    /// <summary>
    /// Remove a Model node.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="node_idx"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_model_remove_node(string workspace_name, string stream_name, string tool_name, string model_name, UInt32 node_idx)
    {
      return raltefen_training_model_remove_node_func(workspace_name, stream_name, tool_name, model_name, node_idx);
    }


    /// <summary>
    /// List Model nodes.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_model_list_nodes(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr result)
    {
      return raltefen_training_model_list_nodes_func(workspace_name, stream_name, tool_name, model_name, result);
    }

    /// <summary>
    /// List the Layout model regions.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_layout_model_list_regions(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr result)
    {
      return raltefen_training_layout_model_list_regions_func(workspace_name, stream_name, tool_name, model_name, result);
    }


    /// <summary>
    /// Add a region to the Layout Model.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="region_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_layout_model_add_region(string workspace_name, string stream_name, string tool_name, string model_name, string region_name)
    {
      return raltefen_training_layout_model_add_region_func(workspace_name, stream_name, tool_name, model_name, region_name);
    }

    /// <summary>
    /// Remove a Layout model region.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <param name="region_idx"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_layout_model_remove_region(string workspace_name, string stream_name, string tool_name, string model_name, UInt32 region_idx)
    {
      return raltefen_training_layout_model_remove_region_func(workspace_name, stream_name, tool_name, model_name, region_idx);
    }


    /// <summary>
    /// Set a "train" flag for the given views.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="train"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_set_view_train(string workspace_name, string stream_name, string tool_name, string filter, int train)
    {
      // The train flag is an int forwarded as given, and this wrapper does not map it to a
      // boolean.
      return raltefen_training_tool_set_view_train_func(workspace_name, stream_name, tool_name, filter, train);
    }


    /// <summary>
    /// Set a "validation" flag for the given views.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="validation"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_set_view_validation(string workspace_name, string stream_name, string tool_name, string filter, int validation)
    {
      return raltefen_training_tool_set_view_validation_func(workspace_name, stream_name, tool_name, filter, validation);
    }


    /// <summary>
    /// Set the view the group flag for the given views.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_set_view_group(string workspace_name, string stream_name, string tool_name, string filter, string group)
    {
      return raltefen_training_tool_set_view_group_func(workspace_name, stream_name, tool_name, filter, group);
    }


    /// <summary>
    ///  Accept the changes in view train, validation and groups.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_accept_views(string workspace_name, string stream_name, string tool_name, string filter)
    {
      return raltefen_training_tool_accept_views_func(workspace_name, stream_name, tool_name, filter);
    }


    /// <summary>
    /// Gets an image from the sample.
    ///  view_image is preallocated image.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="format"></param>
    /// <param name="width"></param>
    /// <param name="view_image"></param>
    /// <returns></returns>
    public static uint raltefen_training_tool_get_sample_image(string workspace_name, string stream_name, string tool_name, string view_key, string format,
      int width, IntPtr view_image)
    {
      // The view image must already be allocated by the caller before this call.
      return raltefen_training_tool_get_sample_image_func(workspace_name, stream_name, tool_name, view_key, format, width, view_image);
    }


    /// <summary>
    /// Gets an image from the database for the given view.
    ///  view_image is preallocated image.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="width"></param>
    /// <param name="view_image"></param>
    /// <returns></returns>
    public static uint raltefen_training_tool_get_image(string workspace_name, string stream_name, string tool_name, string view_key, int width,
      IntPtr view_image)
    {
      // The view image is preallocated by the caller, and width is forwarded as a plain int.
      return raltefen_training_tool_get_image_func(workspace_name, stream_name, tool_name, view_key, width, view_image);
    }


    /// <summary>
    /// Clear the views restricted by filter.
    ///  what 0 - views and labels
    ///       1 - only views
    ///       2 - only labels
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="what"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_clear_views(string workspace_name, string stream_name, string tool_name, string filter, int what)
    {
      // The selector "what" is forwarded without validation, so values outside the documented set
      // are left to the callee.
      return raltefen_training_tool_clear_views_func(workspace_name, stream_name, tool_name, filter, what);
    }


    /// <summary>
    /// Clears the validation set of the tool.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static uint raltefen_training_tool_clear_validation_set(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_tool_clear_validation_set_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// Sets the image to define the active area used for training.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="mask_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_view_set_mask(string workspace_name, string stream_name, string tool_name, string filter,
                                                          IntPtr mask_image)
    {
      return raltefen_training_view_set_mask_func(workspace_name, stream_name, tool_name, filter, mask_image);
    }


    /// <summary>
    /// Gets the image used to define the active area used for training.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="mask_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_view_get_mask(string workspace_name, string stream_name, string tool_name, string view_key,
                                                          IntPtr mask_image)
    {
      return raltefen_training_view_get_mask_func(workspace_name, stream_name, tool_name, view_key, mask_image);
    }


    /// <summary>
    /// Tags views as training set where the filter matches (or every view if filter is an empty string).
    /// Either a ratio or a count can be provided, which determines the number of views to tag (if both are
    /// given the more restrictive is used).
    /// Views that should only be validation views or neither training nor validation views remain untouched.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_database_select_training_set(string workspace_name, string stream_name, string tool_name, string filter,
      double count)
    {
      // Count is a double, which lets the same argument carry either a ratio or an absolute
      // number. Its interpretation belongs to the callee.
      return raltefen_training_database_select_training_set_func(workspace_name, stream_name, tool_name, filter, count);
    }


    /// <summary>
    /// Tags views as validation set where the filter matches (or every view if filter is an empty string).
    /// Either a ratio or a count can be provided, which determines the number of views to tag (if both are
    /// given the more restrictive is used).
    /// Views that should only be training views or neither training nor validation views remain untouched.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_database_select_validation_set(string workspace_name, string stream_name, string tool_name, string filter,
      double count)
    {
      // Like the training-set call, count is a double so that ratios and counts share one
      // argument.
      return raltefen_training_database_select_validation_set_func(workspace_name, stream_name, tool_name, filter, count);
    }


    /// <summary>
    /// Sets the image to define the active area used for training.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="mask_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_set_mask(string workspace_name, string stream_name, string tool_name, IntPtr mask_image)
    {
      return raltefen_training_roi_set_mask_func(workspace_name, stream_name, tool_name, mask_image);
    }


    /// <summary>
    /// Clear all the views of the ROI.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_clear_views(string workspace_name, string stream_name, string tool_name, string name)
    {
      return raltefen_training_roi_clear_views_func(workspace_name, stream_name, tool_name, name);
    }


    /// <summary>
    /// Add the view to ROI based on the transfrom matrix.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="name"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="m00"></param>
    /// <param name="m10"></param>
    /// <param name="m01"></param>
    /// <param name="m11"></param>
    /// <param name="m02"></param>
    /// <param name="m12"></param>
    /// <param name="mask_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_add_view(string workspace_name, string stream_name, string tool_name, string name, UInt32 width,
                                                    UInt32 height, double m00, double m10, double m01, double m11, double m02, double m12,
                                                    IntPtr mask_image)
    {
      // The six matrix doubles go through in the order m00, m10, m01, m11, m02, m12, not row by
      // row. Every one is a double, so reordering them still compiles but silently feeds a
      // different transform.
      return raltefen_training_roi_add_view_func(workspace_name, stream_name, tool_name, name, width, height, m00, m10, m01, m11, m02, m12, mask_image);
    }


    /// <summary>
    /// Return the mask image of the given view.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="mask_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_get_mask(string workspace_name, string stream_name, string tool_name, IntPtr mask_image)
    {
      return raltefen_training_roi_get_mask_func(workspace_name, stream_name, tool_name, mask_image);
    }


    /// <summary>
    /// Export the ROI.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_export(string workspace_name, string stream_name, string tool_name, IntPtr buffer)
    {
      return raltefen_training_roi_export_func(workspace_name, stream_name, tool_name, buffer);
    }


    /// <summary>
    /// Import ROI
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_roi_import(string workspace_name, string stream_name, string tool_name, IntPtr buffer)
    {
      return raltefen_training_roi_import_func(workspace_name, stream_name, tool_name, buffer);
    }


    /// <summary>
    /// Sets the given class on all views matched by filter.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="class_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_label_views(string workspace_name, string stream_name, string tool_name, string filter, string class_name)
    {
      return raltefen_training_red_label_views_func(workspace_name, stream_name, tool_name, filter, class_name);
    }


    /// <summary>
    /// Set the given view region.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="class_name"></param>
    /// <param name="region"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_set_region_image(string workspace_name, string stream_name, string tool_name, string filter,
                                                            string class_name, IntPtr region)
    {
      return raltefen_training_red_set_region_image_func(workspace_name, stream_name, tool_name, filter, class_name, region);
    }


    /// <summary>
    /// Get the given view region.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="class_name"></param>
    /// <param name="region"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_get_region_image(string workspace_name, string stream_name, string tool_name, string view_key,
                                                            string class_name, IntPtr region)
    {
      return raltefen_training_red_get_region_image_func(workspace_name, stream_name, tool_name, view_key, class_name, region);
    }


    /// <summary>
    /// Remove a labeled region on the given view.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="labeled"></param>
    /// <param name="region_idx"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_remove_region(string workspace_name, string stream_name, string tool_name, string view_key,
                                                          UInt32 labeled, UInt32 region_idx)
    {
      // As with the feature removal call, the labeled flag precedes the region index and the two
      // share a type, so their order is the only safeguard.
      return raltefen_training_red_remove_region_func(workspace_name, stream_name, tool_name, view_key, labeled, region_idx);
    }


    /// <summary>
    /// Add a new labeling polygon on the given view.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="class_name"></param>
    /// <param name="outer_count_points"></param>
    /// <param name="outer_points"></param>
    /// <param name="count_inners"></param>
    /// <param name="inner_count_points"></param>
    /// <param name="inner_points"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_add_region(string workspace_name, string stream_name, string tool_name, string view_key, string class_name,
                                                          UInt32 outer_count_points, double[] outer_points, UInt32 count_inners, UInt32[] inner_count_points,
                                                          double[] inner_points)
    {
      // The point counts and arrays go through exactly as given, and nothing here compares a count
      // with its array's length. The caller has to keep each count consistent with the data it
      // describes.
      return raltefen_training_red_add_region_func(workspace_name, stream_name, tool_name, view_key, class_name, outer_count_points,
                                                outer_points, count_inners, inner_count_points, inner_points);
    }


    /// <summary>
    /// Measures the baseline model for a Red Caliper.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_measure_baseline(string ws_name, string stream_name, string tool_name)
    {
      return raltefen_training_red_measure_baseline_func(ws_name, stream_name, tool_name);
    }


    /// <summary>
    /// Load the RED assisted labeler encoder.
    /// </summary>
    /// <param name="requested_gpu"></param>
    /// <param name="allocated_gpu"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_load_encoder(string requested_gpu, IntPtr allocated_gpu)
    {
      // The allocated GPU pointer is an output owned by the caller, and the requested GPU is
      // passed on as text.
      return raltefen_training_red_assisted_labeler_load_encoder_func(requested_gpu, allocated_gpu);
    }


    /// <summary>
    /// Unloads RED assisted Labeler Encoder.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="gpu_index"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_unload_encoder(string ws_name, string stream_name, string tool_name, int gpu_index)
    {
      return raltefen_training_red_assisted_labeler_unload_encoder_func(ws_name, stream_name, tool_name, gpu_index);
    }


    /// <summary>
    /// Encodes the given view with RED assisted labeler.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="format"></param>
    /// <param name="gpu_index"></param>
    /// <param name="force"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_encoding(string ws_name, string stream_name, string tool_name, string view_key, string format,
                                                    int gpu_index, int force)
    {
      // The force flag is an int forwarded as given.
      return raltefen_training_red_assisted_labeler_encoding_func(ws_name, stream_name, tool_name, view_key, format, gpu_index, force);
    }


    /// <summary>
    /// Unload the given encoded view.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_unload_encoding(string ws_name, string stream_name, string tool_name, string view_key)
    {
      return raltefen_training_red_assisted_labeler_unload_encoding_func(ws_name, stream_name, tool_name, view_key);
    }


    /// <summary>
    /// Load the RED assisted labeler decoder.
    /// </summary>
    /// <param name="requested_gpu"></param>
    /// <param name="allocated_gpu"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_load_decoder(string requested_gpu, IntPtr allocated_gpu)
    {
      // The pattern matches the encoder load call, with the requested GPU as a string and the
      // allocated result written through the pointer.
      return raltefen_training_red_assisted_labeler_load_decoder_func(requested_gpu, allocated_gpu);
    }

    /// <summary>
    /// Unload RED assisted Labeler Decoder.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="gpu_index"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_unload_decoder(string ws_name, string stream_name, string tool_name, int gpu_index)
    {
      return raltefen_training_red_assisted_labeler_unload_decoder_func(ws_name, stream_name, tool_name, gpu_index);
    }


    /// <summary>
    /// RED assisted labeler decoding.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="gpu_index"></param>
    /// <param name="labeled_points"></param>
    /// <param name="labeled_points_count"></param>
    /// <param name="bound_boxes"></param>
    /// <param name="bound_boxes_count"></param>
    /// <param name="previous_label_image"></param>
    /// <param name="output_label"></param>
    /// <param name="output_logit"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_decoding(string ws_name, string stream_name, string tool_name, string view_key, int gpu_index,
                                                    UInt32[] labeled_points, UInt32 labeled_points_count, UInt32[] bound_boxes, UInt32 bound_boxes_count,
                                                    IntPtr previous_label_image, IntPtr output_label, IntPtr output_logit)
    {
      // Each labeled array travels with its own count, and the counts are not derived from the
      // array lengths here. The three pointers are filled or read by the callee, so they must stay
      // valid until the call returns.
      return raltefen_training_red_assisted_labeler_decoding_func(ws_name, stream_name, tool_name, view_key, gpu_index, labeled_points, labeled_points_count,
                                                    bound_boxes, bound_boxes_count, previous_label_image, output_label, output_logit);
    }


    /// <summary>
    /// RED assisted labeler suggest initial label.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="gpu_index"></param>
    /// <param name="output_points"></param>
    /// <param name="output_label"></param>
    /// <param name="output_logit"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_suggest_initial_label(string ws_name, string stream_name, string tool_name, string view_key,
                                                    int gpu_index, IntPtr output_points, IntPtr output_label, IntPtr output_logit)
    {
      // All three output pointers belong to the caller and must point to storage the callee can
      // write into.
      return raltefen_training_red_assisted_labeler_suggest_initial_label_func(ws_name, stream_name, tool_name, view_key, gpu_index, output_points, output_label,
                                                    output_logit);
    }

    /// <summary>
    /// Update prior for the active tool handle.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="gpu_index"></param>
    /// <param name="labeled_points"></param>
    /// <param name="labeled_points_count"></param>
    /// <param name="label_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_update_prior(string ws_name, string stream_name, string tool_name, string view_key, int gpu_index,
                                                    UInt32[] labeled_points, UInt32 labeled_points_count, IntPtr label_image)
    {
      // The labeled points and their count go through untouched. The label image pointer must stay
      // valid for the whole call.
      return raltefen_training_red_assisted_labeler_update_prior_func(ws_name, stream_name, tool_name, view_key, gpu_index, labeled_points, labeled_points_count,
                                                    label_image);
    }


    /// <summary>
    /// Clear the prior positive and prior negative samples.
    /// </summary>
    /// <param name="ws_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="gpu_index"></param>
    /// <param name="clear_pos"></param>
    /// <param name="clear_neg"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_red_assisted_labeler_clear_prior(string ws_name, string stream_name, string tool_name, int gpu_index,
                                                    UInt32 clear_pos, UInt32 clear_neg)
    {
      // Clear_pos and clear_neg are independent UInt32 flags passed in that order.
      return raltefen_training_red_assisted_labeler_clear_prior_func(ws_name, stream_name, tool_name, gpu_index, clear_pos, clear_neg);
    }


    /// <summary>
    /// Tags views as ok or ng where the filter matches (or every view if filter is an empty string).
    /// Either a ratio or a count can be provided, which determines the number of views to tag (if both are
    /// given the more restrictive is used). Views that were tagged by tag_views as neither GOk nor GNg
    /// are expected to be neutral; they are left untouched by this method.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <param name="val"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_green_tag_views(string workspace_name, string stream_name, string tool_name, string filter,
                                                        string val, UInt32 mode)
    {
      // The tag value is a string and the mode is an unchecked UInt32.
      return raltefen_training_green_tag_views_func(workspace_name, stream_name, tool_name, filter, val, mode);
    }


    /// <summary>
    /// Create a sample.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="sample_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_create_sample(string workspace_name, string stream_name, string sample_name)
    {
      return raltefen_training_create_sample_func(workspace_name, stream_name, sample_name);
    }


    /// <summary>
    /// Add an image to current sample.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="sample_name"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_sample_add_image(string workspace_name, string stream_name, string sample_name, IntPtr image)
    {
      // This targets a sample created earlier under the same workspace, stream and sample name.
      return raltefen_training_sample_add_image_func(workspace_name, stream_name, sample_name, image);
    }


    /// <summary>
    /// Frees current sample.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="sample_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_free_sample(string workspace_name, string stream_name, string sample_name)
    {
      // After this call, later calls naming the same sample refer to something that has been
      // freed.
      return raltefen_training_free_sample_func(workspace_name, stream_name, sample_name);
    }

    /// <summary>
    /// Gets the sample.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="sample_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_get_sample(string workspace_name, string stream_name, string sample_name, IntPtr buffer)
    {
      return raltefen_training_get_sample_func(workspace_name, stream_name, sample_name, buffer);
    }


    /// <summary>
    /// List existing samples.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static uint raltefen_training_list_samples(string workspace_name, string stream_name, IntPtr buffer)
    {
      return raltefen_training_list_samples_func(workspace_name, stream_name, buffer);
    }

    /// <summary>
    /// Processes given sample with tool.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="sample_name"></param>
    /// <param name="gpu_list"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_sample_process(string workspace_name, string stream_name, string tool_name, string sample_name, String gpu_list)
    {
      // The GPU list is passed as a single string, and this wrapper does not parse it.
      return raltefen_training_sample_process_func(workspace_name, stream_name, tool_name, sample_name, gpu_list);
    }

    /// <summary>
    /// Get the view image of the sample.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="format"></param>
    /// <param name="view_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_sample_get_image(string workspace_name, string stream_name, string tool_name, string view_key,
      string format, IntPtr view_image)
    {
      return raltefen_training_sample_get_image_func(workspace_name, stream_name, tool_name, view_key, format, view_image);
    }

    /// <summary>
    /// Get the trained model info.
    /// </summary>
    /// <param name="trained_model_path"></param>
    /// <param name="trained_model_info"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_get_trained_model_info(string trained_model_path, IntPtr trained_model_info)
    {
      return raltefen_training_get_trained_model_info_func(trained_model_path, trained_model_info);
    }


    /// <summary>
    /// Calculate max buffer size of classification tool.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="num_classes"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_calculate_max_buffer_size(string workspace_name, string stream_name, string tool_name, int num_classes)
    {
      // The class count is forwarded as a signed int, so a negative value is not stopped here.
      return raltefen_training_calculate_max_buffer_size_func(workspace_name, stream_name, tool_name, num_classes);
    }

    /// <summary>
    /// Returns loss data for graph.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="is_realtime"></param>
    /// <param name="last_idx"></param>
    /// <param name="loss_graph_data"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_get_loss_graph_data(string workspace_name, string stream_name, string tool_name,
      UInt32 is_realtime, UInt32 last_idx, IntPtr loss_graph_data)
    {
      // The realtime flag and the last index are both UInt32 and must not be swapped.
      return raltefen_training_get_loss_graph_data_func(workspace_name, stream_name, tool_name, is_realtime, last_idx, loss_graph_data);
    }


    /// <summary>
    /// Restores backup of loss graph data.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static uint raltefen_training_restore_loss_graph_data(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_restore_loss_graph_data_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// Clear backup of loss graph data.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static uint raltefen_training_clear_backup_loss_graph_data(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_clear_backup_loss_graph_data_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// Runs a potentially costly computation to validate the given tool later at validation
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="buffer"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_validate_tool(string workspace_name, string stream_name, string tool_name, IntPtr buffer, IntPtr result)
    {
      // Both the buffer and the result pointer are supplied by the caller.
      return raltefen_training_validate_tool_func(workspace_name, stream_name, tool_name, buffer, result);
    }

    /// <summary>
    ///  Updates all tags (group, train, validation) based on uncertainty values.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_update_labeled_tags(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_update_labeled_tags_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// HPO Train
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="top_K"></param>
    /// <param name="stop_score"></param>
    /// <param name="timeout"></param>
    /// <param name="options"></param>
    /// <param name="gpu_list"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_train(string workspace_name, string stream_name, string tool_name, uint top_K, double stop_score, uint timeout,
                                               string options, string gpu_list)
    {
      // The top-K count, stop score and timeout go through in that order. The timeout is a uint
      // like top-K, so the two cannot be told apart by type.
      return raltefen_training_hpo_train_func(workspace_name, stream_name, tool_name, top_K, stop_score, timeout, options, gpu_list);
    }


    /// <summary>
    /// HPO wait
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_wait(string workspace_name, string stream_name, string tool_name, uint timeout)
    {
      return raltefen_training_hpo_wait_func(workspace_name, stream_name, tool_name, timeout);
    }


    /// <summary>
    /// HPO Interrupt
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_interrupt(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_hpo_interrupt_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// HPO Pause
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_pause(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_hpo_pause_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// HPO Resume
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_resume(string workspace_name, string stream_name, string tool_name)
    {
      return raltefen_training_hpo_resume_func(workspace_name, stream_name, tool_name);
    }


    /// <summary>
    /// HPO Get Parameter
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="parameter"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_get_parameter(string workspace_name, string stream_name, string tool_name, string parameter, IntPtr val)
    {
      // The result is written through the val pointer, which the caller must provide.
      return raltefen_training_hpo_get_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
    }


    /// <summary>
    /// HPO Set Parameter
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="parameter"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_set_parameter(string workspace_name, string stream_name, string tool_name, string parameter, string val)
    {
      // Values are sent as strings in both directions through the HPO parameter calls. The getter
      // writes its result through a pointer instead.
      return raltefen_training_hpo_set_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
    }


    /// <summary>
    /// HPO Get Train Info
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="is_realtime"></param>
    /// <param name="last_idx"></param>
    /// <param name="train_info"></param>
    /// <returns></returns>
    public static uint raltefen_training_hpo_get_train_info(string workspace_name, string stream_name, string tool_name, UInt32 is_realtime,
      UInt32 last_idx, IntPtr train_info)
    {
      // This has the same argument order as the loss graph call, with the realtime flag before the
      // last index.
      return raltefen_training_hpo_get_train_info_func(workspace_name, stream_name, tool_name, is_realtime, last_idx, train_info);
    }


    /// <summary>
    /// Trigger Labelchecker on blue tool
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="options"></param>
    /// <param name="gpu_list"></param>
    /// <returns></returns>
    public static uint raltefen_training_tool_label_checker(string workspace_name, string stream_name, string tool_name, string options, string gpu_list)
    {
      return raltefen_training_tool_label_checker_func(workspace_name, stream_name, tool_name, options, gpu_list);
    }


    /// <summary>
    /// Clears the uncertainty cache for the given collection and view description
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_clear_uncertainty(string workspace_name, string stream_name, string tool_name, string filter)
    {
      return raltefen_training_tool_clear_uncertainty_func(workspace_name, stream_name, tool_name, filter);
    }


    /// <summary>
    /// Updates the unknown views in the database.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="filter"></param>
    /// <returns></returns>
    public static uint raltefen_training_green_update_unknown_views(string workspace_name, string stream_name, string tool_name, string filter)
    {
      return raltefen_training_green_update_unknown_views_func(workspace_name, stream_name, tool_name, filter);
    }


    /// <summary>
    /// Convert behavior to TensorRT model.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="mode"></param>
    /// <param name="gpu_index"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="batch_size"></param>
    /// <returns></returns>
    public static uint raltefen_training_tool_convert_trt(string workspace_name, string stream_name, string tool_name, string mode, int gpu_index,
      int width, int height, int batch_size = 1)
    {
      // The default batch size of 1 is baked into each calling assembly when it is compiled.
      // Changing it here only affects callers after they are rebuilt.
      return raltefen_training_tool_convert_trt_func(workspace_name, stream_name, tool_name, mode, gpu_index, width, height, batch_size);
    }


    /// <summary>
    /// Process the input image as sample and processes it using tool.
    /// </summary>
    /// <param name="img"></param>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="sample_name"></param>
    /// <param name="parameters"></param>
    /// <param name="gpu_list"></param>
    /// <param name="res_buffer"></param>
    /// <returns></returns>
    public static uint raltefen_training_stream_process_sample(IntPtr img, string workspace_name, string stream_name, string tool_name,
      string sample_name, string parameters, string gpu_list, IntPtr res_buffer)
    {
      // The image pointer comes first here, unlike the other entry points where the workspace name
      // leads. Callers must keep that order because the argument types alone do not enforce it.
      return raltefen_training_stream_process_sample_func(img, workspace_name, stream_name, tool_name, sample_name, parameters, gpu_list, res_buffer);
    }

    /// <summary>
    /// Add a new feature to the model
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_id"></param>
    /// <param name="id"></param>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    /// <param name="angle"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    public static uint raltefen_training_blue_add_feature(string workspace_name, string stream_name, string tool_name, string view_id,
      string id, Double pos_x, Double pos_y, Double angle, Double width)
    {
      // There is no feature index here, unlike the set calls, so this overload cannot be used to
      // replace an existing feature. The four doubles keep their order.
      return raltefen_training_blue_add_feature_func(workspace_name, stream_name, tool_name, view_id, id, pos_x, pos_y, angle, width);
    }


    /// <summary>
    /// Add a name model.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="model_name"></param>
    /// <returns></returns>
    public static uint raltefen_training_blue_add_model(string workspace_name, string stream_name, string tool_name, string model_name)
    {
      return raltefen_training_blue_add_model_func(workspace_name, stream_name, tool_name, model_name);
    }


    /// <summary>
    /// Sets the image to define the active area used for training.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="mask_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_set_mask(string workspace_name, string stream_name, string tool_name, IntPtr mask_image)
    {
      return raltefen_training_tool_set_mask_func(workspace_name, stream_name, tool_name, mask_image);
    }

    /// <summary>
    /// Gets the image used to define the active area used for training.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="mask_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_get_mask(string workspace_name, string stream_name, string tool_name, IntPtr mask_image)
    {
      return raltefen_training_tool_get_mask_func(workspace_name, stream_name, tool_name, mask_image);
    }

    /// <summary>
    /// Create a sample with given image.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="sample_name"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_init_sample(string workspace_name, string stream_name, string sample_name, IntPtr image)
    {
      // This call creates the sample and supplies its image together, instead of using the
      // separate create and add calls.
      return raltefen_training_init_sample_func(workspace_name, stream_name, sample_name, image);
    }


    /// <summary>
    /// Processes a sample.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="sample_name"></param>
    /// <param name="gpu_list"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_process_sample(string workspace_name, string stream_name, string tool_name, string sample_name, String gpu_list)
    {
      // The sample is referenced by name, so it must already exist under that name in the given
      // workspace and stream.
      return raltefen_training_process_sample_func(workspace_name, stream_name, tool_name, sample_name, gpu_list);
    }


    /// <summary>
    /// Gets the behavior overlay output as image.
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="viewKey"></param>
    /// <param name="options"></param>
    /// <param name="overlay"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_sample_get_overlay(string workspace_name, string stream_name, string tool_name, string viewKey,
                                                          string options, IntPtr overlay)
    {
      return raltefen_training_sample_get_overlay_func(workspace_name, stream_name, tool_name, viewKey, options, overlay);
    }


    /// <summary>
    /// Gets the behavior overlay output as image from stored output of behaviors
    /// </summary>
    /// <param name="workspace_name"></param>
    /// <param name="stream_name"></param>
    /// <param name="tool_name"></param>
    /// <param name="view_key"></param>
    /// <param name="width"></param>
    /// <param name="render_options"></param>
    /// <param name="overlay_image"></param>
    /// <returns></returns>
    public static UInt32 raltefen_training_tool_get_overlay(string workspace_name, string stream_name, string tool_name, string view_key, int width,
                                                            String render_options, IntPtr overlay_image)
    {
      // Width, render options and the overlay pointer go through in that order. Width is an int
      // and the options are a string, so only a swap between the two string arguments would still
      // compile.
      return raltefen_training_tool_get_overlay_func(workspace_name, stream_name, tool_name, view_key, width,
                                                  render_options, overlay_image);
    }
    #endregion

  }
}
