/*
 * Exposes native training operations as static C# methods grouped into workspace, stream,
 * parameter, version and database regions. Each public method passes its arguments, in the order
 * it declares them, to its own private static delegate field and returns that delegate's uint
 * result unchanged. No method converts, checks or retries anything in between. The delegate fields
 * are the only state these methods share, and each field must hold a delegate before its wrapper
 * runs, because invoking a null delegate field throws NullReferenceException. IntPtr arguments
 * travel as raw addresses, so no method here allocates, reads, writes or releases the memory they
 * point to.
 */
using System;
using System.Runtime.InteropServices;

namespace BeldeVia.Training.Local
{
    internal partial class Library : BeldeVia.Local.Library
    {
        #region Workspace

        /// <summary>
        /// Function raltefen_training_list_workspaces delegate
        /// </summary>

        private static raltefen_training_list_workspaces_delegate raltefen_training_list_workspaces_func;

        /// <summary>
        /// Returns the delegate's uint status as is. A nonzero value is not turned into an
        /// exception here, so each caller has to test the result itself before relying on anything
        /// the delegate left at workspace_list. IntPtr.Zero is forwarded without a check.
        /// </summary>
        public static uint raltefen_training_list_workspaces(IntPtr workspace_list)
        {
            // Throws NullReferenceException if raltefen_training_list_workspaces_func is still
            // null. None of the wrappers below checks its field, so the same holds for each of
            // them.
            return raltefen_training_list_workspaces_func(workspace_list);
        }

        /// <summary>
        /// Function raltefen_training_create_workspace delegate
        /// </summary>

        private static raltefen_training_create_workspace_delegate raltefen_training_create_workspace_func;

        /// <summary>
        /// Both strings go to the delegate in declared order, name first and path second. Swapping
        /// them still compiles, since both are string, so argument order at call sites matters. No
        /// null or empty check is made here.
        /// </summary>
        public static uint raltefen_training_create_workspace(string workspace_name, string workspace_path)
        {
            // The field is read once per call without a lock. Reading a reference is atomic, so a
            // thread that reassigns the field concurrently makes this call use either the old or
            // the new delegate, never a partial value.
            return raltefen_training_create_workspace_func(
                workspace_name,
                workspace_path);
        }

        /// <summary>
        /// Function raltefen_training_save_workspace delegate
        /// </summary>

        private static raltefen_training_save_workspace_delegate raltefen_training_save_workspace_func;

        /// <summary>
        /// flag is a uint forwarded bit for bit. The wrapper gives no meaning to its values and
        /// checks no range, so any value from 0 to 4294967295 reaches the delegate.
        /// </summary>
        public static uint raltefen_training_save_workspace(string workspace_name, uint flag)
        {
            return raltefen_training_save_workspace_func(
                workspace_name,
                flag);
        }

        /// <summary>
        /// Function raltefen_training_save_workspace2 delegate
        /// </summary>

        private static raltefen_training_save_workspace2_delegate raltefen_training_save_workspace2_func;

        /// <summary>
        /// The first two arguments marshal exactly as in raltefen_training_save_workspace. The
        /// callback is the only addition.
        /// </summary>
        public static uint raltefen_training_save_workspace2(string workspace_name, uint flag,
            callback_after_save_delegate callback_after_save)
        {
            // This method keeps no reference to callback_after_save and does no null check on it.
            // If the delegate target can call the callback after this method returns, the caller
            // must keep that delegate object reachable, for example in a field, because the
            // garbage collector may otherwise reclaim it while it can still be invoked.
            return raltefen_training_save_workspace2_func(
                workspace_name,
                flag,
                callback_after_save);
        }

        /// <summary>
        /// Function raltefen_training_open_workspace delegate
        /// </summary>

        private static raltefen_training_open_workspace_delegate raltefen_training_open_workspace_func;

        /// <summary>
        /// recover_from_auto_save is a uint rather than a bool, so the wrapper does no
        /// bool-to-integer conversion. A caller passing 2 sends 2, not 1.
        /// </summary>
        public static uint raltefen_training_open_workspace(string workspace_name, string workspace_path,
            uint recover_from_auto_save)
        {
            return raltefen_training_open_workspace_func(
                workspace_name,
                workspace_path,
                recover_from_auto_save);
        }

        /// <summary>
        /// Function raltefen_training_close_workspace delegate
        /// </summary>

        private static raltefen_training_close_workspace_delegate raltefen_training_close_workspace_func;

        /// <summary>
        /// discard_auto_save is forwarded as a raw uint, like recover_from_auto_save in
        /// raltefen_training_open_workspace. No value is normalized, so whatever integer the caller
        /// picks is exactly what arrives at the delegate.
        /// </summary>
        public static uint raltefen_training_close_workspace(string workspace_name, uint discard_auto_save)
        {
            return raltefen_training_close_workspace_func(
                workspace_name,
                discard_auto_save);
        }

        /// <summary>
        /// Function raltefen_training_import_workspace_from_file delegate
        /// </summary>

        private static raltefen_training_import_workspace_from_file_delegate
            raltefen_training_import_workspace_from_file_func;

        /// <summary>
        /// Three strings in a row: workspace_name, workspace_path, workspace_archive. All share one
        /// type, so passing the archive where the path belongs still compiles. Nothing here detects
        /// the mix-up, and the returned status is the only feedback.
        /// </summary>
        public static uint raltefen_training_import_workspace_from_file(string workspace_name, string workspace_path,
            string workspace_archive)
        {
            return raltefen_training_import_workspace_from_file_func(
                workspace_name,
                workspace_path,
                workspace_archive);
        }

        /// <summary>
        /// Function raltefen_training_import_workspace_from_memory delegate
        /// </summary>

        private static raltefen_training_import_workspace_from_memory_delegate
            raltefen_training_import_workspace_from_memory_func;

        /// <summary>
        /// workspace_data is a raw address forwarded unchanged. The caller keeps ownership of
        /// whatever lies there and must keep it valid until this call returns, since the wrapper
        /// pins and copies nothing.
        /// </summary>
        public static uint raltefen_training_import_workspace_from_memory(string workspace_name, string workspace_path,
            IntPtr workspace_data)
        {
            return raltefen_training_import_workspace_from_memory_func(
                workspace_name,
                workspace_path,
                workspace_data);
        }

        /// <summary>
        /// Function raltefen_training_export_workspace_to_file delegate
        /// </summary>

        private static raltefen_training_export_workspace_to_file_delegate
            raltefen_training_export_workspace_to_file_func;

        /// <summary>
        /// with_images is an int here, while the flags of the save, open and close methods are
        /// uint. The wrapper does no conversion, so a negative value such as -1 reaches the
        /// delegate as -1.
        /// </summary>
        public static uint raltefen_training_export_workspace_to_file(string workspace_name, string workspace_path,
            int with_images)
        {
            return raltefen_training_export_workspace_to_file_func(
                workspace_name,
                workspace_path,
                with_images);
        }

        /// <summary>
        /// Function raltefen_training_export_workspace_to_memory delegate
        /// </summary>

        private static raltefen_training_export_workspace_to_memory_delegate
            raltefen_training_export_workspace_to_memory_func;

        /// <summary>
        /// Argument order differs from raltefen_training_export_workspace_to_file: with_images
        /// comes second and the address third. workspace_data is forwarded without allocation or
        /// release, so the caller decides what memory, if any, stands behind it.
        /// </summary>
        public static uint raltefen_training_export_workspace_to_memory(string workspace_name, int with_images,
            IntPtr workspace_data)
        {
            return raltefen_training_export_workspace_to_memory_func(
                workspace_name,
                with_images,
                workspace_data);
        }

        /// <summary>
        /// Function raltefen_training_export_runtime_workspace_to_file delegate
        /// </summary>

        private static raltefen_training_export_runtime_workspace_to_file_delegate
            raltefen_training_export_runtime_workspace_to_file_func;

        /// <summary>
        /// Takes only a name and a path. Unlike raltefen_training_export_workspace_to_file, it has
        /// no with_images argument.
        /// </summary>
        public static uint raltefen_training_export_runtime_workspace_to_file(string workspace_name, string workspace_path)
        {
            // Goes to its own field, not to raltefen_training_export_workspace_to_file_func. The
            // two fields hold different delegate types, so one delegate cannot be stored in the
            // other even if the signatures matched.
            return raltefen_training_export_runtime_workspace_to_file_func(
                workspace_name,
                workspace_path);
        }

        /// <summary>
        /// Function raltefen_training_export_runtime_workspace_to_memory delegate
        /// </summary>

        private static raltefen_training_export_runtime_workspace_to_memory_delegate
            raltefen_training_export_runtime_workspace_to_memory_func;

        /// <summary>
        /// Unlike raltefen_training_export_workspace_to_memory, this takes no with_images argument,
        /// so workspace_data is the second argument here rather than the third. Code moved between
        /// the two methods has to drop or add that int.
        /// </summary>
        public static uint raltefen_training_export_runtime_workspace_to_memory(string workspace_name,
            IntPtr workspace_data)
        {
            return raltefen_training_export_runtime_workspace_to_memory_func(
                workspace_name,
                workspace_data);
        }

        /// <summary>
        /// Function raltefen_training_export_runtime_workspace_to_file2 delegate
        /// </summary>

        private static raltefen_training_export_runtime_workspace_to_file2_delegate
            raltefen_training_export_runtime_workspace_to_file2_func;

        /// <summary>
        /// export_option is an extra string after the path. The wrapper passes it untouched,
        /// including null or empty, and does not parse it. Apart from that argument, the call shape
        /// matches raltefen_training_export_runtime_workspace_to_file.
        /// </summary>
        public static uint raltefen_training_export_runtime_workspace_to_file2(string workspace_name, string workspace_path,
            string export_option)
        {
            return raltefen_training_export_runtime_workspace_to_file2_func(
                workspace_name,
                workspace_path,
                export_option);
        }

        /// <summary>
        /// Function raltefen_training_export_runtime_workspace_to_memory2 delegate
        /// </summary>

        private static raltefen_training_export_runtime_workspace_to_memory2_delegate
            raltefen_training_export_runtime_workspace_to_memory2_func;

        /// <summary>
        /// Here export_option comes after workspace_data, while in
        /// raltefen_training_export_runtime_workspace_to_file2 it follows the path. In both memory
        /// variants the address stays in second position.
        /// </summary>
        public static uint raltefen_training_export_runtime_workspace_to_memory2(string workspace_name,
            IntPtr workspace_data, string export_option)
        {
            return raltefen_training_export_runtime_workspace_to_memory2_func(
                workspace_name,
                workspace_data,
                export_option);
        }
        #endregion

        #region Streams

        /// <summary>
        /// Function raltefen_training_workspace_add_stream delegate
        /// </summary>

        private static raltefen_training_workspace_add_stream_delegate raltefen_training_workspace_add_stream_func;

        /// <summary>
        /// Workspace first, stream second. Every method in this region keeps workspace_name as the
        /// first argument, so a call site that leads with the stream name compiles but sends the
        /// names crossed.
        /// </summary>
        public static uint raltefen_training_workspace_add_stream(string workspace_name, string stream_name)
        {
            return raltefen_training_workspace_add_stream_func(
                workspace_name,
                stream_name);
        }

        /// <summary>
        /// Function raltefen_training_workspace_list_streams delegate
        /// </summary>

        private static raltefen_training_workspace_list_streams_delegate raltefen_training_workspace_list_streams_func;

        /// <summary>
        /// streams is the caller's result address, handled like workspace_list in
        /// raltefen_training_list_workspaces: passed through without allocation or release.
        /// </summary>
        public static uint raltefen_training_workspace_list_streams(string workspace_name, IntPtr streams)
        {
            // The status comes back before any managed code looks at streams. Turning whatever the
            // delegate wrote there into managed values is left entirely to the caller.
            return raltefen_training_workspace_list_streams_func(
                workspace_name,
                streams);
        }

        /// <summary>
        /// Function raltefen_training_workspace_clone_stream delegate
        /// </summary>

        private static raltefen_training_workspace_clone_stream_delegate raltefen_training_workspace_clone_stream_func;

        /// <summary>
        /// stream_name is the source and clone_stream_name the new name, passed in that order.
        /// Reversing them still compiles, because both are strings.
        /// </summary>
        public static uint raltefen_training_workspace_clone_stream(string workspace_name, string stream_name,
            string clone_stream_name)
        {
            return raltefen_training_workspace_clone_stream_func(
                workspace_name,
                stream_name,
                clone_stream_name);
        }

        /// <summary>
        /// Function raltefen_training_workspace_rename_stream delegate
        /// </summary>

        private static raltefen_training_workspace_rename_stream_delegate raltefen_training_workspace_rename_stream_func;

        /// <summary>
        /// Same three-string shape as raltefen_training_workspace_clone_stream. Only the method
        /// name picks the field, so the compiler does not catch a call aimed at the wrong one of
        /// the two.
        /// </summary>
        public static uint raltefen_training_workspace_rename_stream(string workspace_name, string stream_name,
            string new_stream_name)
        {
            return raltefen_training_workspace_rename_stream_func(
                workspace_name,
                stream_name,
                new_stream_name);
        }

        /// <summary>
        /// Function raltefen_training_workspace_move_stream delegate
        /// </summary>

        private static raltefen_training_workspace_move_stream_delegate raltefen_training_workspace_move_stream_func;

        /// <summary>
        /// target_workspace_name names a workspace, not a stream, although it sits in the position
        /// where clone and rename take a stream name. All three signatures are string, string,
        /// string, so a mix-up is not caught at compile time.
        /// </summary>
        public static uint raltefen_training_workspace_move_stream(string workspace_name, string stream_name,
            string target_workspace_name)
        {
            return raltefen_training_workspace_move_stream_func(
                workspace_name,
                stream_name,
                target_workspace_name);
        }

        /// <summary>
        /// Function raltefen_training_workspace_remove_stream delegate
        /// </summary>

        private static raltefen_training_workspace_remove_stream_delegate raltefen_training_workspace_remove_stream_func;

        /// <summary>
        /// Takes the same two strings, in the same order, as raltefen_training_workspace_add_stream
        /// but reaches a different delegate field. The return code is the only result.
        /// </summary>
        public static uint raltefen_training_workspace_remove_stream(string workspace_name, string stream_name)
        {
            return raltefen_training_workspace_remove_stream_func(
                workspace_name,
                stream_name);
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Function raltefen_training_get_parameter delegate
        /// </summary>

        private static raltefen_training_get_parameter_delegate raltefen_training_get_parameter_func;

        /// <summary>
        /// parameter_path selects the value and parameter_value is the caller's address. The
        /// wrapper neither reads anything back nor converts it to a string, unlike
        /// raltefen_training_set_parameter, whose value goes in as a managed string.
        /// </summary>
        public static uint raltefen_training_get_parameter(string parameter_path, IntPtr parameter_value)
        {
            return raltefen_training_get_parameter_func(
                parameter_path,
                parameter_value);
        }

        /// <summary>
        /// Function raltefen_training_set_parameter delegate
        /// </summary>

        private static raltefen_training_set_parameter_delegate raltefen_training_set_parameter_func;

        /// <summary>
        /// Both the path and the value are strings, and the wrapper does no formatting. Numbers or
        /// flags must already be text when they arrive here.
        /// </summary>
        public static uint raltefen_training_set_parameter(string parameter_path, string parameter_value)
        {
            return raltefen_training_set_parameter_func(
                parameter_path,
                parameter_value);
        }

        /// <summary>
        /// Function raltefen_training_list_parameters delegate
        /// </summary>

        private static raltefen_training_list_parameters_delegate raltefen_training_list_parameters_func;

        /// <summary>
        /// depth is a signed int forwarded unchanged, so zero and negative values are passed as
        /// given. val is passed through in the same caller-owned way as parameter_value in
        /// raltefen_training_get_parameter.
        /// </summary>
        public static uint raltefen_training_list_parameters(string parameter_path, int depth, IntPtr val)
        {
            return raltefen_training_list_parameters_func(
                parameter_path,
                depth,
                val);
        }

        #endregion

        #region Workspace Versions

        /// <summary>
        /// Function raltefen_training_workspace_save_new_version delegate
        /// </summary>

        private static raltefen_training_workspace_save_new_version_delegate raltefen_training_workspace_save_new_version_func;

        /// <summary>
        /// Only the workspace name is forwarded. This wrapper keeps and returns no version number;
        /// the uint status is its only output.
        /// </summary>
        public static uint raltefen_training_workspace_save_new_version(string workspace_name)
        {
            return raltefen_training_workspace_save_new_version_func(
                workspace_name);
        }

        /// <summary>
        /// Function raltefen_training_workspace_delete_current_version delegate
        /// </summary>

        private static raltefen_training_workspace_delete_current_version_delegate
            raltefen_training_workspace_delete_current_version_func;

        /// <summary>
        /// Takes no version argument, unlike raltefen_training_workspace_delete_later_version, so
        /// from here it cannot be pointed at a specific version.
        /// </summary>
        public static uint raltefen_training_workspace_delete_current_version(string workspace_name)
        {
            return raltefen_training_workspace_delete_current_version_func(
                workspace_name);
        }

        /// <summary>
        /// Function raltefen_training_workspace_delete_later_version delegate
        /// </summary>

        private static raltefen_training_workspace_delete_later_version_delegate
            raltefen_training_workspace_delete_later_version_func;

        /// <summary>
        /// version is a signed int forwarded as is. Zero and negative numbers are not rejected by
        /// the wrapper.
        /// </summary>
        public static uint raltefen_training_workspace_delete_later_version(string workspace_name, int version)
        {
            return raltefen_training_workspace_delete_later_version_func(
                workspace_name,
                version);
        }

        /// <summary>
        /// Function raltefen_training_workspace_switch_version delegate
        /// </summary>

        private static raltefen_training_workspace_switch_version_delegate
            raltefen_training_workspace_switch_version_func;

        /// <summary>
        /// The argument layout is identical to raltefen_training_workspace_delete_later_version.
        /// The two differ only in the native export they reach.
        /// </summary>
        public static uint raltefen_training_workspace_switch_version(string workspace_name, int version)
        {
            return raltefen_training_workspace_switch_version_func(
                workspace_name,
                version);
        }

        #endregion

        #region Database

        /// <summary>
        /// Function raltefen_training_stream_sample_mode delegate
        /// </summary>

        private static raltefen_training_stream_sample_mode_delegate raltefen_training_stream_sample_mode_func;

        /// <summary>
        /// sample_name_expr is forwarded as plain text, and the wrapper neither validates nor
        /// evaluates it. frame_window is a signed int passed unchanged, so zero or a negative value
        /// reaches the delegate.
        /// </summary>
        public static uint raltefen_training_stream_sample_mode(string workspace_name, string stream_name,
            string sample_name_expr, int frame_window)
        {
            return raltefen_training_stream_sample_mode_func(
                workspace_name,
                stream_name,
                sample_name_expr,
                frame_window);
        }

        /// <summary>
        /// Function raltefen_training_stream_add_samples_to_set delegate
        /// </summary>

        private static raltefen_training_stream_add_samples_to_set_delegate
            raltefen_training_stream_add_samples_to_set_func;

        /// <summary>
        /// Five strings in a fixed order: workspace, stream, tool, filter, set. Because all are
        /// strings, swapping filter and set still compiles, so the call site must follow this order
        /// exactly.
        /// </summary>
        public static uint raltefen_training_stream_add_samples_to_set(string workspace_name, string stream_name,
            string tool_name, string filter, string set)
        {
            return raltefen_training_stream_add_samples_to_set_func(
                workspace_name,
                stream_name,
                tool_name,
                filter,
                set);
        }

        /// <summary>
        /// Function raltefen_training_stream_remove_samples_from_set delegate
        /// </summary>

        private static raltefen_training_stream_remove_samples_from_set_delegate
            raltefen_training_stream_remove_samples_from_set_func;

        /// <summary>
        /// This call takes exactly the same arguments as
        /// raltefen_training_stream_add_samples_to_set, so one can be called in place of the other
        /// without any compile error.
        /// </summary>
        public static uint raltefen_training_stream_remove_samples_from_set(string workspace_name, string stream_name,
            string tool_name, string filter, string set)
        {
            return raltefen_training_stream_remove_samples_from_set_func(
                workspace_name,
                stream_name,
                tool_name,
                filter,
                set);
        }

        /// <summary>
        /// Function raltefen_training_stream_change_set_color delegate
        /// </summary>

        private static raltefen_training_stream_change_set_color_delegate
            raltefen_training_stream_change_set_color_func;

        /// <summary>
        /// color is passed as a string with no parsing or range check here. Its text format is
        /// whatever the delegate target accepts.
        /// </summary>
        public static uint raltefen_training_stream_change_set_color(string workspace_name, string stream_name,
            string set_name, string color)
        {
            return raltefen_training_stream_change_set_color_func(
                workspace_name,
                stream_name,
                set_name,
                color);
        }

        /// <summary>
        /// Function raltefen_training_stream_remove_images delegate
        /// </summary>

        private static raltefen_training_stream_remove_images_delegate raltefen_training_stream_remove_images_func;

        /// <summary>
        /// Takes the first four arguments of raltefen_training_stream_add_samples_to_set in the
        /// same order. filter is forwarded without interpretation, including when it is null or
        /// empty.
        /// </summary>
        public static uint raltefen_training_stream_remove_images(string workspace_name, string stream_name,
            string tool_name, string filter)
        {
            return raltefen_training_stream_remove_images_func(
                workspace_name,
                stream_name,
                tool_name,
                filter);
        }

        /// <summary>
        /// Function raltefen_training_stream_get_sample_image delegate
        /// </summary>

        private static raltefen_training_stream_get_sample_image_delegate
            raltefen_training_stream_get_sample_image_func;

        /// <summary>
        /// image is passed by value. [In] on an IntPtr leaves the caller's variable unchanged in
        /// any case, so the delegate can act only through the address, never on which address the
        /// caller holds. width is a signed int with no check against zero or negatives.
        /// </summary>
        public static uint raltefen_training_stream_get_sample_image(string workspace_name, string stream_name,
            string sample_name, string format, int width, [In] IntPtr image)
        {
            return raltefen_training_stream_get_sample_image_func(
                workspace_name,
                stream_name,
                sample_name,
                format,
                width,
                image);
        }

        /// <summary>
        /// Function raltefen_training_stream_get_image delegate
        /// </summary>

        private static raltefen_training_stream_get_image_delegate raltefen_training_stream_get_image_func;

        /// <summary>
        /// Same shape as raltefen_training_stream_get_sample_image minus format, so width moves
        /// from fifth to fourth position. Code ported between the two must remove or add that
        /// string.
        /// </summary>
        public static uint raltefen_training_stream_get_image(string workspace_name, string stream_name,
            string image_name, int width, [In] IntPtr image)
        {
            return raltefen_training_stream_get_image_func(
                workspace_name,
                stream_name,
                image_name,
                width,
                image);
        }

        /// <summary>
        /// Function raltefen_training_stream_rename_images delegate
        /// </summary>

        private static raltefen_training_stream_rename_images_delegate
            raltefen_training_stream_rename_images_func;

        /// <summary>
        /// prefix is a string and mode a uint, both forwarded untouched. The wrapper gives no
        /// meaning to particular mode values.
        /// </summary>
        public static uint raltefen_training_stream_rename_images(string workspace_name, string stream_name,
            string tool_name, string filter, string prefix, uint mode)
        {
            return raltefen_training_stream_rename_images_func(
                workspace_name,
                stream_name,
                tool_name,
                filter,
                prefix,
                mode);
        }

        /// <summary>
        /// Function raltefen_training_stream_list_tools delegate
        /// </summary>

        private static raltefen_training_stream_list_tools_delegate raltefen_training_stream_list_tools_func;

        /// <summary>
        /// response is the caller's address. The status comes back directly, and any data at
        /// response is left for the caller to read and release as it sees fit.
        /// </summary>
        public static uint raltefen_training_stream_list_tools(string workspace_name, string stream_name,
            IntPtr response)
        {
            return raltefen_training_stream_list_tools_func(
                workspace_name,
                stream_name,
                response);
        }

        /// <summary>
        /// Function raltefen_training_stream_add_image_to_database delegate
        /// </summary>

        private static raltefen_training_stream_add_image_to_database_delegate
            raltefen_training_stream_add_image_to_database_func;

        /// <summary>
        /// image is a raw address placed before image_name. The wrapper copies nothing, so the
        /// memory it points to must stay valid for the whole call.
        /// </summary>
        public static uint raltefen_training_stream_add_image_to_database(string workspace_name, string stream_name,
            IntPtr image, string image_name)
        {
            return raltefen_training_stream_add_image_to_database_func(
                workspace_name,
                stream_name,
                image,
                image_name);
        }

        /// <summary>
        /// Function raltefen_training_stream_add_image_from_memory delegate
        /// </summary>

        private static raltefen_training_stream_add_image_from_memory_delegate
            raltefen_training_stream_add_image_from_memory_func;

        /// <summary>
        /// The argument shape is the same as raltefen_training_stream_add_image_to_database. Only
        /// the native export differs.
        /// </summary>
        public static uint raltefen_training_stream_add_image_from_memory(string workspace_name, string stream_name,
            IntPtr image_data, string image_name)
        {
            return raltefen_training_stream_add_image_from_memory_func(
                workspace_name,
                stream_name,
                image_data,
                image_name);
        }

        /// <summary>
        /// Function raltefen_training_stream_add_image delegate
        /// </summary>

        private static raltefen_training_stream_add_image_delegate raltefen_training_stream_add_image_func;

        /// <summary>
        /// Has one more IntPtr than raltefen_training_stream_add_image_to_database:
        /// added_image_name, placed last. The wrapper reads nothing from it and returns only the
        /// status, never a managed name.
        /// </summary>
        public static uint raltefen_training_stream_add_image(string workspace_name, string stream_name, IntPtr image,
            string image_name, IntPtr added_image_name)
        {
            return raltefen_training_stream_add_image_func(
                workspace_name,
                stream_name,
                image,
                image_name,
                added_image_name);
        }

        /// <summary>
        /// Function raltefen_training_stream_add_encoded_image delegate
        /// </summary>

        private static raltefen_training_stream_add_encoded_image_delegate
            raltefen_training_stream_add_encoded_image_func;

        /// <summary>
        /// The argument shape matches raltefen_training_stream_add_image, including the trailing
        /// added_image_name address. Only the data argument's name and the native export differ.
        /// </summary>
        public static uint raltefen_training_stream_add_encoded_image(string workspace_name, string stream_name,
            IntPtr image_data, string image_name, IntPtr added_image_name)
        {
            return raltefen_training_stream_add_encoded_image_func(
                workspace_name,
                stream_name,
                image_data,
                image_name,
                added_image_name);
        }

        /// <summary>
        /// Function raltefen_training_stream_add_tool delegate
        /// </summary>

        private static raltefen_training_stream_add_tool_delegate raltefen_training_stream_add_tool_func;

        /// <summary>
        /// tool_parent and type follow tool_name, and all are strings, so a swapped parent and type
        /// still compile. A null or empty tool_parent is forwarded as is, with no default put in
        /// its place.
        /// </summary>
        public static uint raltefen_training_stream_add_tool(string workspace_name, string stream_name,
            string tool_name, string tool_parent, string type)
        {
            return raltefen_training_stream_add_tool_func(
                workspace_name,
                stream_name,
                tool_name,
                tool_parent,
                type);
        }

        /// <summary>
        /// Function raltefen_training_stream_remove_tool delegate
        /// </summary>

        private static raltefen_training_stream_remove_tool_delegate raltefen_training_stream_remove_tool_func;

        /// <summary>
        /// Takes the first three strings of raltefen_training_stream_add_tool in the same order. No
        /// check is made here that the named tool exists.
        /// </summary>
        public static uint raltefen_training_stream_remove_tool(string workspace_name, string stream_name,
            string tool_name)
        {
            return raltefen_training_stream_remove_tool_func(
                workspace_name,
                stream_name,
                tool_name);
        }

        /// <summary>
        /// Function raltefen_training_stream_rename_tool delegate
        /// </summary>

        private static raltefen_training_stream_rename_tool_delegate raltefen_training_stream_rename_tool_func;

        /// <summary>
        /// new_name follows tool_name. Reversing the two compiles, because both are strings, and
        /// the wrapper cannot tell.
        /// </summary>
        public static uint raltefen_training_stream_rename_tool(string workspace_name, string stream_name,
            string tool_name, string new_name)
        {
            return raltefen_training_stream_rename_tool_func(
                workspace_name,
                stream_name,
                tool_name,
                new_name);
        }

        /// <summary>
        /// Function raltefen_training_stream_clone_tool delegate
        /// </summary>

        private static raltefen_training_stream_clone_tool_delegate raltefen_training_stream_clone_tool_func;

        /// <summary>
        /// clone_name is fourth, in the same place as new_name in
        /// raltefen_training_stream_rename_tool. The two methods differ only in the field they
        /// reach.
        /// </summary>
        public static uint raltefen_training_stream_clone_tool(string workspace_name, string stream_name,
            string tool_name, string clone_name)
        {
            return raltefen_training_stream_clone_tool_func(
                workspace_name,
                stream_name,
                tool_name,
                clone_name);
        }

        /// <summary>
        /// Function raltefen_training_stream_move_tool delegate
        /// </summary>

        private static raltefen_training_stream_move_tool_delegate raltefen_training_stream_move_tool_func;

        /// <summary>
        /// new_parent sits in the same position as tool_parent in
        /// raltefen_training_stream_add_tool. Rename, clone and move all take four strings in this
        /// layout, so calling the wrong one compiles, and only the method name picks the delegate
        /// field.
        /// </summary>
        public static uint raltefen_training_stream_move_tool(string workspace_name, string stream_name,
            string tool_name, string new_parent)
        {
            return raltefen_training_stream_move_tool_func(
                workspace_name,
                stream_name,
                tool_name,
                new_parent);
        }

        /// <summary>
        /// Function raltefen_training_stream_set_sample_title delegate
        /// </summary>

        private static raltefen_training_stream_set_sample_title_delegate
            raltefen_training_stream_set_sample_title_func;

        /// <summary>
        /// sample_index is a signed int forwarded unchanged. The wrapper checks no bounds, so a
        /// negative or out-of-range index reaches the delegate.
        /// </summary>
        public static uint raltefen_training_stream_set_sample_title(string workspace_name, string stream_name,
            int sample_index, string sample_title)
        {
            return raltefen_training_stream_set_sample_title_func(
                workspace_name,
                stream_name,
                sample_index,
                sample_title);
        }

        /// <summary>
        /// Function raltefen_training_tool_list_database delegate
        /// </summary>

        private static raltefen_training_tool_list_database_delegate raltefen_training_tool_list_database_func;

        /// <summary>
        /// ascending is an int, not a bool, so a value such as 5 is forwarded as 5 rather than
        /// collapsed to 1. sort and filter pass through as text, and res_buffer is the caller's
        /// address.
        /// </summary>
        public static uint raltefen_training_tool_list_database(string workspace_name, string stream_name,
            string tool_name, string filter, string sort, int ascending, IntPtr res_buffer)
        {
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
        /// Function raltefen_training_tool_process_database delegate
        /// </summary>

        private static raltefen_training_tool_process_database_delegate
            raltefen_training_tool_process_database_func;

        /// <summary>
        /// gpu_list is a plain string, and the wrapper does not parse, split or validate it. The
        /// gpu_list argument of the train methods below is handled the same way.
        /// </summary>
        public static uint raltefen_training_tool_process_database(string workspace_name, string stream_name,
            string tool_name, string filter, string gpu_list)
        {
            return raltefen_training_tool_process_database_func(
                workspace_name,
                stream_name,
                tool_name,
                filter,
                gpu_list);
        }

        /// <summary>
        /// Function raltefen_training_tool_update_database delegate
        /// </summary>

        private static raltefen_training_tool_update_database_delegate
            raltefen_training_tool_update_database_func;

        /// <summary>
        /// Takes the same four strings, in the same order, as
        /// raltefen_training_stream_remove_images but reaches a different field. A call meant for
        /// one therefore compiles against the other.
        /// </summary>
        public static uint raltefen_training_tool_update_database(string workspace_name, string stream_name,
            string tool_name, string filter)
        {
            return raltefen_training_tool_update_database_func(
                workspace_name,
                stream_name,
                tool_name,
                filter);
        }

        /// <summary>
        /// Function raltefen_training_tool_update_database_labels delegate
        /// </summary>

        private static raltefen_training_tool_update_database_labels_delegate
            raltefen_training_tool_update_database_labels_func;

        /// <summary>
        /// The first parameter is named ws_name rather than workspace_name but sits in the same
        /// first position. The filter argument of raltefen_training_tool_update_database is absent
        /// here.
        /// </summary>
        public static uint raltefen_training_tool_update_database_labels(string ws_name, string stream_name,
            string tool_name)
        {
            return raltefen_training_tool_update_database_labels_func(
                ws_name,
                stream_name,
                tool_name);
        }

        /// <summary>
        /// Function raltefen_training_tool_rename_class delegate
        /// </summary>

        private static raltefen_training_tool_rename_class_delegate raltefen_training_tool_rename_class_func;

        /// <summary>
        /// name and new_name come fourth and fifth, after the workspace, stream and tool strings.
        /// Both are strings, so passing them reversed compiles unnoticed.
        /// </summary>
        public static uint raltefen_training_tool_rename_class(string workspace_name, string stream_name,
            string tool_name, string name, string new_name)
        {
            return raltefen_training_tool_rename_class_func(
                workspace_name,
                stream_name,
                tool_name,
                name,
                new_name);
        }

        /// <summary>
        /// Function raltefen_training_tool_remove_class delegate
        /// </summary>

        private static raltefen_training_tool_remove_class_delegate raltefen_training_tool_remove_class_func;

        /// <summary>
        /// Same first four strings as raltefen_training_tool_rename_class, without new_name.
        /// Nothing here confirms that name exists before the call.
        /// </summary>
        public static uint raltefen_training_tool_remove_class(string workspace_name, string stream_name,
            string tool_name, string name)
        {
            return raltefen_training_tool_remove_class_func(
                workspace_name,
                stream_name,
                tool_name,
                name);
        }

        /// <summary>
        /// Function raltefen_training_tool_set_class_color delegate
        /// </summary>

        private static raltefen_training_tool_set_class_color_delegate
            raltefen_training_tool_set_class_color_func;

        /// <summary>
        /// color is text, as in raltefen_training_stream_change_set_color, and is left unparsed
        /// here. name comes before color, and both are strings.
        /// </summary>
        public static uint raltefen_training_tool_set_class_color(string workspace_name, string stream_name,
            string tool_name, string name, string color)
        {
            return raltefen_training_tool_set_class_color_func(
                workspace_name,
                stream_name,
                tool_name,
                name,
                color);
        }

        /// <summary>
        /// Function raltefen_training_tool_set_bookmark delegate
        /// </summary>

        private static raltefen_training_tool_set_bookmark_delegate raltefen_training_tool_set_bookmark_func;

        /// <summary>
        /// bookmark is a uint forwarded bit for bit. No mapping from a managed bool or enum takes
        /// place here.
        /// </summary>
        public static uint raltefen_training_tool_set_bookmark(string workspace_name, string stream_name,
            string tool_name, string filter, uint bookmark)
        {
            return raltefen_training_tool_set_bookmark_func(
                workspace_name,
                stream_name,
                tool_name,
                filter,
                bookmark);
        }

        /// <summary>
        /// Function raltefen_training_tool_set_memo delegate
        /// </summary>

        private static raltefen_training_tool_set_memo_delegate raltefen_training_tool_set_memo_func;

        /// <summary>
        /// memo is sent as given. Empty and null strings are not replaced with anything.
        /// </summary>
        public static uint raltefen_training_tool_set_memo(string workspace_name, string stream_name,
            string tool_name, string filter, string memo)
        {
            return raltefen_training_tool_set_memo_func(
                workspace_name,
                stream_name,
                tool_name,
                filter,
                memo);
        }

        /// <summary>
        /// Function raltefen_training_tool_list_parameters delegate
        /// </summary>

        private static raltefen_training_tool_list_parameters_delegate
            raltefen_training_tool_list_parameters_func;

        /// <summary>
        /// Unlike raltefen_training_list_parameters, there is no depth argument, and the path is
        /// replaced by the workspace, stream and tool names. val is passed through in the same
        /// caller-owned way.
        /// </summary>
        public static uint raltefen_training_tool_list_parameters(string workspace_name, string stream_name,
            string tool_name, IntPtr val)
        {
            return raltefen_training_tool_list_parameters_func(
                workspace_name,
                stream_name,
                tool_name,
                val);
        }

        /// <summary>
        /// Function raltefen_training_tool_set_parameter delegate
        /// </summary>

        private static raltefen_training_tool_set_parameter_delegate raltefen_training_tool_set_parameter_func;

        /// <summary>
        /// parameter names the setting and val carries its text. Swapping them compiles, since both
        /// are strings.
        /// </summary>
        public static uint raltefen_training_tool_set_parameter(string workspace_name, string stream_name,
            string tool_name, string parameter, string val)
        {
            return raltefen_training_tool_set_parameter_func(
                workspace_name,
                stream_name,
                tool_name,
                parameter,
                val);
        }

        /// <summary>
        /// Function raltefen_training_tool_get_parameter delegate
        /// </summary>

        private static raltefen_training_tool_get_parameter_delegate raltefen_training_tool_get_parameter_func;

        /// <summary>
        /// Matches raltefen_training_tool_set_parameter except that val is an IntPtr here rather
        /// than a string. The compiler therefore rejects a string passed in its place.
        /// </summary>
        public static uint raltefen_training_tool_get_parameter(string workspace_name, string stream_name,
            string tool_name, string parameter, IntPtr val)
        {
            return raltefen_training_tool_get_parameter_func(
                workspace_name,
                stream_name,
                tool_name,
                parameter,
                val);
        }

        /// <summary>
        /// Function raltefen_training_tool_exec_command delegate
        /// </summary>

        private static raltefen_training_tool_exec_command_delegate raltefen_training_tool_exec_command_func;

        /// <summary>
        /// command and arguments are forwarded as separate strings, without quoting, joining or
        /// escaping. result is the caller's address, and only the status comes back from the method
        /// itself.
        /// </summary>
        public static uint raltefen_training_tool_exec_command(string workspace_name, string stream_name,
            string tool_name, string command, string arguments, IntPtr result)
        {
            return raltefen_training_tool_exec_command_func(
                workspace_name,
                stream_name,
                tool_name,
                command,
                arguments,
                result);
        }

        /// <summary>
        /// Function raltefen_training_tool_train delegate
        /// </summary>

        private static raltefen_training_tool_train_delegate raltefen_training_tool_train_func;

        /// <summary>
        /// Adds only gpu_list to the workspace, stream and tool strings. The method returns when
        /// the delegate returns and starts no threads of its own.
        /// </summary>
        public static uint raltefen_training_tool_train(string workspace_name, string stream_name,
            string tool_name, string gpu_list)
        {
            return raltefen_training_tool_train_func(
                workspace_name,
                stream_name,
                tool_name,
                gpu_list);
        }

        /// <summary>
        /// Function raltefen_training_tool_train2 delegate
        /// </summary>

        private static raltefen_training_tool_train2_delegate raltefen_training_tool_train2_func;

        /// <summary>
        /// The order is options, gpu_list, training_artifact_key, so gpu_list is fifth here but
        /// fourth in raltefen_training_tool_train. All are strings, so a shifted argument compiles.
        /// </summary>
        public static uint raltefen_training_tool_train2(string workspace_name, string stream_name,
            string tool_name, string options, string gpu_list, string training_artifact_key)
        {
            return raltefen_training_tool_train2_func(
                workspace_name,
                stream_name,
                tool_name,
                options,
                gpu_list,
                training_artifact_key);
        }

        /// <summary>
        /// Function raltefen_training_tool_train3 delegate
        /// </summary>

        private static raltefen_training_tool_train3_delegate raltefen_training_tool_train3_func;

        /// <summary>
        /// Takes the same six strings as raltefen_training_tool_train2, plus the cancellation
        /// callback.
        /// </summary>
        public static uint raltefen_training_tool_train3(string workspace_name, string stream_name,
            string tool_name, string options, string gpu_list, string training_artifact_key,
            callback_train_cancelled_delegate callback_train_cancelled)
        {
            // callback_train_cancelled is not stored by this method and is not checked for null.
            // If the delegate target can call it after this method returns, the caller must keep
            // the callback object reachable until then, or the garbage collector may reclaim it.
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
        /// Function raltefen_training_tool_reset delegate
        /// </summary>

        private static raltefen_training_tool_reset_delegate raltefen_training_tool_reset_func;

        /// <summary>
        /// Takes only the workspace, stream and tool names, with no filter or options. The status
        /// is the only output.
        /// </summary>
        public static uint raltefen_training_tool_reset(string workspace_name, string stream_name,
            string tool_name)
        {
            return raltefen_training_tool_reset_func(
                workspace_name,
                stream_name,
                tool_name);
        }
        #endregion

        /// <summary>
        /// Each field from here on is private static and typed to its own delegate, so only a
        /// delegate of exactly that type can be stored in it. Two delegate types with matching
        /// signatures still do not convert into each other.
        /// </summary>
        private static raltefen_training_tool_make_target_compatible_delegate raltefen_training_tool_make_target_compatible_func;
        /// <summary>
        /// raltefen_training_tool_interrupt_task_func and raltefen_training_tool_interrupt_func are
        /// separate fields of separate types. One delegate object cannot be stored in both.
        /// </summary>
        private static raltefen_training_tool_interrupt_task_delegate raltefen_training_tool_interrupt_task_func;
        private static raltefen_training_tool_interrupt_delegate raltefen_training_tool_interrupt_func;
        /// <summary>
        /// raltefen_training_tool_wait_func and raltefen_training_tool_wait_on_task_func are
        /// likewise distinct fields with distinct types. They share no state in this class.
        /// </summary>
        private static raltefen_training_tool_wait_delegate raltefen_training_tool_wait_func;
        private static raltefen_training_tool_wait_on_task_delegate raltefen_training_tool_wait_on_task_func;
        private static raltefen_training_tool_update_parameters_delegate raltefen_training_tool_update_parameters_func;
        private static raltefen_training_tool_get_status_delegate raltefen_training_tool_get_status_func;
        /// <summary>
        /// These tool export fields are separate from the workspace export fields above. Assigning
        /// one of them leaves the others as they were.
        /// </summary>
        private static raltefen_training_tool_export_to_file_delegate raltefen_training_tool_export_to_file_func;
        private static raltefen_training_tool_export_to_memory_delegate raltefen_training_tool_export_to_memory_func;
        private static raltefen_training_tool_import_from_file_delegate raltefen_training_tool_import_from_file_func;
        /// <summary>
        /// Three artifact export fields of three types. A delegate assigned to
        /// raltefen_training_export_artifact_to_file_func cannot also serve
        /// raltefen_training_export_artifact_to_file_by_type_func.
        /// </summary>
        private static raltefen_training_export_artifact_to_file_delegate raltefen_training_export_artifact_to_file_func;
        private static raltefen_training_export_artifact_to_memory_delegate raltefen_training_export_artifact_to_memory_func;
        private static raltefen_training_export_artifact_to_file_by_type_delegate raltefen_training_export_artifact_to_file_by_type_func;
        private static raltefen_training_tool_import_from_memory_delegate raltefen_training_tool_import_from_memory_func;
        private static raltefen_training_import_artifact_from_file_delegate raltefen_training_import_artifact_from_file_func;
        private static raltefen_training_import_artifact_from_memory_delegate raltefen_training_import_artifact_from_memory_func;
        private static raltefen_training_import_talmevo_model_from_file_delegate raltefen_training_import_talmevo_model_from_file_func;
        private static raltefen_training_import_talmevo_model_from_memory_delegate raltefen_training_import_talmevo_model_from_memory_func;
        private static raltefen_training_tool_get_database_summary_delegate raltefen_training_tool_get_database_summary_func;
        private static raltefen_training_tool_get_marking_delegate raltefen_training_tool_get_marking_func;
        /// <summary>
        /// Preview, apply and discard are held in three independent fields. No field or flag in
        /// this class records whether a preview exists.
        /// </summary>
        private static raltefen_training_roi_preview_delegate raltefen_training_roi_preview_func;
        private static raltefen_training_roi_apply_preview_delegate raltefen_training_roi_apply_preview_func;
        private static raltefen_training_roi_discard_preview_delegate raltefen_training_roi_discard_preview_func;
        /// <summary>
        /// raltefen_training_blue_set_feature_func is distinct from
        /// raltefen_training_blue_add_feature_func further down. The two hold different delegate
        /// types.
        /// </summary>
        private static raltefen_training_blue_set_feature_delegate raltefen_training_blue_set_feature_func;
        private static raltefen_training_blue_set_feature_rect_delegate raltefen_training_blue_set_feature_rect_func;
        private static raltefen_training_blue_remove_feature_delegate raltefen_training_blue_remove_feature_func;
        private static raltefen_training_blue_create_model_delegate raltefen_training_blue_create_model_func;
        private static raltefen_training_blue_rename_model_delegate raltefen_training_blue_rename_model_func;
        private static raltefen_training_blue_remove_model_delegate raltefen_training_blue_remove_model_func;
        private static raltefen_training_blue_list_models_delegate raltefen_training_blue_list_models_func;
        private static raltefen_training_blue_export_model_delegate raltefen_training_blue_export_model_func;
        private static raltefen_training_blue_import_model_delegate raltefen_training_blue_import_model_func;
        private static raltefen_training_model_add_node_delegate raltefen_training_model_add_node_func;
        private static raltefen_training_model_remove_node_delegate raltefen_training_model_remove_node_func;
        private static raltefen_training_model_list_nodes_delegate raltefen_training_model_list_nodes_func;
        private static raltefen_training_layout_model_list_regions_delegate raltefen_training_layout_model_list_regions_func;
        private static raltefen_training_layout_model_add_region_delegate raltefen_training_layout_model_add_region_func;
        private static raltefen_training_layout_model_remove_region_delegate raltefen_training_layout_model_remove_region_func;
        private static raltefen_training_tool_set_view_train_delegate raltefen_training_tool_set_view_train_func;
        private static raltefen_training_tool_set_view_validation_delegate raltefen_training_tool_set_view_validation_func;
        private static raltefen_training_tool_set_view_group_delegate raltefen_training_tool_set_view_group_func;
        private static raltefen_training_tool_accept_views_delegate raltefen_training_tool_accept_views_func;
        private static raltefen_training_tool_get_sample_image_delegate raltefen_training_tool_get_sample_image_func;
        /// <summary>
        /// raltefen_training_tool_get_image_func is not the same field as
        /// raltefen_training_stream_get_image_func above. Each has its own delegate type.
        /// </summary>
        private static raltefen_training_tool_get_image_delegate raltefen_training_tool_get_image_func;
        private static raltefen_training_tool_clear_views_delegate raltefen_training_tool_clear_views_func;
        private static raltefen_training_tool_clear_validation_set_delegate raltefen_training_tool_clear_validation_set_func;
        /// <summary>
        /// View, roi and tool masks each have their own set and get fields: here, further down at
        /// raltefen_training_roi_set_mask_func, and at raltefen_training_tool_set_mask_func. None
        /// of the three types converts to another.
        /// </summary>
        private static raltefen_training_view_set_mask_delegate raltefen_training_view_set_mask_func;
        private static raltefen_training_view_get_mask_delegate raltefen_training_view_get_mask_func;
        private static raltefen_training_database_select_training_set_delegate raltefen_training_database_select_training_set_func;
        private static raltefen_training_database_select_validation_set_delegate raltefen_training_database_select_validation_set_func;
        private static raltefen_training_roi_set_mask_delegate raltefen_training_roi_set_mask_func;
        private static raltefen_training_roi_clear_views_delegate raltefen_training_roi_clear_views_func;
        private static raltefen_training_roi_add_view_delegate raltefen_training_roi_add_view_func;
        private static raltefen_training_roi_get_mask_delegate raltefen_training_roi_get_mask_func;
        private static raltefen_training_roi_export_delegate raltefen_training_roi_export_func;
        private static raltefen_training_roi_import_delegate raltefen_training_roi_import_func;
        private static raltefen_training_red_label_views_delegate raltefen_training_red_label_views_func;
        private static raltefen_training_red_set_region_image_delegate raltefen_training_red_set_region_image_func;
        private static raltefen_training_red_get_region_image_delegate raltefen_training_red_get_region_image_func;
        private static raltefen_training_red_remove_region_delegate raltefen_training_red_remove_region_func;
        private static raltefen_training_red_add_region_delegate raltefen_training_red_add_region_func;
        private static raltefen_training_red_measure_baseline_delegate raltefen_training_red_measure_baseline_func;
        /// <summary>
        /// The load, unload, encoding and decoding fields of the red assisted labeler share no flag
        /// in this class. Nothing here records which of them has been called.
        /// </summary>
        private static raltefen_training_red_assisted_labeler_load_encoder_delegate raltefen_training_red_assisted_labeler_load_encoder_func;
        private static raltefen_training_red_assisted_labeler_unload_encoder_delegate raltefen_training_red_assisted_labeler_unload_encoder_func;
        private static raltefen_training_red_assisted_labeler_encoding_delegate raltefen_training_red_assisted_labeler_encoding_func;
        private static raltefen_training_red_assisted_labeler_unload_encoding_delegate raltefen_training_red_assisted_labeler_unload_encoding_func;
        private static raltefen_training_red_assisted_labeler_load_decoder_delegate raltefen_training_red_assisted_labeler_load_decoder_func;
        private static raltefen_training_red_assisted_labeler_unload_decoder_delegate raltefen_training_red_assisted_labeler_unload_decoder_func;
        private static raltefen_training_red_assisted_labeler_decoding_delegate raltefen_training_red_assisted_labeler_decoding_func;
        private static raltefen_training_red_assisted_labeler_suggest_initial_label_delegate raltefen_training_red_assisted_labeler_suggest_initial_label_func;
        private static raltefen_training_red_assisted_labeler_update_prior_delegate raltefen_training_red_assisted_labeler_update_prior_func;
        private static raltefen_training_red_assisted_labeler_clear_prior_delegate raltefen_training_red_assisted_labeler_clear_prior_func;
        private static raltefen_training_green_tag_views_delegate raltefen_training_green_tag_views_func;
        /// <summary>
        /// Create, add-image, free and get for samples are four separate fields. This class keeps
        /// no handle or count linking them.
        /// </summary>
        private static raltefen_training_create_sample_delegate raltefen_training_create_sample_func;
        private static raltefen_training_sample_add_image_delegate raltefen_training_sample_add_image_func;
        private static raltefen_training_free_sample_delegate raltefen_training_free_sample_func;
        private static raltefen_training_get_sample_delegate raltefen_training_get_sample_func;
        private static raltefen_training_list_samples_delegate raltefen_training_list_samples_func;
        /// <summary>
        /// raltefen_training_sample_process_func, raltefen_training_stream_process_sample_func and
        /// raltefen_training_process_sample_func are three distinct fields of three delegate types.
        /// </summary>
        private static raltefen_training_sample_process_delegate raltefen_training_sample_process_func;
        private static raltefen_training_sample_get_image_delegate raltefen_training_sample_get_image_func;
        private static raltefen_training_get_trained_model_info_delegate raltefen_training_get_trained_model_info_func;
        /// <summary>
        /// raltefen_training_calculate_max_buffer_size_func is a field like the others. This class
        /// computes no buffer size of its own.
        /// </summary>
        private static raltefen_training_calculate_max_buffer_size_delegate raltefen_training_calculate_max_buffer_size_func;
        private static raltefen_training_get_loss_graph_data_delegate raltefen_training_get_loss_graph_data_func;
        private static raltefen_training_restore_loss_graph_data_delegate raltefen_training_restore_loss_graph_data_func;
        private static raltefen_training_clear_backup_loss_graph_data_delegate raltefen_training_clear_backup_loss_graph_data_func;
        private static raltefen_training_validate_tool_delegate raltefen_training_validate_tool_func;
        private static raltefen_training_update_labeled_tags_delegate raltefen_training_update_labeled_tags_func;
        /// <summary>
        /// The hpo fields for train, wait, interrupt, pause, resume, parameters and train info are
        /// independent. This class tracks no hpo state across them.
        /// </summary>
        private static raltefen_training_hpo_train_delegate raltefen_training_hpo_train_func;
        private static raltefen_training_hpo_wait_delegate raltefen_training_hpo_wait_func;
        private static raltefen_training_hpo_interrupt_delegate raltefen_training_hpo_interrupt_func;
        private static raltefen_training_hpo_pause_delegate raltefen_training_hpo_pause_func;
        private static raltefen_training_hpo_resume_delegate raltefen_training_hpo_resume_func;
        private static raltefen_training_hpo_get_parameter_delegate raltefen_training_hpo_get_parameter_func;
        private static raltefen_training_hpo_set_parameter_delegate raltefen_training_hpo_set_parameter_func;
        private static raltefen_training_hpo_get_train_info_delegate raltefen_training_hpo_get_train_info_func;
        private static raltefen_training_tool_label_checker_delegate raltefen_training_tool_label_checker_func;
        private static raltefen_training_tool_clear_uncertainty_delegate raltefen_training_tool_clear_uncertainty_func;
        /// <summary>
        /// The green fields are separate from the red and blue ones above. Each is typed to its own
        /// delegate.
        /// </summary>
        private static raltefen_training_green_update_unknown_views_delegate raltefen_training_green_update_unknown_views_func;
        private static raltefen_training_green_heatmap_to_polygons_delegate raltefen_training_green_heatmap_to_polygons_func;
        private static raltefen_training_green_heatmap_to_labels_delegate raltefen_training_green_heatmap_to_labels_func;
        private static raltefen_training_green_database_set_similarity_reference_views_delegate raltefen_training_green_database_set_similarity_reference_views_func;
        private static raltefen_training_green_train_similarity_model_delegate raltefen_training_green_train_similarity_model_func;
        private static raltefen_training_tool_convert_trt_delegate raltefen_training_tool_convert_trt_func;
        private static raltefen_training_stream_process_sample_delegate raltefen_training_stream_process_sample_func;
        /// <summary>
        /// raltefen_training_blue_add_feature_func and raltefen_training_blue_add_model_func sit
        /// apart from the blue set, create and remove fields, with distinct types.
        /// </summary>
        private static raltefen_training_blue_add_feature_delegate raltefen_training_blue_add_feature_func;
        private static raltefen_training_blue_add_model_delegate raltefen_training_blue_add_model_func;
        private static raltefen_training_tool_set_mask_delegate raltefen_training_tool_set_mask_func;
        private static raltefen_training_tool_get_mask_delegate raltefen_training_tool_get_mask_func;
        private static raltefen_training_init_sample_delegate raltefen_training_init_sample_func;
        private static raltefen_training_process_sample_delegate raltefen_training_process_sample_func;
        private static raltefen_training_sample_get_overlay_delegate raltefen_training_sample_get_overlay_func;
        private static raltefen_training_tool_get_overlay_delegate raltefen_training_tool_get_overlay_func;
        /// <summary>
        /// The product set fields are distinct from
        /// raltefen_training_stream_add_samples_to_set_func and
        /// raltefen_training_stream_change_set_color_func above. A delegate for one kind of set
        /// cannot be stored in the other's field.
        /// </summary>
        private static raltefen_training_tool_get_product_variant_set_info_delegate raltefen_training_tool_get_product_variant_set_info_func;
        private static raltefen_training_stream_add_samples_to_product_set_delegate raltefen_training_stream_add_samples_to_product_set_func;
        private static raltefen_training_stream_remove_samples_from_product_set_delegate raltefen_training_stream_remove_samples_from_product_set_func;
        private static raltefen_training_stream_rename_product_set_delegate raltefen_training_stream_rename_product_set_func;
        /// <summary>
        /// Like every field in this block, raltefen_training_stream_change_product_set_color_func
        /// stays null until something assigns it, and invoking it before then throws
        /// NullReferenceException.
        /// </summary>
        private static raltefen_training_stream_change_product_set_color_delegate raltefen_training_stream_change_product_set_color_func;
    }
}
