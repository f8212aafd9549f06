/*
 * Wraps a native training library's entry points so that callers can work with tools inside a
 * named workspace and stream: training, label databases, parameters, masks, classes, images,
 * imports and waits. Each delegate fixes the native signature, with strings marshalled through the
 * "BeldeVia.UTF8Marshaler" custom marshaler and a uint result code returned. Each wrapper first
 * calls LocalApi.EnsureInitDone, and all but the two wait methods also call
 * EnsureGraphicsRuntimeDependencyPresent. The wrapper then runs the native call inside
 * ExecuteSafely, passing a null workspace as a null name and a null tool name as "Locator".
 * Instance wrappers also trace the call and hold the shared Handle counter, and the training path
 * registers an AsyncLoop in ProgressManager that the wait and interrupt methods later wait on.
 */
using BeldeVia.Train;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BeldeVia.Training.Local
{
	internal partial class Library : BeldeVia.Local.Library
	{
		/// <summary>
		/// Native signature that renders a tool's overlay for one view key at a given width with
		/// render options, writing into overlay_image; GetOverlay passes caller values, and
		/// GetMaskImage reuses it with an empty key, width 0 and empty options.
		/// </summary>
		private delegate uint raltefen_training_tool_get_overlay_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key,
			int width,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string render_options,
			IntPtr overlay_image);

		/// <summary>
		/// Native signature that reads one named tool parameter into the buffer at val; the caller
		/// owns that buffer and its layout.
		/// </summary>
		private delegate uint raltefen_training_tool_get_parameter_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter,
			IntPtr val);

		/// <summary>
		/// Native signature that fetches a sample image; note that view_key comes before format
		/// here, while GetSampleImage takes formatName before viewKey and swaps them when it calls.
		/// </summary>
		private delegate uint raltefen_training_tool_get_sample_image_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string format,
			int width,
			IntPtr view_image);

		/// <summary>
		/// Native signature that writes a tool's status into the caller-supplied status pointer.
		/// </summary>
		private delegate uint raltefen_training_tool_get_status_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			IntPtr status);

		/// <summary>
		/// Native signature that imports a tool from a file path; the in-memory variant below
		/// differs only in taking a pointer instead of a file name.
		/// </summary>
		private delegate uint raltefen_training_tool_import_from_file_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string file_name);

		/// <summary>
		/// Native signature that imports a tool from data already in memory at tool_data.
		/// </summary>
		private delegate uint raltefen_training_tool_import_from_memory_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			IntPtr tool_data);

		/// <summary>
		/// Native signature that interrupts whatever the tool is running, without naming a task.
		/// </summary>
		private delegate uint raltefen_training_tool_interrupt_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

		/// <summary>
		/// Native signature that interrupts one task of a tool, named by the numeric tool_task.
		/// </summary>
		private delegate uint raltefen_training_tool_interrupt_task_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			uint tool_task);

		/// <summary>
		/// Native signature for the label checker, which takes an options string and a GPU list
		/// string.
		/// </summary>
		private delegate uint raltefen_training_tool_label_checker_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string options,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list);

		/// <summary>
		/// Native signature that lists the label database under a filter and sort key; ascending is
		/// an int flag, 1 or 0, and results go into res_buffer.
		/// </summary>
		private delegate uint raltefen_training_tool_list_database_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sort,
			int ascending,
			IntPtr res_buffer);

		/// <summary>
		/// Native signature that writes the list of a tool's parameters into val.
		/// </summary>
		private delegate uint raltefen_training_tool_list_parameters_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			IntPtr val);

		/// <summary>
		/// Native signature that adjusts a tool for a named deployment target.
		/// </summary>
		private delegate uint raltefen_training_tool_make_target_compatible_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string deployment_target);

		/// <summary>
		/// Native signature that processes the database entries matching filter on the given GPU
		/// list.
		/// </summary>
		private delegate uint raltefen_training_tool_process_database_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list);

		/// <summary>
		/// Native signature that removes the class called name from the tool.
		/// </summary>
		private delegate uint raltefen_training_tool_remove_class_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string name);

		/// <summary>
		/// Native signature that renames the class name to new_name.
		/// </summary>
		private delegate uint raltefen_training_tool_rename_class_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string new_name);

		/// <summary>
		/// Native signature that resets a tool.
		/// </summary>
		private delegate uint raltefen_training_tool_reset_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

		/// <summary>
		/// Native signature that sets a bookmark value on the entries matching filter; the value is
		/// unsigned, so SetBookmark converts from int.
		/// </summary>
		private delegate uint raltefen_training_tool_set_bookmark_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			uint bookmark);

		/// <summary>
		/// Native signature that sets the color of a named class, passed as a string.
		/// </summary>
		private delegate uint raltefen_training_tool_set_class_color_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string color);

		/// <summary>
		/// Native signature that sets a tool-level mask from mask_image, with no filter, unlike the
		/// view-level set-mask call.
		/// </summary>
		private delegate uint raltefen_training_tool_set_mask_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			IntPtr mask_image);

		/// <summary>
		/// Native signature that attaches a memo string to the entries matching filter.
		/// </summary>
		private delegate uint raltefen_training_tool_set_memo_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string memo);

		/// <summary>
		/// Native signature that sets a named parameter; the value travels as a string, unlike the
		/// pointer-based getter.
		/// </summary>
		private delegate uint raltefen_training_tool_set_parameter_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string val);

		/// <summary>
		/// Native signature that assigns the entries matching filter to a group.
		/// </summary>
		private delegate uint raltefen_training_tool_set_view_group_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string group);

		/// <summary>
		/// Native signature that flags the entries matching filter for training, using 1 or 0.
		/// </summary>
		private delegate uint raltefen_training_tool_set_view_train_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			int train);

		/// <summary>
		/// Native signature that flags the entries matching filter for validation, using 1 or 0.
		/// </summary>
		private delegate uint raltefen_training_tool_set_view_validation_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			int validation);

		/// <summary>
		/// Native signature for training with options, a GPU list and an artifact key, without a
		/// cancel callback.
		/// </summary>
		private delegate uint raltefen_training_tool_train2_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string options,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string training_artifact_key);

		/// <summary>
		/// Native signature for training with options, a GPU list and an artifact key, plus a
		/// managed cancel callback that the native side can call to ask whether training should
		/// stop; TrainedTool2 uses it.
		/// </summary>
		private delegate uint raltefen_training_tool_train3_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string options,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string training_artifact_key,
			callback_train_cancelled_delegate callback_train_cancelled);

		/// <summary>
		/// Native signature for the simplest training call, which takes only a GPU list;
		/// TrainedTool uses it.
		/// </summary>
		private delegate uint raltefen_training_tool_train_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list);

		/// <summary>
		/// Native signature that updates the label database for the entries matching filter.
		/// </summary>
		private delegate uint raltefen_training_tool_update_database_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter);

		/// <summary>
		/// Native signature that updates the label database labels; its first parameter is named
		/// ws_name but carries the workspace name like the others.
		/// </summary>
		private delegate uint raltefen_training_tool_update_database_labels_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string ws_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

		/// <summary>
		/// Native signature that tells the tool its parameters have been updated.
		/// </summary>
		private delegate uint raltefen_training_tool_update_parameters_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

		/// <summary>
		/// Native signature that blocks until the tool finishes or the timeout passes; the timeout
		/// unit is set by the native side.
		/// </summary>
		private delegate uint raltefen_training_tool_wait_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			uint timeout);

		/// <summary>
		/// Native signature that waits for one task, named by tool_task, with a timeout.
		/// </summary>
		private delegate uint raltefen_training_tool_wait_on_task_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			uint tool_task,
			uint timeout);

		/// <summary>
		/// Native signature that refreshes the tool's labeled tags.
		/// </summary>
		private delegate uint raltefen_training_update_labeled_tags_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

		/// <summary>
		/// Native signature that validates a tool, taking an input buffer and a result pointer.
		/// </summary>
		private delegate uint raltefen_training_validate_tool_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			IntPtr buffer,
			IntPtr result);

		/// <summary>
		/// Native signature that reads the mask for one view key into mask_image; GetMask passes
		/// its filter argument in the view_key slot.
		/// </summary>
		private delegate uint raltefen_training_view_get_mask_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key,
			IntPtr mask_image);

		/// <summary>
		/// Native signature that sets the mask for the entries matching filter from mask_image.
		/// </summary>
		private delegate uint raltefen_training_view_set_mask_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
			IntPtr mask_image);

		/// <summary>
		/// Native signature that adds a stream to a workspace; it takes no tool name.
		/// </summary>
		private delegate uint raltefen_training_workspace_add_stream_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name);

		/// <summary>
		/// Native signature that copies an existing stream to a new stream name in the same
		/// workspace.
		/// </summary>
		private delegate uint raltefen_training_workspace_clone_stream_delegate(
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string clone_stream_name);

		/// <summary>
		/// Trains through the train3 entry with a cancel callback and turns the native uint code
		/// into a RunInfo of a mapped result code and message text. Its trace uses the same
		/// "TrainedTool" tag as TrainedTool, so timings of the two are recorded under one name.
		/// </summary>
		public RunInfo TrainedTool2(Workspace ws, string streamName, string toolName, string options, string gpuList, string trainingArtifactKey, TrainCallbacks trainCallbacks)
		{
			// Initialisation and the graphics runtime check run before any native work, as in
			// every other training wrapper here.
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			TimeTracer.Trace(this, "TrainedTool");

			// Stays null when no callbacks are given, so the native side then receives no cancel
			// callback at all.
			callback_train_cancelled_delegate activeCallbacktoPass = null;
			if (trainCallbacks != null)
            {
                // The lambda captures trainCallbacks, so it reads IsCancelPending on each call;
                // userData is ignored.
                activeCallbacktoPass = (userData) =>
                {
                    // The callback object may exist without a cancel predicate; in that case the
                    // lambda answers false, meaning no cancel is pending.
                    if (trainCallbacks.IsCancelPending != null)
                    {
                        bool isCancelPending = trainCallbacks.IsCancelPending();
                        return isCancelPending;
                    }

                    return false;
                };
            }

            // Handle is raised only around the native call, and the finally below lowers it again
            // even if the call throws, so the count stays balanced.
            Handle++;

			uint resCode;

			try
			{
				// ws and toolName are null-guarded here: a null workspace sends a null name and a
				// null tool sends "Locator"; the last argument is the cancel callback built above.
				resCode = ExecuteSafely(() => raltefen_training_tool_train3((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", options, gpuList, trainingArtifactKey, activeCallbacktoPass));
			}
			finally
			{
				// EndTrace and the Handle decrement both sit in finally so that a throwing native
				// call does not leave the trace open or the counter raised.
				TimeTracer.EndTrace(this, "TrainedTool");
				Handle--;
			}

			// Message text comes from EmbTextInfo first; when it knows no text for this code it
			// returns null and a TextInfo is built straight from the code.
			TextInfo textInfo = EmbTextInfo.FromResultCode(resCode);
			if (textInfo == null)
			{
				textInfo = new TextInfo(resCode);
			}

			// GetResultCode maps the raw uint with false as its second argument, and the RunInfo
			// pairs that result with the chosen text.
			return new RunInfo(GetResultCode(resCode, false), textInfo.Text);
		}

		/// <summary>
		/// Trains through the plain train entry with a GPU list and, when a sample-finished
		/// callback exists, sets up progress plumbing around the call and tears it down afterwards.
		/// It returns the raw native code unchanged.
		/// </summary>
		public uint TrainedTool(Workspace ws, string streamName, string toolName, string gpuList, TrainCallbacks trainCallbacks, ISample progressSample)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			TimeTracer.Trace(this, "TrainedTool");

			// Holds a GCHandle as an unsigned pointer; it stays zero and is never freed unless the
			// callback branch below runs.
			UIntPtr trainProgressUd = new UIntPtr();
			// Records whether the handle and AsyncLoop were created, so cleanup only runs for what
			// was set up.
			bool trainCtrlInitialized = false;
			// Both the callbacks object and its sample-finished callback must be present;
			// otherwise training runs with no progress loop.
			if (trainCallbacks != null && trainCallbacks.GetSampleFinishedCallback() != null)
			{
				SampleFinishedCallback sampleFinishCb = trainCallbacks.GetSampleFinishedCallback();
				// GCHandle.Alloc keeps the callback data object alive until Free is called, and
				// the IntPtr is widened through Int64 into a UIntPtr; the reverse conversion in
				// cleanup must match it exactly.
				trainProgressUd = new UIntPtr((ulong)GCHandle.ToIntPtr(GCHandle.Alloc(new SampleFinishedCallbackData(ws, streamName, toolName, sampleFinishCb))).ToInt64());
				trainCtrlInitialized = true;
				// Registers a fresh AsyncLoop under this instance, replacing any earlier one, so
				// the wait and interrupt methods can later wait on it.
				ProgressManager.AsyncLoops[this] = new AsyncLoop();
			}

			// Handle is raised here and lowered in the outer finally, whether training succeeds or
			// throws.
			Handle++;
			uint result;
			try
			{
				// Same null handling as elsewhere: a null workspace sends a null name and a null
				// tool sends "Locator".
				result = ExecuteSafely(() => raltefen_training_tool_train((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", gpuList));
				// Cleanup is wrapped so that a failure while stopping the loop or freeing the
				// handle does not replace the training result.
				try
				{
					if (trainCtrlInitialized)
					{
						// Waits for the progress loop to stop before it is removed and the handle
						// freed, so no callback is left with freed data.
						ProgressManager.AsyncLoops[this].WaitUntilStopped();
						ProgressManager.AsyncLoops.Remove(this);
						// Turns the stored UIntPtr back into the original IntPtr through Int64 and
						// frees the GCHandle, which lets the callback data be collected.
						GCHandle.FromIntPtr(new IntPtr((long)trainProgressUd.ToUInt64())).Free();
					}
				}
				catch (Exception ex)
				{
					// Cleanup errors are written to the console and swallowed; the native result
					// is still returned.
					Console.WriteLine("*** Error " + ex.ToString());
				}
			}
			finally
			{
				// Tracing and the Handle decrement run even if the native call or the cleanup
				// throws.
				TimeTracer.EndTrace(this, "TrainedTool");
				Handle--;
			}
			return result;
		}

		/// <summary>
		/// Updates the label database for entries matching filter and returns the native code; as
		/// with other instance wrappers, the call is traced and Handle is held around it.
		/// </summary>
		public uint UpdateLabelDatabase(Workspace ws, string streamName, string toolName, string filter)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			TimeTracer.Trace(this, "UpdateLabelDatabase");
			Handle++;
			uint result;
			try
			{
				// A null ws sends a null workspace name, and a null toolName falls back to
				// "Locator".
				result = ExecuteSafely(() => raltefen_training_tool_update_database((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter));
			}
			finally
			{
				// The finally keeps the trace pair and the Handle count balanced on exceptions.
				TimeTracer.EndTrace(this, "UpdateLabelDatabase");
				Handle--;
			}
			return result;
		}

		/// <summary>
		/// Refreshes label database labels without a filter, with the same tracing and Handle
		/// bracketing as UpdateLabelDatabase.
		/// </summary>
		public uint UpdatedLabelDatabaseLabels(Workspace ws, string streamName, string toolName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			TimeTracer.Trace(this, "UpdatedLabelDatabaseLabels");
			Handle++;
			uint result;
			try
			{
				// Passes the three names only; the native side decides which entries are
				// refreshed.
				result = ExecuteSafely(() => raltefen_training_tool_update_database_labels((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator"));
			}
			finally
			{
				TimeTracer.EndTrace(this, "UpdatedLabelDatabaseLabels");
				Handle--;
			}
			return result;
		}

		/// <summary>
		/// Reads one parameter into the caller's buffer; static wrappers like this one neither
		/// trace nor touch Handle.
		/// </summary>
		public static uint GetToolParameter(Workspace ws, string streamName, string toolName, string parameter, IntPtr val)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_get_parameter((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", parameter, val));
		}

		/// <summary>
		/// Lists parameters into the caller's buffer; the buffer must outlive the call because only
		/// the pointer is passed.
		/// </summary>
		public static uint ListToolParameters(Workspace ws, string streamName, string toolName, IntPtr val)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_list_parameters((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", val));
		}

		/// <summary>
		/// Sets a parameter from a string value; pairing it with UpdatedToolParameters afterwards
		/// is up to the caller.
		/// </summary>
		public static uint SetToolParameter(Workspace ws, string streamName, string toolName, string parameter, string val)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_parameter((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", parameter, val));
		}

		/// <summary>
		/// Tells the native tool that its parameters changed, using only the three names.
		/// </summary>
		public static uint UpdatedToolParameters(Workspace ws, string streamName, string toolName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_update_parameters((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator"));
		}

		/// <summary>
		/// Reads a view mask; the filter argument is passed in the native view_key slot.
		/// </summary>
		public static uint GetMask(Workspace ws, string streamName, string toolName, string filter, IntPtr mask_image)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_view_get_mask((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter, mask_image));
		}

		/// <summary>
		/// Sets the mask for the entries matching filter from the image at mask_image.
		/// </summary>
		public static uint SetMask(Workspace ws, string streamName, string toolName, string filter, IntPtr mask_image)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_view_set_mask((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter, mask_image));
		}

		/// <summary>
		/// Gets a tool-level image through the overlay entry with an empty view key, width 0 and
		/// empty render options, unlike GetOverlay, which passes caller values.
		/// </summary>
		public static uint GetMaskImage(Workspace ws, string streamName, string toolName, IntPtr mask_image)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_get_overlay((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", string.Empty, 0, string.Empty, mask_image));
		}

		/// <summary>
		/// Sets the tool-level mask with no filter.
		/// </summary>
		public static uint SetMaskImage(Workspace ws, string streamName, string toolName, IntPtr mask_image)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_mask((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", mask_image));
		}

		/// <summary>
		/// Makes the tool compatible with the named deployment target string.
		/// </summary>
		public static uint MakeTargetCompatible(Workspace ws, string streamName, string toolName, string deployment_target)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_make_target_compatible((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", deployment_target));
		}

		/// <summary>
		/// Removes the class clsName from the tool.
		/// </summary>
		public static uint RemoveClass(Workspace ws, string streamName, string toolName, string clsName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_remove_class((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", clsName));
		}

		/// <summary>
		/// Renames class clsName to newName.
		/// </summary>
		public static uint RenameClass(Workspace ws, string streamName, string toolName, string clsName, string newName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_rename_class((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", clsName, newName));
		}

		/// <summary>
		/// Refreshes the tool's labeled tags.
		/// </summary>
		public static uint UpdateLabeledTags(Workspace ws, string streamName, string toolName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_update_labeled_tags((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator"));
		}

		/// <summary>
		/// Lists database stats into res; the bool asc becomes 1 for true and 0 for false, so
		/// asc=false sends 0. The call is traced and Handle is held around it.
		/// </summary>
		public uint GetDatabaseStats(Workspace ws, string streamName, string toolName, string filter, string sorting, bool asc, IntPtr res)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			TimeTracer.Trace(this, "GetDatabaseStats");
			Handle++;
			uint _ret;
			try
			{
				_ret = ExecuteSafely(() => raltefen_training_tool_list_database((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter, sorting, asc ? 1 : 0, res));
			}
			finally
			{
				// The finally balances the trace and Handle even if the listing throws.
				TimeTracer.EndTrace(this, "GetDatabaseStats");
				Handle--;
			}
			return _ret;
		}

		/// <summary>
		/// Resets the tool named by the three names.
		/// </summary>
		public static uint ResetTool(Workspace ws, string streamName, string toolName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_reset((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator"));
		}

		/// <summary>
		/// Sets the color of class clsName from a color string.
		/// </summary>
		public static uint SetClassColor(Workspace ws, string streamName, string toolName, string clsName, string color)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_class_color((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", clsName, color));
		}

		/// <summary>
		/// Convert.ToUInt32 checks the int bookmark: 3 becomes 3u, while -1 raises
		/// OverflowException inside the lambda given to ExecuteSafely, before any native call.
		/// </summary>
		public static uint SetBookmark(Workspace ws, string streamName, string toolName, string filter, int bookmark)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_bookmark((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter, Convert.ToUInt32(bookmark)));
		}

		/// <summary>
		/// Attaches a memo string to the entries matching filter.
		/// </summary>
		public static uint SetMemo(Workspace ws, string streamName, string toolName, string filter, string memo)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_memo((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter, memo));
		}

		/// <summary>
		/// Assigns the entries matching filter to group.
		/// </summary>
		public static uint SetGroup(Workspace ws, string streamName, string toolName, string filter, string group)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_view_group((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter, group));
		}

		/// <summary>
		/// Flags entries for training with an empty filter string, sending 1 for true and 0 for
		/// false.
		/// </summary>
		public static uint Train(Workspace ws, string streamName, string toolName, bool train)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_view_train((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", string.Empty, train ? 1 : 0));
		}

		/// <summary>
		/// Flags entries for validation with an empty filter string, sending 1 for true and 0 for
		/// false.
		/// </summary>
		public static uint Validation(Workspace ws, string streamName, string toolName, bool validation)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_set_view_validation((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", string.Empty, validation ? 1 : 0));
		}

		/// <summary>
		/// Writes tool status into the caller's result pointer.
		/// </summary>
		public static uint GetStatus(Workspace ws, string streamName, string toolName, IntPtr result)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_get_status((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", result));
		}

		/// <summary>
		/// Adds a stream; unlike most wrappers it reads ws.Name with no null guard, so ws must be
		/// non-null.
		/// </summary>
		public static uint AddStream(Workspace ws, string streamName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_workspace_add_stream(ws.Name, streamName));
		}

		/// <summary>
		/// Clones streamName to cloneStreamName; ws must be non-null, because ws.Name is read
		/// without a guard.
		/// </summary>
		public static uint CloneStream(Workspace ws, string streamName, string cloneStreamName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_workspace_clone_stream(ws.Name, streamName, cloneStreamName));
		}

		/// <summary>
		/// Processes the database entries matching filter on the given GPU list.
		/// </summary>
		public static uint ProcessDatabase(Workspace ws, string streamName, string toolName, string filter, string gpuList)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_process_database((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", filter, gpuList));
		}

		/// <summary>
		/// Runs the label checker with an options string and a GPU list and returns its code
		/// unchanged.
		/// </summary>
		public static uint LabelChecker(Workspace ws, string streamName, string toolName, string options, string gpuList)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			uint res = ExecuteSafely(() => raltefen_training_tool_label_checker((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", options, gpuList));

			return res;
		}

		/// <summary>
		/// Imports a tool from a file path; the overload below takes an in-memory pointer instead.
		/// </summary>
		public static uint Import(Workspace ws, string streamName, string toolName, string fileName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_import_from_file((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", fileName));
		}

		/// <summary>
		/// Imports a tool from memory at tool_data, which must stay valid for the call.
		/// </summary>
		public static uint Import(Workspace ws, string streamName, string toolName, IntPtr tool_data)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_import_from_memory((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", tool_data));
		}

		/// <summary>
		/// Takes formatName before viewKey but passes viewKey first, matching the native order of
		/// view_key then format.
		/// </summary>
		public static uint GetSampleImage(Workspace ws, string streamName, string toolName, string formatName, string viewKey, int width, IntPtr view_image)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_get_sample_image((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", viewKey, formatName, width, view_image));
		}

		/// <summary>
		/// Renders an overlay for one view key with the caller's width and render options into
		/// overlay_image.
		/// </summary>
		public static uint GetOverlay(Workspace ws, string streamName, string toolName, string viewKey, int width, string renderOptions, IntPtr overlay_image)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			return ExecuteSafely(() => raltefen_training_tool_get_overlay((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", viewKey, width, renderOptions, overlay_image));
		}

		/// <summary>
		/// Waits on the tool and then on any progress loop registered for this instance, so
		/// callbacks have finished once it returns. The graphics runtime check is skipped here.
		/// </summary>
		public uint WaitOnTool(Workspace ws, string streamName, string toolName, uint timeout)
		{
			LocalApi.EnsureInitDone();
			//No dependencies here

			uint res = ExecuteSafely(() => raltefen_training_tool_wait((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", timeout));
			// The null-conditional only covers a null value stored under this instance; the loop
			// is waited on after the native wait returns, whatever its code.
			ProgressManager.AsyncLoops[this]?.WaitUntilStopped();
			return res;
		}

		/// <summary>
		/// Waits on one numbered task and then on this instance's progress loop, like WaitOnTool.
		/// </summary>
		public uint WaitOnTask(Workspace ws, string streamName, string toolName, uint toolTask, uint timeout)
		{
			LocalApi.EnsureInitDone();
			//No dependencies required.

			uint res = ExecuteSafely(() => raltefen_training_tool_wait_on_task((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", toolTask, timeout));
			// The progress loop is waited on after the task wait, so late sample callbacks finish
			// before the method returns.
			ProgressManager.AsyncLoops[this]?.WaitUntilStopped();
			return res;
		}

		/// <summary>
		/// Interrupts whatever the tool is running, then waits for this instance's progress loop to
		/// stop.
		/// </summary>
		public uint InterruptTask(Workspace ws, string streamName, string toolName)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			uint res = ExecuteSafely(() => raltefen_training_tool_interrupt((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator"));
			// Waiting after the interrupt means the method returns only once the progress loop has
			// stopped.
			ProgressManager.AsyncLoops[this]?.WaitUntilStopped();
			return res;
		}

		/// <summary>
		/// Interrupts one numbered task instead of the whole tool, then waits on the progress loop
		/// the same way.
		/// </summary>
		public uint InterruptTask(Workspace ws, string streamName, string toolName, uint toolTask)
		{
			LocalApi.EnsureInitDone();
			LocalApi.EnsureGraphicsRuntimeDependencyPresent();

			uint res = ExecuteSafely(() => raltefen_training_tool_interrupt_task((ws != null) ? ws.Name : null, streamName, (toolName != null) ? toolName : "Locator", toolTask));
			// Same post-interrupt wait as the overload without a task number.
			ProgressManager.AsyncLoops[this]?.WaitUntilStopped();
			return res;
		}
	}
}
