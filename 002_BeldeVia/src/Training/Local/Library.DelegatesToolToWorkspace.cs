using System;
using System.Runtime.InteropServices;

namespace BeldeVia.Training.Local
{
  #region DELEGATES

  internal partial class Library : BeldeVia.Local.Library
  {
    //  Update database of TrainingTool
    //
    private delegate uint raltefen_training_tool_update_database_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter);

    //  Update database of labeled images in TrainingTool
    //
    private delegate uint raltefen_training_tool_update_database_labels_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string ws_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

    //  Update static parameters of TrainingTool
    //
    private delegate uint raltefen_training_tool_update_parameters_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

    //  Wait during TrainingTool update
    //
    private delegate uint raltefen_training_tool_wait_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name, uint timeout);

    //  Wait on a specific TrainingTool task
    //
    private delegate uint raltefen_training_tool_wait_on_task_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name, uint tool_task, uint timeout);

    //  Update labeled tags
    //
    private delegate uint raltefen_training_update_labeled_tags_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

    //  Validate tool
    //
    private delegate uint raltefen_training_validate_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name, IntPtr buffer, IntPtr result);

    // Get the mask image at the specified view
    //
    private delegate uint raltefen_training_view_get_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key, IntPtr mask_image);

    // Set the mask image
    //
    private delegate uint raltefen_training_view_set_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter, IntPtr mask_image);

    // Add stream
    //
    private delegate uint raltefen_training_workspace_add_stream_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name);

    // Clone stream
    //
    private delegate uint raltefen_training_workspace_clone_stream_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string clone_stream_name);

    // Delete current version
    //
    private delegate uint raltefen_training_workspace_delete_current_version_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name);

    // Delete later versions after the current.
    //
    private delegate uint raltefen_training_workspace_delete_later_version_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, int version);

    // List streams
    //
    private delegate uint raltefen_training_workspace_list_streams_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, IntPtr streams);

    // Move stream
    //
    private delegate uint raltefen_training_workspace_move_stream_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string target_workspace_name);

    // Remove stream
    //
    private delegate uint raltefen_training_workspace_remove_stream_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name);

    // Rename stream
    //
    private delegate uint raltefen_training_workspace_rename_stream_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string new_stream_name);

    // Save new version
    //
    private delegate uint raltefen_training_workspace_save_new_version_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name);

    // Switch version
    //
    private delegate uint raltefen_training_workspace_switch_version_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name, int version);
    #endregion
  }
}
