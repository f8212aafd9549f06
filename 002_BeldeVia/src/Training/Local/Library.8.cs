/*
 * Gives the rest of the program static entry points for training workspaces, streams, tools,
 * samples and related operations. Each public method passes its arguments, in the same order, to a
 * private static delegate field and returns that delegate's uint result unchanged. No wrapper
 * checks, converts, catches or logs anything, so the meaning of each status code and each IntPtr
 * buffer depends only on the delegate behind it. None of the delegate fields is given a value in
 * this file, so each stays null until something assigns it, and calling a wrapper before then
 * throws NullReferenceException. Many fields further down are only declared here and have no
 * wrapper in this file.
 */
using System;

namespace BeldeVia.Training.Local
{
    internal partial class Library : BeldeVia.Local.Library
    {
        // DLL declarations:

        //=============================================================================
        //
        // workspace handling (save & load)
        //
        //=============================================================================

        //-----------------------------------------------------------------------------


        public static uint raltefen_training_list_workspaces(IntPtr workspace_list)
        {
            // The wrapper does not allocate, read or free anything at workspace_list. The pointer
            // is passed on as given, so preparing and releasing that memory stays with the caller.
            return raltefen_training_list_workspaces_func(workspace_list);
        }

        /// <summary>
        /// This is the delegate that raltefen_training_list_workspaces calls. It has no
        /// initializer, so it is null until assigned, and the wrapper throws NullReferenceException
        /// if it is called first.
        /// </summary>
        private static raltefen_training_list_workspaces_delegate raltefen_training_list_workspaces_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_create_workspace(
            string workspace_name,
            string workspace_path)
        {
            // Both strings are passed on as given, null included. Any check that the name is free
            // or the path is usable happens in the delegate, and the outcome shows up only in the
            // returned uint.
            return raltefen_training_create_workspace_func(workspace_name, workspace_path);
        }

        /// <summary>
        /// This is the target of raltefen_training_create_workspace. Like every field in this class
        /// it is static, so one assignment serves all callers in the process.
        /// </summary>
        private static raltefen_training_create_workspace_delegate raltefen_training_create_workspace_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_save_workspace(
            string workspace_name,
            uint flag)
        {
            // flag goes across as a raw uint. No value is rejected here, so any 32-bit pattern
            // reaches the delegate, and the caller must use whatever values the delegate accepts.
            return raltefen_training_save_workspace_func(workspace_name, flag);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_save_workspace. It is distinct from the
        /// field used by the variant that takes a callback, so each can be assigned on its own.
        /// </summary>
        private static raltefen_training_save_workspace_delegate raltefen_training_save_workspace_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_save_workspace2(
            string workspace_name,
            uint flag,
            callback_after_save_delegate callback_after_save)
        {
            // Unlike raltefen_training_save_workspace, this variant also forwards
            // callback_after_save. The wrapper keeps no reference to the callback after it
            // returns, so a caller that needs it to stay alive must keep its own reference.
            return raltefen_training_save_workspace2_func(workspace_name, flag, callback_after_save);
        }

        /// <summary>
        /// This is the target of raltefen_training_save_workspace2. Being a separate field from the
        /// plain save delegate, it can be null while the other is set, so one wrapper can work
        /// while the other throws.
        /// </summary>
        private static raltefen_training_save_workspace2_delegate raltefen_training_save_workspace2_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_open_workspace(
            string workspace_name,
            string workspace_path,
            uint recover_from_auto_save)
        {
            // recover_from_auto_save is forwarded as a uint, not a bool, so the wrapper does not
            // restrict it to 0 or 1. Whatever the caller passes reaches the delegate unchanged.
            return raltefen_training_open_workspace_func(workspace_name, workspace_path, recover_from_auto_save);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_open_workspace. It receives the name,
        /// path and recovery value in exactly the order the wrapper declares them.
        /// </summary>
        private static raltefen_training_open_workspace_delegate raltefen_training_open_workspace_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_close_workspace(
            string workspace_name,
            uint discard_auto_save)
        {
            // discard_auto_save is passed as a plain uint with no range check here. The wrapper
            // adds no ordering guard, so calling this for a workspace that was never opened is
            // handled only by the delegate.
            return raltefen_training_close_workspace_func(workspace_name, discard_auto_save);
        }

        /// <summary>
        /// This is the target of raltefen_training_close_workspace, a static field that stays null
        /// until assigned.
        /// </summary>
        private static raltefen_training_close_workspace_delegate raltefen_training_close_workspace_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_import_workspace_from_file(
            string workspace_name,
            string workspace_path,
            string workspace_archive)
        {
            // All three strings go across as given: the target name, the target path and the
            // archive to read. The wrapper never touches the file system itself.
            return raltefen_training_import_workspace_from_file_func(workspace_name, workspace_path, workspace_archive);
        }

        /// <summary>
        /// This is the delegate that raltefen_training_import_workspace_from_file calls. Its order
        /// is name, path, archive, the same as the wrapper's parameters.
        /// </summary>
        private static raltefen_training_import_workspace_from_file_delegate raltefen_training_import_workspace_from_file_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_import_workspace_from_memory(
            string workspace_name,
            string workspace_path,
            IntPtr workspace_data)
        {
            // This matches the file import, except that the source is workspace_data, a raw
            // pointer. Its layout and lifetime are up to the caller and the delegate, because the
            // wrapper neither reads nor frees it.
            return raltefen_training_import_workspace_from_memory_func(workspace_name, workspace_path, workspace_data);
        }

        /// <summary>
        /// This is the target of raltefen_training_import_workspace_from_memory. It is null until
        /// assigned, like the other fields in this class.
        /// </summary>
        private static raltefen_training_import_workspace_from_memory_delegate raltefen_training_import_workspace_from_memory_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_export_workspace_to_file(
            string workspace_name,
            string workspace_path,
            int with_images)
        {
            // with_images is an int rather than a bool, so no conversion happens here. Zero, one
            // or any other int is passed straight through.
            return raltefen_training_export_workspace_to_file_func(workspace_name, workspace_path, with_images);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_export_workspace_to_file.
        /// </summary>
        private static raltefen_training_export_workspace_to_file_delegate raltefen_training_export_workspace_to_file_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_export_workspace_to_memory(
            string workspace_name,
            int with_images,
            IntPtr workspace_data)
        {
            // The order differs from the file export: with_images comes before the output pointer
            // workspace_data, and the wrapper keeps that order when calling the delegate. No
            // memory is allocated here for the exported data.
            return raltefen_training_export_workspace_to_memory_func(workspace_name, with_images, workspace_data);
        }

        /// <summary>
        /// This is the target of raltefen_training_export_workspace_to_memory, a separate field
        /// from the file export so the two can be assigned on their own.
        /// </summary>
        private static raltefen_training_export_workspace_to_memory_delegate raltefen_training_export_workspace_to_memory_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_export_runtime_workspace_to_file(
            string workspace_name,
            string workspace_path)
        {
            // This export takes no with_images argument, so any choice of what to include is left
            // to the delegate. Only the name and path are forwarded.
            return raltefen_training_export_runtime_workspace_to_file_func(workspace_name, workspace_path);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_export_runtime_workspace_to_file.
        /// </summary>
        private static raltefen_training_export_runtime_workspace_to_file_delegate raltefen_training_export_runtime_workspace_to_file_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_export_runtime_workspace_to_memory(
            string workspace_name,
            IntPtr workspace_data)
        {
            // The output goes through workspace_data, which the wrapper passes as given. Providing
            // and later releasing the buffer it refers to is not done here.
            return raltefen_training_export_runtime_workspace_to_memory_func(workspace_name, workspace_data);
        }

        /// <summary>
        /// This is the target of raltefen_training_export_runtime_workspace_to_memory.
        /// </summary>
        private static raltefen_training_export_runtime_workspace_to_memory_delegate raltefen_training_export_runtime_workspace_to_memory_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_export_runtime_workspace_to_file2(
            string workspace_name,
            string workspace_path,
            string export_option)
        {
            // This matches raltefen_training_export_runtime_workspace_to_file plus a trailing
            // export_option string, which is passed as given with no parsing or default applied by
            // the wrapper.
            return raltefen_training_export_runtime_workspace_to_file2_func(workspace_name, workspace_path, export_option);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_export_runtime_workspace_to_file2. It is
        /// separate from the field used by the two-argument form.
        /// </summary>
        private static raltefen_training_export_runtime_workspace_to_file2_delegate raltefen_training_export_runtime_workspace_to_file2_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_export_runtime_workspace_to_memory2(
            string workspace_name,
            IntPtr workspace_data,
            string export_option)
        {
            // Here export_option comes last, after the output pointer. This differs from
            // raltefen_training_export_workspace_to_memory, where the flag comes before the
            // pointer, so callers must watch the position when switching between these methods.
            return raltefen_training_export_runtime_workspace_to_memory2_func(workspace_name, workspace_data, export_option);
        }

        /// <summary>
        /// This is the target of raltefen_training_export_runtime_workspace_to_memory2.
        /// </summary>
        private static raltefen_training_export_runtime_workspace_to_memory2_delegate raltefen_training_export_runtime_workspace_to_memory2_func;

        //=============================================================================
        //
        // workspace management
        //
        //=============================================================================

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_add_stream(
            string workspace_name,
            string stream_name)
        {
            // workspace_name selects the container and stream_name names the new entry. What
            // happens with a duplicate stream name is decided by the delegate, and the caller sees
            // only the status it returns.
            return raltefen_training_workspace_add_stream_func(workspace_name, stream_name);
        }

        /// <summary>
        /// This is the delegate that raltefen_training_workspace_add_stream calls.
        /// </summary>
        private static raltefen_training_workspace_add_stream_delegate raltefen_training_workspace_add_stream_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_list_streams(
            string workspace_name,
            IntPtr streams)
        {
            // streams is an output pointer handed over as given. The wrapper does not size, fill
            // or release it.
            return raltefen_training_workspace_list_streams_func(workspace_name, streams);
        }

        /// <summary>
        /// This is the target of raltefen_training_workspace_list_streams.
        /// </summary>
        private static raltefen_training_workspace_list_streams_delegate raltefen_training_workspace_list_streams_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_clone_stream(
            string workspace_name,
            string stream_name,
            string clone_stream_name)
        {
            // The source stream and the clone name both belong to the same workspace_name. This
            // wrapper has no argument for cloning into a different workspace.
            return raltefen_training_workspace_clone_stream_func(workspace_name, stream_name, clone_stream_name);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_workspace_clone_stream.
        /// </summary>
        private static raltefen_training_workspace_clone_stream_delegate raltefen_training_workspace_clone_stream_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_rename_stream(
            string workspace_name,
            string stream_name,
            string new_stream_name)
        {
            // The old and new names are forwarded in that order. Swapping them at the call site
            // would not be caught here, because the wrapper compares nothing.
            return raltefen_training_workspace_rename_stream_func(workspace_name, stream_name, new_stream_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_workspace_rename_stream.
        /// </summary>
        private static raltefen_training_workspace_rename_stream_delegate raltefen_training_workspace_rename_stream_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_move_stream(
            string workspace_name,
            string stream_name,
            string target_workspace_name)
        {
            // Unlike clone and rename, the third argument names a workspace rather than a stream.
            // The stream keeps stream_name, since no new name is passed.
            return raltefen_training_workspace_move_stream_func(workspace_name, stream_name, target_workspace_name);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_workspace_move_stream.
        /// </summary>
        private static raltefen_training_workspace_move_stream_delegate raltefen_training_workspace_move_stream_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_remove_stream(
            string workspace_name,
            string stream_name)
        {
            // The workspace and stream names are forwarded unchanged. Whether a missing stream
            // counts as an error shows up only in the returned status.
            return raltefen_training_workspace_remove_stream_func(workspace_name, stream_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_workspace_remove_stream.
        /// </summary>
        private static raltefen_training_workspace_remove_stream_delegate raltefen_training_workspace_remove_stream_func;

        //=============================================================================
        //
        // workspace properties
        //
        //=============================================================================

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_get_parameter(
            string parameter_path,
            IntPtr parameter_value)
        {
            // Parameters are addressed by a single parameter_path string rather than by workspace
            // and stream names. The value comes back through the parameter_value pointer, which
            // the caller supplies and owns.
            return raltefen_training_get_parameter_func(parameter_path, parameter_value);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_get_parameter.
        /// </summary>
        private static raltefen_training_get_parameter_delegate raltefen_training_get_parameter_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_set_parameter(
            string parameter_path,
            string parameter_value)
        {
            // The setter takes its value as a string, while the getter returns its value through a
            // pointer, so the two are not symmetric. Any conversion of the string happens in the
            // delegate.
            return raltefen_training_set_parameter_func(parameter_path, parameter_value);
        }

        /// <summary>
        /// This is the target of raltefen_training_set_parameter.
        /// </summary>
        private static raltefen_training_set_parameter_delegate raltefen_training_set_parameter_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_list_parameters(
            string parameter_path,
            int depth,
            IntPtr val)
        {
            // depth is a signed int and is not checked here, so zero or negative values reach the
            // delegate unchanged. The results are written through val.
            return raltefen_training_list_parameters_func(parameter_path, depth, val);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_list_parameters.
        /// </summary>
        private static raltefen_training_list_parameters_delegate raltefen_training_list_parameters_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_save_new_version(
            string workspace_name)
        {
            // Only the workspace name is passed. Which version number gets created is decided by
            // the delegate and is not returned, apart from the status code.
            return raltefen_training_workspace_save_new_version_func(workspace_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_workspace_save_new_version.
        /// </summary>
        private static raltefen_training_workspace_save_new_version_delegate raltefen_training_workspace_save_new_version_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_delete_current_version(
            string workspace_name)
        {
            // No version argument is passed, so the delegate works out which version is current.
            // The wrapper does not check whether one exists.
            return raltefen_training_workspace_delete_current_version_func(workspace_name);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_workspace_delete_current_version.
        /// </summary>
        private static raltefen_training_workspace_delete_current_version_delegate raltefen_training_workspace_delete_current_version_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_delete_later_version(
            string workspace_name, 
            int version)
        {
            // version is a signed int forwarded as given. Negative or out-of-range numbers are not
            // filtered before the delegate sees them.
            return raltefen_training_workspace_delete_later_version_func(workspace_name, version);
        }

        /// <summary>
        /// This is the target of raltefen_training_workspace_delete_later_version.
        /// </summary>
        private static raltefen_training_workspace_delete_later_version_delegate raltefen_training_workspace_delete_later_version_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_workspace_switch_version(
            string workspace_name, 
            int version)
        {
            // It takes the same kind of int version as
            // raltefen_training_workspace_delete_later_version. Switching and deleting versions
            // are separate calls, and the wrapper puts no order on them.
            return raltefen_training_workspace_switch_version_func(workspace_name, version);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_workspace_switch_version.
        /// </summary>
        private static raltefen_training_workspace_switch_version_delegate raltefen_training_workspace_switch_version_func;

        //=============================================================================
        //
        // stream handling
        //
        //=============================================================================

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_sample_mode(
            string workspace_name,
            string stream_name,
            string sample_name_expr,
            int frame_window)
        {
            // sample_name_expr is a string that the wrapper does not interpret. frame_window is an
            // int with no range check here, so zero or negative values are passed on.
            return raltefen_training_stream_sample_mode_func(workspace_name, stream_name, sample_name_expr, frame_window);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_sample_mode.
        /// </summary>
        private static raltefen_training_stream_sample_mode_delegate raltefen_training_stream_sample_mode_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_add_samples_to_set(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter,
            string set)
        {
            // The same five strings, in the same order, as
            // raltefen_training_stream_remove_samples_from_set. Only the delegate being called
            // differs.
            return raltefen_training_stream_add_samples_to_set_func(workspace_name, stream_name, tool_name, filter, set);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_stream_add_samples_to_set.
        /// </summary>
        private static raltefen_training_stream_add_samples_to_set_delegate raltefen_training_stream_add_samples_to_set_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_remove_samples_from_set(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter,
            string set)
        {
            // This mirrors the add call argument for argument. A filter matching nothing is left
            // for the delegate to report through the status.
            return raltefen_training_stream_remove_samples_from_set_func(workspace_name, stream_name, tool_name, filter, set);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_remove_samples_from_set.
        /// </summary>
        private static raltefen_training_stream_remove_samples_from_set_delegate raltefen_training_stream_remove_samples_from_set_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_change_set_color(
            string workspace_name,
            string stream_name,
            string set_name,
            string color)
        {
            // color is forwarded as a string with no parsing or format check here.
            return raltefen_training_stream_change_set_color_func(workspace_name, stream_name, set_name, color);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_stream_change_set_color.
        /// </summary>
        private static raltefen_training_stream_change_set_color_delegate raltefen_training_stream_change_set_color_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_remove_images(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter)
        {
            // Images are chosen by tool_name and filter, with no individual image name. The
            // wrapper does not restrict how wide the filter may reach.
            return raltefen_training_stream_remove_images_func(workspace_name, stream_name, tool_name, filter);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_remove_images.
        /// </summary>
        private static raltefen_training_stream_remove_images_delegate raltefen_training_stream_remove_images_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_get_sample_image(
            string workspace_name,
            string stream_name,
            string sample_name,
            string format,
            int width,
            IntPtr image)
        {
            // format and width are passed as given, and the result is written through the image
            // pointer. Width is a signed int, so zero or negative values are not rejected here.
            return raltefen_training_stream_get_sample_image_func(workspace_name, stream_name, sample_name, format, width, image);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_stream_get_sample_image.
        /// </summary>
        private static raltefen_training_stream_get_sample_image_delegate raltefen_training_stream_get_sample_image_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_get_image(
            string workspace_name,
            string stream_name,
            string image_name,
            int width,
            IntPtr image)
        {
            // This is like the sample-image call but addressed by image_name and without a format
            // argument. The output pointer is again supplied by the caller.
            return raltefen_training_stream_get_image_func(workspace_name, stream_name, image_name, width, image);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_get_image.
        /// </summary>
        private static raltefen_training_stream_get_image_delegate raltefen_training_stream_get_image_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_rename_images(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter,
            string prefix,
            uint mode)
        {
            // prefix and mode go across unchanged, and mode is a raw uint whose allowed values are
            // not checked here. The arguments are passed in declaration order.
            return raltefen_training_stream_rename_images_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                filter, 
                prefix, 
                mode);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_stream_rename_images.
        /// </summary>
        private static raltefen_training_stream_rename_images_delegate raltefen_training_stream_rename_images_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_list_tools(
            string workspace_name,
            string stream_name,
            IntPtr response)
        {
            // response is an output pointer. The wrapper neither allocates it nor reads it
            // afterward.
            return raltefen_training_stream_list_tools_func(workspace_name, stream_name, response);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_list_tools.
        /// </summary>
        private static raltefen_training_stream_list_tools_delegate raltefen_training_stream_list_tools_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_add_image_to_database(
            string workspace_name,
            string stream_name,
            IntPtr image,
            string image_name)
        {
            // image is a raw pointer passed as given, and image_name follows it. Unlike
            // raltefen_training_stream_add_image, there is no pointer for returning the stored
            // name.
            return raltefen_training_stream_add_image_to_database_func(workspace_name, stream_name, image, image_name);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_stream_add_image_to_database.
        /// </summary>
        private static raltefen_training_stream_add_image_to_database_delegate raltefen_training_stream_add_image_to_database_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_add_image_from_memory(
            string workspace_name,
            string stream_name,
            IntPtr image_data,
            string image_name)
        {
            // This has the same shape as raltefen_training_stream_add_image_to_database, but the
            // pointer is named image_data. Any difference in what the data holds is handled by the
            // delegate.
            return raltefen_training_stream_add_image_from_memory_func(workspace_name, stream_name, image_data, image_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_add_image_from_memory.
        /// </summary>
        private static raltefen_training_stream_add_image_from_memory_delegate raltefen_training_stream_add_image_from_memory_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_add_image(
            string workspace_name,
            string stream_name,
            IntPtr image,
            string image_name,
            IntPtr added_image_name)
        {
            // added_image_name is an extra output pointer placed after image_name. It lets the
            // delegate report a name, which the wrapper itself never reads.
            return raltefen_training_stream_add_image_func(workspace_name, stream_name, image, image_name, added_image_name);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_stream_add_image.
        /// </summary>
        private static raltefen_training_stream_add_image_delegate raltefen_training_stream_add_image_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_add_encoded_image(
            string workspace_name,
            string stream_name,
            IntPtr image_data,
            string image_name,
            IntPtr added_image_name)
        {
            // The argument layout matches raltefen_training_stream_add_image, with image_data in
            // place of image. Both pointers are passed through untouched.
            return raltefen_training_stream_add_encoded_image_func(workspace_name, stream_name, image_data, image_name, added_image_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_add_encoded_image.
        /// </summary>
        private static raltefen_training_stream_add_encoded_image_delegate raltefen_training_stream_add_encoded_image_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_add_tool(
            string workspace_name,
            string stream_name,
            string tool_name,
            string tool_parent,
            string type)
        {
            // tool_parent and type are strings forwarded as given. Whether an empty or null parent
            // is accepted is up to the delegate.
            return raltefen_training_stream_add_tool_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                tool_parent, 
                type);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_stream_add_tool.
        /// </summary>
        private static raltefen_training_stream_add_tool_delegate raltefen_training_stream_add_tool_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_remove_tool(
            string workspace_name,
            string stream_name,
            string tool_name)
        {
            // Only the tool name is given, so any handling of tools placed under it is left to the
            // delegate.
            return raltefen_training_stream_remove_tool_func(workspace_name, stream_name, tool_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_remove_tool.
        /// </summary>
        private static raltefen_training_stream_remove_tool_delegate raltefen_training_stream_remove_tool_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_rename_tool(
            string workspace_name,
            string stream_name,
            string tool_name,
            string new_name)
        {
            // The old and new tool names are forwarded in that order, with no comparison or
            // duplicate check here.
            return raltefen_training_stream_rename_tool_func(workspace_name, stream_name, tool_name, new_name);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_stream_rename_tool.
        /// </summary>
        private static raltefen_training_stream_rename_tool_delegate raltefen_training_stream_rename_tool_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_clone_tool(
            string workspace_name,
            string stream_name,
            string tool_name,
            string clone_name)
        {
            // clone_name is passed as given. A clash with an existing tool is reported only
            // through the returned status.
            return raltefen_training_stream_clone_tool_func(workspace_name, stream_name, tool_name, clone_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_clone_tool.
        /// </summary>
        private static raltefen_training_stream_clone_tool_delegate raltefen_training_stream_clone_tool_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_move_tool(
            string workspace_name,
            string stream_name,
            string tool_name,
            string new_parent)
        {
            // new_parent is a plain string. The wrapper cannot detect moving a tool under itself,
            // so that case is left to the delegate.
            return raltefen_training_stream_move_tool_func(workspace_name, stream_name, tool_name, new_parent);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_stream_move_tool.
        /// </summary>
        private static raltefen_training_stream_move_tool_delegate raltefen_training_stream_move_tool_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_stream_set_sample_title(
            string workspace_name,
            string stream_name,
            int sample_index,
            string sample_title)
        {
            // sample_index is a signed int with no bounds check here, so negative or too-large
            // indexes reach the delegate.
            return raltefen_training_stream_set_sample_title_func(
                workspace_name, 
                stream_name, 
                sample_index, 
                sample_title);
        }

        /// <summary>
        /// This is the target of raltefen_training_stream_set_sample_title.
        /// </summary>
        private static raltefen_training_stream_set_sample_title_delegate raltefen_training_stream_set_sample_title_func;

        //=============================================================================
        //
        // tool handling
        //
        //=============================================================================

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_list_database(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter,
            string sort,
            int ascending,
            IntPtr res_buffer)
        {
            // sort is a string and ascending is an int rather than a bool, so any nonzero or zero
            // value is forwarded unchanged. The listing is written through res_buffer.
            return raltefen_training_tool_list_database_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                filter, 
                sort, 
                ascending, 
                res_buffer);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_tool_list_database.
        /// </summary>
        private static raltefen_training_tool_list_database_delegate raltefen_training_tool_list_database_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_process_database(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter,
            string gpu_list)
        {
            // gpu_list is passed as a string. Any parsing of it is done by the delegate, not here.
            return raltefen_training_tool_process_database_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                filter, 
                gpu_list);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_process_database.
        /// </summary>
        private static raltefen_training_tool_process_database_delegate raltefen_training_tool_process_database_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_update_database(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter)
        {
            // This has the same four leading arguments as raltefen_training_tool_process_database
            // but no gpu_list.
            return raltefen_training_tool_update_database_func(workspace_name, stream_name, tool_name, filter);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_tool_update_database.
        /// </summary>
        private static raltefen_training_tool_update_database_delegate raltefen_training_tool_update_database_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_update_database_labels(
            string ws_name,
            string stream_name,
            string tool_name)
        {
            // The first parameter is named ws_name here but sits in the same position as
            // workspace_name elsewhere. No filter is passed, so the call is scoped by tool only.
            return raltefen_training_tool_update_database_labels_func(ws_name, stream_name, tool_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_update_database_labels.
        /// </summary>
        private static raltefen_training_tool_update_database_labels_delegate raltefen_training_tool_update_database_labels_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_rename_class(
            string workspace_name,
            string stream_name,
            string tool_name,
            string name,
            string new_name)
        {
            // The current class name comes before new_name, and both are forwarded unchanged.
            return raltefen_training_tool_rename_class_func(workspace_name, stream_name, tool_name, name, new_name);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_tool_rename_class.
        /// </summary>
        private static raltefen_training_tool_rename_class_delegate raltefen_training_tool_rename_class_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_remove_class(
            string workspace_name,
            string stream_name,
            string tool_name,
            string name)
        {
            // The class to remove is given by name alone. A class name that does not exist is
            // handled only by the delegate's status.
            return raltefen_training_tool_remove_class_func(workspace_name, stream_name, tool_name, name);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_remove_class.
        /// </summary>
        private static raltefen_training_tool_remove_class_delegate raltefen_training_tool_remove_class_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_set_class_color(
            string workspace_name,
            string stream_name,
            string tool_name,
            string name,
            string color)
        {
            // color is a string, as in raltefen_training_stream_change_set_color, and is not
            // validated here.
            return raltefen_training_tool_set_class_color_func(workspace_name, stream_name, tool_name, name, color);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_tool_set_class_color.
        /// </summary>
        private static raltefen_training_tool_set_class_color_delegate raltefen_training_tool_set_class_color_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_set_bookmark(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter,
            uint bookmark)
        {
            // bookmark is a raw uint applied to whatever filter selects. The wrapper does not
            // limit the value.
            return raltefen_training_tool_set_bookmark_func(workspace_name, stream_name, tool_name, filter, bookmark);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_set_bookmark.
        /// </summary>
        private static raltefen_training_tool_set_bookmark_delegate raltefen_training_tool_set_bookmark_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_set_memo(
            string workspace_name,
            string stream_name,
            string tool_name,
            string filter,
            string memo)
        {
            // memo is forwarded as given, so null and empty strings both reach the delegate.
            return raltefen_training_tool_set_memo_func(workspace_name, stream_name, tool_name, filter, memo);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_tool_set_memo.
        /// </summary>
        private static raltefen_training_tool_set_memo_delegate raltefen_training_tool_set_memo_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_list_parameters(
            string workspace_name,
            string stream_name,
            string tool_name,
            IntPtr val)
        {
            // The results go through val. Unlike raltefen_training_list_parameters, there is no
            // depth argument.
            return raltefen_training_tool_list_parameters_func(workspace_name, stream_name, tool_name, val);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_list_parameters.
        /// </summary>
        private static raltefen_training_tool_list_parameters_delegate raltefen_training_tool_list_parameters_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_set_parameter(
            string workspace_name,
            string stream_name,
            string tool_name,
            string parameter,
            string val)
        {
            // Both the parameter name and its value are strings. Any type conversion happens in
            // the delegate.
            return raltefen_training_tool_set_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_tool_set_parameter.
        /// </summary>
        private static raltefen_training_tool_set_parameter_delegate raltefen_training_tool_set_parameter_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_get_parameter(
            string workspace_name,
            string stream_name,
            string tool_name,
            string parameter,
            IntPtr val)
        {
            // This reads the value named by parameter into val, the caller-supplied pointer. It
            // pairs with raltefen_training_tool_set_parameter, although the value types differ: a
            // string in, a pointer out.
            return raltefen_training_tool_get_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_get_parameter.
        /// </summary>
        private static raltefen_training_tool_get_parameter_delegate raltefen_training_tool_get_parameter_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_exec_command(
            string workspace_name,
            string stream_name,
            string tool_name,
            string command,
            string arguments,
            IntPtr result)
        {
            // command and arguments are opaque strings. Any output is written through result, and
            // the uint is only the status.
            return raltefen_training_tool_exec_command_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                command, 
                arguments, 
                result);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_tool_exec_command.
        /// </summary>
        private static raltefen_training_tool_exec_command_delegate raltefen_training_tool_exec_command_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_train(
            string workspace_name,
            string stream_name,
            string tool_name,
            string gpu_list)
        {
            // This is the smallest training call, taking only the tool location and gpu_list. It
            // has no options, artifact key or cancellation callback, unlike
            // raltefen_training_tool_train2 and raltefen_training_tool_train3.
            return raltefen_training_tool_train_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                gpu_list);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_train. It is a separate field from the
        /// train2 and train3 delegates, so each entry point can be assigned on its own.
        /// </summary>
        private static raltefen_training_tool_train_delegate raltefen_training_tool_train_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_train2(
            string workspace_name,
            string stream_name,
            string tool_name,
            string options,
            string gpu_list,
            string training_artifact_key)
        {
            // This adds options and training_artifact_key on top of raltefen_training_tool_train.
            // options comes before gpu_list, which is not the order some callers might expect.
            return raltefen_training_tool_train2_func(
                workspace_name,
                stream_name,
                tool_name,
                options,
                gpu_list,
                training_artifact_key);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_tool_train2.
        /// </summary>
        private static raltefen_training_tool_train2_delegate raltefen_training_tool_train2_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_train3(
            string workspace_name,
            string stream_name,
            string tool_name,
            string options,
            string gpu_list,
            string training_artifact_key,
            callback_train_cancelled_delegate callback_train_cancelled)
        {
            // This matches raltefen_training_tool_train2 plus callback_train_cancelled as the last
            // argument. The wrapper does not keep the callback, so if it has to outlive this call,
            // the caller must keep a reference to it.
            return raltefen_training_tool_train3_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                options, 
                gpu_list, 
                training_artifact_key,
                callback_train_cancelled);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_train3.
        /// </summary>
        private static raltefen_training_tool_train3_delegate raltefen_training_tool_train3_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_reset(
            string workspace_name,
            string stream_name,
            string tool_name)
        {
            // It takes the same three names as raltefen_training_tool_interrupt. Reset and
            // interrupt are separate calls with no ordering enforced between them here.
            return raltefen_training_tool_reset_func(workspace_name, stream_name, tool_name);
        }

        /// <summary>
        /// This is the delegate behind raltefen_training_tool_reset.
        /// </summary>
        private static raltefen_training_tool_reset_delegate raltefen_training_tool_reset_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_make_target_compatible(
            string workspace_name,
            string stream_name,
            string tool_name,
            string deployment_target)
        {
            // deployment_target is forwarded as a string, and which targets are accepted is up to
            // the delegate.
            return raltefen_training_tool_make_target_compatible_func(
                workspace_name, 
                stream_name, 
                tool_name, 
                deployment_target);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_make_target_compatible.
        /// </summary>
        private static raltefen_training_tool_make_target_compatible_delegate raltefen_training_tool_make_target_compatible_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_interrupt_task(
            string workspace_name,
            string stream_name,
            string tool_name,
            uint tool_task)
        {
            // tool_task is a raw uint naming which task to interrupt. The plain interrupt call has
            // no such argument.
            return raltefen_training_tool_interrupt_task_func(workspace_name, stream_name, tool_name, tool_task);
        }

        /// <summary>
        /// This is the delegate used by raltefen_training_tool_interrupt_task.
        /// </summary>
        private static raltefen_training_tool_interrupt_task_delegate raltefen_training_tool_interrupt_task_func;

        //-----------------------------------------------------------------------------

        public static uint raltefen_training_tool_interrupt(
            string workspace_name,
            string stream_name,
            string tool_name)
        {
            // This does not say which task to stop, so its scope is decided by the delegate.
            return raltefen_training_tool_interrupt_func(workspace_name, stream_name, tool_name);
        }

        /// <summary>
        /// This is the target of raltefen_training_tool_interrupt.
        /// </summary>
        private static raltefen_training_tool_interrupt_delegate raltefen_training_tool_interrupt_func;

        //-----------------------------------------------------------------------------

        private static raltefen_training_tool_wait_on_task_delegate raltefen_training_tool_wait_on_task_func;

        /// <summary>
        /// From here on, the fields have no wrapper method in this file. Each is declared without
        /// an initializer and stays null until assigned, in the same way as the delegates above.
        /// </summary>
        private static raltefen_training_tool_wait_delegate raltefen_training_tool_wait_func;

        /// <summary>
        /// This is the delegate field for raltefen_training_tool_update_parameters. It is static
        /// and shared by the whole partial class.
        /// </summary>
        private static raltefen_training_tool_update_parameters_delegate raltefen_training_tool_update_parameters_func;

        /// <summary>
        /// This is the delegate field for raltefen_training_tool_get_status, null until assigned.
        /// </summary>
        private static raltefen_training_tool_get_status_delegate raltefen_training_tool_get_status_func;

        /// <summary>
        /// This is the file-export delegate for tools. It is paired with the memory export on the
        /// next field.
        /// </summary>
        private static raltefen_training_tool_export_to_file_delegate raltefen_training_tool_export_to_file_func;

        /// <summary>
        /// This is the memory-export counterpart of the field above. The two are independent fields
        /// and can be assigned separately.
        /// </summary>
        private static raltefen_training_tool_export_to_memory_delegate raltefen_training_tool_export_to_memory_func;

        /// <summary>
        /// This is the file-import delegate for tools. Its memory counterpart is declared a few
        /// fields further down, not next to it.
        /// </summary>
        private static raltefen_training_tool_import_from_file_delegate raltefen_training_tool_import_from_file_func;

        /// <summary>
        /// This is the delegate for exporting an artifact to a file, separate from the tool-level
        /// export fields above it.
        /// </summary>
        private static raltefen_training_export_artifact_to_file_delegate raltefen_training_export_artifact_to_file_func;

        /// <summary>
        /// This is the memory variant of the artifact export.
        /// </summary>
        private static raltefen_training_export_artifact_to_memory_delegate raltefen_training_export_artifact_to_memory_func;

        /// <summary>
        /// This is a third artifact-export field with by_type in its name, held apart from the
        /// plain file export.
        /// </summary>
        private static raltefen_training_export_artifact_to_file_by_type_delegate raltefen_training_export_artifact_to_file_by_type_func;

        /// <summary>
        /// This is the tool memory import, matching the file import declared earlier.
        /// </summary>
        private static raltefen_training_tool_import_from_memory_delegate raltefen_training_tool_import_from_memory_func;

        /// <summary>
        /// This is the delegate for importing an artifact from a file.
        /// </summary>
        private static raltefen_training_import_artifact_from_file_delegate raltefen_training_import_artifact_from_file_func;

        /// <summary>
        /// This is the memory counterpart of the artifact file import.
        /// </summary>
        private static raltefen_training_import_artifact_from_memory_delegate raltefen_training_import_artifact_from_memory_func;

        /// <summary>
        /// This is the talmevo model file-import delegate, named as it stands.
        /// </summary>
        private static raltefen_training_import_talmevo_model_from_file_delegate raltefen_training_import_talmevo_model_from_file_func;

        /// <summary>
        /// This is the memory variant of the talmevo model import.
        /// </summary>
        private static raltefen_training_import_talmevo_model_from_memory_delegate raltefen_training_import_talmevo_model_from_memory_func;

        /// <summary>
        /// This is the delegate field for raltefen_training_tool_get_database_summary.
        /// </summary>
        private static raltefen_training_tool_get_database_summary_delegate raltefen_training_tool_get_database_summary_func;

        /// <summary>
        /// This is the delegate field for raltefen_training_tool_get_marking.
        /// </summary>
        private static raltefen_training_tool_get_marking_delegate raltefen_training_tool_get_marking_func;

        //=============================================================================
        //
        // ROI tool
        //
        //=============================================================================

        private static raltefen_training_roi_preview_delegate raltefen_training_roi_preview_func;

        /// <summary>
        /// This sits next to the roi preview field. Like every field here, it is an independent
        /// static slot that may be null while its neighbours are set.
        /// </summary>
        private static raltefen_training_roi_apply_preview_delegate raltefen_training_roi_apply_preview_func;

        /// <summary>
        /// This is the discard counterpart of the roi apply preview. Both are declared here without
        /// values.
        /// </summary>
        private static raltefen_training_roi_discard_preview_delegate raltefen_training_roi_discard_preview_func;

        //=============================================================================
        //
        // blue tool
        //
        //=============================================================================

        private static raltefen_training_blue_add_feature_delegate raltefen_training_blue_add_feature_func;

        /// <summary>
        /// This is the blue field for setting a feature. It is separate from the rect variant on
        /// the next field.
        /// </summary>
        private static raltefen_training_blue_set_feature_delegate raltefen_training_blue_set_feature_func;

        /// <summary>
        /// This is the blue field for setting a feature rect.
        /// </summary>
        private static raltefen_training_blue_set_feature_rect_delegate raltefen_training_blue_set_feature_rect_func;

        /// <summary>
        /// This is the blue remove-feature delegate field.
        /// </summary>
        private static raltefen_training_blue_remove_feature_delegate raltefen_training_blue_remove_feature_func;

        /// <summary>
        /// This is the blue add-model delegate, kept separate from the create-model field that
        /// follows.
        /// </summary>
        private static raltefen_training_blue_add_model_delegate raltefen_training_blue_add_model_func;

        /// <summary>
        /// This is the blue create-model delegate field.
        /// </summary>
        private static raltefen_training_blue_create_model_delegate raltefen_training_blue_create_model_func;

        /// <summary>
        /// This is the blue rename-model delegate field.
        /// </summary>
        private static raltefen_training_blue_rename_model_delegate raltefen_training_blue_rename_model_func;

        /// <summary>
        /// This is the blue remove-model delegate field.
        /// </summary>
        private static raltefen_training_blue_remove_model_delegate raltefen_training_blue_remove_model_func;

        /// <summary>
        /// This is the blue list-models delegate field.
        /// </summary>
        private static raltefen_training_blue_list_models_delegate raltefen_training_blue_list_models_func;

        /// <summary>
        /// This is the blue export-model delegate, paired with the import field after it.
        /// </summary>
        private static raltefen_training_blue_export_model_delegate raltefen_training_blue_export_model_func;

        /// <summary>
        /// This is the blue import-model delegate field.
        /// </summary>
        private static raltefen_training_blue_import_model_delegate raltefen_training_blue_import_model_func;

        //=============================================================================
        //
        // model adding and removing
        //
        //=============================================================================

        private static raltefen_training_model_add_node_delegate raltefen_training_model_add_node_func;

        /// <summary>
        /// This is the model remove-node field, paired with the add-node field above it.
        /// </summary>
        private static raltefen_training_model_remove_node_delegate raltefen_training_model_remove_node_func;

        /// <summary>
        /// This is the model list-nodes delegate field.
        /// </summary>
        private static raltefen_training_model_list_nodes_delegate raltefen_training_model_list_nodes_func;

        /// <summary>
        /// From here the layout model region fields follow: list, add and remove, each its own
        /// static slot.
        /// </summary>
        private static raltefen_training_layout_model_list_regions_delegate raltefen_training_layout_model_list_regions_func;

        /// <summary>
        /// This is the layout model add-region delegate field.
        /// </summary>
        private static raltefen_training_layout_model_add_region_delegate raltefen_training_layout_model_add_region_func;

        /// <summary>
        /// This is the layout model remove-region delegate field.
        /// </summary>
        private static raltefen_training_layout_model_remove_region_delegate raltefen_training_layout_model_remove_region_func;

        //=============================================================================
        //
        // view selection
        //
        //=============================================================================

        private static raltefen_training_tool_set_view_train_delegate raltefen_training_tool_set_view_train_func;

        /// <summary>
        /// This is the set-view field for validation, next to the train and group variants.
        /// </summary>
        private static raltefen_training_tool_set_view_validation_delegate raltefen_training_tool_set_view_validation_func;

        /// <summary>
        /// This is the set-view field for group.
        /// </summary>
        private static raltefen_training_tool_set_view_group_delegate raltefen_training_tool_set_view_group_func;

        /// <summary>
        /// This is the accept-views delegate field.
        /// </summary>
        private static raltefen_training_tool_accept_views_delegate raltefen_training_tool_accept_views_func;

        /// <summary>
        /// This is a tool-level sample-image field. It is separate from
        /// raltefen_training_stream_get_sample_image_func, which the stream wrapper above uses.
        /// </summary>
        private static raltefen_training_tool_get_sample_image_delegate raltefen_training_tool_get_sample_image_func;

        /// <summary>
        /// This is a tool-level get-image field, distinct from the stream-level one used by
        /// raltefen_training_stream_get_image.
        /// </summary>
        private static raltefen_training_tool_get_image_delegate raltefen_training_tool_get_image_func;

        /// <summary>
        /// This is the clear-views delegate field.
        /// </summary>
        private static raltefen_training_tool_clear_views_delegate raltefen_training_tool_clear_views_func;

        /// <summary>
        /// This is the clear-validation-set delegate field.
        /// </summary>
        private static raltefen_training_tool_clear_validation_set_delegate raltefen_training_tool_clear_validation_set_func;

        /// <summary>
        /// This is the view set-mask field, paired with the get-mask field on the next line.
        /// </summary>
        private static raltefen_training_view_set_mask_delegate raltefen_training_view_set_mask_func;

        /// <summary>
        /// This is the view get-mask delegate field.
        /// </summary>
        private static raltefen_training_view_get_mask_delegate raltefen_training_view_get_mask_func;

        /// <summary>
        /// This is the database field for selecting the training set, next to its validation
        /// counterpart.
        /// </summary>
        private static raltefen_training_database_select_training_set_delegate raltefen_training_database_select_training_set_func;

        /// <summary>
        /// This is the database field for selecting the validation set.
        /// </summary>
        private static raltefen_training_database_select_validation_set_delegate raltefen_training_database_select_validation_set_func;

        /// <summary>
        /// This is the roi set-mask field. It is separate from the view mask fields above.
        /// </summary>
        private static raltefen_training_roi_set_mask_delegate raltefen_training_roi_set_mask_func;

        /// <summary>
        /// This is the roi clear-views delegate field.
        /// </summary>
        private static raltefen_training_roi_clear_views_delegate raltefen_training_roi_clear_views_func;

        /// <summary>
        /// This is the roi add-view delegate field.
        /// </summary>
        private static raltefen_training_roi_add_view_delegate raltefen_training_roi_add_view_func;

        /// <summary>
        /// This is the roi get-mask delegate field.
        /// </summary>
        private static raltefen_training_roi_get_mask_delegate raltefen_training_roi_get_mask_func;

        /// <summary>
        /// This is the roi export field. It is independent of the workspace and tool export fields.
        /// </summary>
        private static raltefen_training_roi_export_delegate raltefen_training_roi_export_func;

        /// <summary>
        /// This is the roi import delegate field.
        /// </summary>
        private static raltefen_training_roi_import_delegate raltefen_training_roi_import_func;

        /// <summary>
        /// This is the red label-views delegate field.
        /// </summary>
        private static raltefen_training_red_label_views_delegate raltefen_training_red_label_views_func;

        /// <summary>
        /// This is the red set-region-image field, paired with the getter that follows.
        /// </summary>
        private static raltefen_training_red_set_region_image_delegate raltefen_training_red_set_region_image_func;

        /// <summary>
        /// This is the red get-region-image delegate field.
        /// </summary>
        private static raltefen_training_red_get_region_image_delegate raltefen_training_red_get_region_image_func;

        /// <summary>
        /// This is the red remove-region delegate field.
        /// </summary>
        private static raltefen_training_red_remove_region_delegate raltefen_training_red_remove_region_func;

        /// <summary>
        /// This is the red add-region delegate field.
        /// </summary>
        private static raltefen_training_red_add_region_delegate raltefen_training_red_add_region_func;

        /// <summary>
        /// This is the red measure-baseline delegate field.
        /// </summary>
        private static raltefen_training_red_measure_baseline_delegate raltefen_training_red_measure_baseline_func;

        #region assisted labeler

        /// <summary>
        /// The assisted labeler fields come in load and unload pairs for the encoder, the encoding
        /// and the decoder. Each half of a pair is its own field, so one half can be set while the
        /// other is still null.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_load_encoder_delegate raltefen_training_red_assisted_labeler_load_encoder_func;

        /// <summary>
        /// This is the unload counterpart of the encoder load field above.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_unload_encoder_delegate raltefen_training_red_assisted_labeler_unload_encoder_func;

        /// <summary>
        /// This is the encoding delegate field, paired with the unload-encoding field that follows.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_encoding_delegate raltefen_training_red_assisted_labeler_encoding_func;

        /// <summary>
        /// This is the unload counterpart of the encoding field.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_unload_encoding_delegate raltefen_training_red_assisted_labeler_unload_encoding_func;

        /// <summary>
        /// This is the decoder load field.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_load_decoder_delegate raltefen_training_red_assisted_labeler_load_decoder_func;

        /// <summary>
        /// This is the unload counterpart of the decoder load field.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_unload_decoder_delegate raltefen_training_red_assisted_labeler_unload_decoder_func;

        /// <summary>
        /// This is the decoding delegate field.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_decoding_delegate raltefen_training_red_assisted_labeler_decoding_func;

        /// <summary>
        /// This is the suggest-initial-label delegate field.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_suggest_initial_label_delegate raltefen_training_red_assisted_labeler_suggest_initial_label_func;

        /// <summary>
        /// This is the update-prior field, paired with the clear-prior field after it.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_update_prior_delegate raltefen_training_red_assisted_labeler_update_prior_func;

        /// <summary>
        /// This is the clear-prior delegate field.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_clear_prior_delegate raltefen_training_red_assisted_labeler_clear_prior_func;

        #endregion

        //=============================================================================
        //
        // tag handling
        //
        //=============================================================================

        private static raltefen_training_green_tag_views_delegate raltefen_training_green_tag_views_func;

        //=============================================================================
        //
        // sample handling
        //
        //=============================================================================

        private static raltefen_training_create_sample_delegate raltefen_training_create_sample_func;

        /// <summary>
        /// This is the sample add-image field. It sits between the create-sample and free-sample
        /// fields.
        /// </summary>
        private static raltefen_training_sample_add_image_delegate raltefen_training_sample_add_image_func;

        /// <summary>
        /// This is the free-sample delegate field, the counterpart of create-sample.
        /// </summary>
        private static raltefen_training_free_sample_delegate raltefen_training_free_sample_func;

        /// <summary>
        /// This is the get-sample delegate field.
        /// </summary>
        private static raltefen_training_get_sample_delegate raltefen_training_get_sample_func;

        /// <summary>
        /// This is the list-samples delegate field.
        /// </summary>
        private static raltefen_training_list_samples_delegate raltefen_training_list_samples_func;

        /// <summary>
        /// This is the sample-process field. It is separate from the stream-level and standalone
        /// process-sample fields declared near the end.
        /// </summary>
        private static raltefen_training_sample_process_delegate raltefen_training_sample_process_func;

        /// <summary>
        /// This is the sample get-image delegate field.
        /// </summary>
        private static raltefen_training_sample_get_image_delegate raltefen_training_sample_get_image_func;

        //=============================================================================
        //
        // misc
        //
        //=============================================================================

        private static raltefen_training_get_trained_model_info_delegate raltefen_training_get_trained_model_info_func;

        /// <summary>
        /// This is the delegate field for raltefen_training_calculate_max_buffer_size.
        /// </summary>
        private static raltefen_training_calculate_max_buffer_size_delegate raltefen_training_calculate_max_buffer_size_func;

        //=============================================================================
        //
        // loss graph data
        //
        //=============================================================================

        private static raltefen_training_get_loss_graph_data_delegate raltefen_training_get_loss_graph_data_func;

        /// <summary>
        /// This is the restore field for loss graph data, beside the get and clear-backup fields.
        /// </summary>
        private static raltefen_training_restore_loss_graph_data_delegate raltefen_training_restore_loss_graph_data_func;

        /// <summary>
        /// This is the clear-backup field for loss graph data.
        /// </summary>
        private static raltefen_training_clear_backup_loss_graph_data_delegate raltefen_training_clear_backup_loss_graph_data_func;

        /// <summary>
        /// This is the validate-tool delegate field.
        /// </summary>
        private static raltefen_training_validate_tool_delegate raltefen_training_validate_tool_func;

        /// <summary>
        /// This is the update-labeled-tags delegate field.
        /// </summary>
        private static raltefen_training_update_labeled_tags_delegate raltefen_training_update_labeled_tags_func;

        #region hyper parameter optimization

        /// <summary>
        /// The hyper parameter optimization fields follow, each an independent static slot declared
        /// without a value.
        /// </summary>
        private static raltefen_training_hpo_train_delegate raltefen_training_hpo_train_func;

        /// <summary>
        /// This is the hpo wait delegate field.
        /// </summary>
        private static raltefen_training_hpo_wait_delegate raltefen_training_hpo_wait_func;

        /// <summary>
        /// This is the hpo interrupt delegate field.
        /// </summary>
        private static raltefen_training_hpo_interrupt_delegate raltefen_training_hpo_interrupt_func;

        /// <summary>
        /// This is the hpo pause field, paired with the resume field that follows.
        /// </summary>
        private static raltefen_training_hpo_pause_delegate raltefen_training_hpo_pause_func;

        /// <summary>
        /// This is the hpo resume delegate field.
        /// </summary>
        private static raltefen_training_hpo_resume_delegate raltefen_training_hpo_resume_func;

        /// <summary>
        /// This is the hpo get-parameter field, paired with the setter after it.
        /// </summary>
        private static raltefen_training_hpo_get_parameter_delegate raltefen_training_hpo_get_parameter_func;

        /// <summary>
        /// This is the hpo set-parameter delegate field.
        /// </summary>
        private static raltefen_training_hpo_set_parameter_delegate raltefen_training_hpo_set_parameter_func;

        /// <summary>
        /// This is the hpo get-train-info delegate field.
        /// </summary>
        private static raltefen_training_hpo_get_train_info_delegate raltefen_training_hpo_get_train_info_func;

        #endregion

        /// <summary>
        /// This is the tool label-checker delegate field.
        /// </summary>
        private static raltefen_training_tool_label_checker_delegate raltefen_training_tool_label_checker_func;

        /// <summary>
        /// This is the tool clear-uncertainty delegate field.
        /// </summary>
        private static raltefen_training_tool_clear_uncertainty_delegate raltefen_training_tool_clear_uncertainty_func;

        /// <summary>
        /// This is the green field for updating unknown views, separate from the green tag-views
        /// field above.
        /// </summary>
        private static raltefen_training_green_update_unknown_views_delegate raltefen_training_green_update_unknown_views_func;

        /// <summary>
        /// This is the tool convert_trt delegate field, named as it stands.
        /// </summary>
        private static raltefen_training_tool_convert_trt_delegate raltefen_training_tool_convert_trt_func;

        /// <summary>
        /// This is the stream-level process-sample field. It differs from
        /// raltefen_training_process_sample_func four lines below, and the two can be assigned
        /// separately.
        /// </summary>
        private static raltefen_training_stream_process_sample_delegate raltefen_training_stream_process_sample_func;
        /// <summary>
        /// This is the tool-level set-mask field, apart from the view and roi mask fields.
        /// </summary>
        private static raltefen_training_tool_set_mask_delegate raltefen_training_tool_set_mask_func;
        /// <summary>
        /// This is the tool-level get-mask delegate field.
        /// </summary>
        private static raltefen_training_tool_get_mask_delegate raltefen_training_tool_get_mask_func;
        /// <summary>
        /// This is the init-sample delegate field.
        /// </summary>
        private static raltefen_training_init_sample_delegate raltefen_training_init_sample_func;
        /// <summary>
        /// This is the standalone process-sample delegate field.
        /// </summary>
        private static raltefen_training_process_sample_delegate raltefen_training_process_sample_func;

        /// <summary>
        /// This is the sample overlay field, beside the tool overlay field on the next line.
        /// </summary>
        private static raltefen_training_sample_get_overlay_delegate raltefen_training_sample_get_overlay_func;

        /// <summary>
        /// This is the tool overlay delegate field. Like every field in this class, it is null
        /// until assigned.
        /// </summary>
        private static raltefen_training_tool_get_overlay_delegate raltefen_training_tool_get_overlay_func;
    }

}
