/*
 * Declares private delegate types that give managed signatures to native training entry points, so
 * a native function pointer can be called as an ordinary delegate. Every delegate returns a uint,
 * and every string argument is passed through the custom marshaler named BeldeVia.UTF8Marshaler,
 * which handles the conversion to and from native memory. Raw pointers travel as IntPtr with no
 * marshaling at all. The caller owns that memory and must keep it valid for the whole call. None
 * of the types carries an UnmanagedFunctionPointer attribute, so the platform's default calling
 * convention applies to all of them.
 */
using System;
using System.Runtime.InteropServices;


namespace BeldeVia.Training.Local
{
    internal partial class Library : BeldeVia.Local.Library
    {
        /// <summary>
        /// The position and type of each parameter must match the native function exactly, because
        /// arguments are bound by position. Renaming a parameter is harmless, but reordering,
        /// adding or retyping one misaligns the stack or registers at the call. The MarshalType
        /// string names the marshaler type and is resolved when the call is first marshaled, not at
        /// compile time, so a misspelled name only fails at run time. The trailing IntPtr is handed
        /// over unchanged, with no copying or pinning done for the caller.
        /// </summary>
        private delegate uint raltefen_training_roi_import_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            IntPtr buffer);

        /// <summary>
        /// The same three leading names as the import signature are followed here by a fourth
        /// string, image_key, and then a raw pointer. Under the custom marshaler contract, the
        /// marshaler's cleanup runs after the call returns. Native code therefore must not keep any
        /// of these string pointers beyond the call.
        /// </summary>
        private delegate uint raltefen_training_roi_preview_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string image_key,
            IntPtr preview);

        /// <summary>
        /// This takes three name strings and one raw pointer, the same shape as the import
        /// signature, so the two delegate types could be confused at a call site. A pointer meant
        /// for one is not checked against the other, because IntPtr carries no type information.
        /// </summary>
        private delegate uint raltefen_training_roi_set_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            IntPtr mask_image);

        /// <summary>
        /// The third string here is sample_name rather than tool_name, but the compiled shape
        /// (three strings, one pointer) is identical to the set-mask signature. Only the native
        /// function each delegate is bound to tells them apart.
        /// </summary>
        private delegate uint raltefen_training_sample_add_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
            IntPtr image);

        /// <summary>
        /// Despite the sample prefix, this takes no sample name: it takes tool_name, view_key and
        /// format strings before the raw pointer. That makes five string arguments, each marshaled
        /// and later cleaned up separately by the custom marshaler around the call.
        /// </summary>
        private delegate uint raltefen_training_sample_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string format,
            IntPtr view_image);

        /// <summary>
        /// This has the same five-strings-then-pointer shape as the get-image signature. The fifth
        /// string is options rather than format, and the fourth parameter is named in camelCase
        /// (viewKey), unlike its neighbours. Parameter names do not affect marshaling.
        /// </summary>
        private delegate uint raltefen_training_sample_get_overlay_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string viewKey,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string options,
            IntPtr overlay);

        /// <summary>
        /// All five arguments are strings and there is no pointer parameter. Any outcome the native
        /// side reports can only reach the caller through the uint return value.
        /// </summary>
        private delegate uint raltefen_training_sample_process_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list);

        /// <summary>
        /// The third argument is a managed delegate. When it is passed, the runtime creates a
        /// native-callable thunk for it, and that thunk is only valid while the delegate object is
        /// reachable. If native code invokes the callback after this call returns, the caller must
        /// hold a reference to the delegate for that long, or the garbage collector may reclaim it.
        /// </summary>
        private delegate uint raltefen_training_save_workspace2_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            uint flag,
            callback_after_save_delegate callback_after_save);

        /// <summary>
        /// This has the same first two parameters as the callback variant above, without the
        /// callback. The flag is an unsigned 32-bit value, so any uint from 0 to 4294967295 passes
        /// through unchanged as the same 32 bits.
        /// </summary>
        private delegate uint raltefen_training_save_workspace_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            uint flag);

        /// <summary>
        /// This is the only signature in this set that takes no workspace name, only two strings.
        /// Both are converted by the custom marshaler, so a value's encoding is decided there
        /// rather than by the runtime's default string marshaling.
        /// </summary>
        private delegate uint raltefen_training_set_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter_path,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter_value);

        /// <summary>
        /// The raw pointer image_data comes second, between the stream name and image_name, then a
        /// second pointer ends the list. Swapping the two IntPtr arguments compiles fine but hands
        /// the native side the wrong addresses, since both have the same managed type.
        /// </summary>
        private delegate uint raltefen_training_stream_add_encoded_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            IntPtr image_data,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string image_name,
            IntPtr added_image_name);

        /// <summary>
        /// This matches the encoded-image signature parameter for parameter, so the two delegate
        /// types are structurally identical. Which native behaviour runs depends only on the
        /// function pointer each delegate is created from.
        /// </summary>
        private delegate uint raltefen_training_stream_add_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            IntPtr image,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string image_name,
            IntPtr added_image_name);

        /// <summary>
        /// This is like the add-image signatures but ends at image_name, with no trailing pointer
        /// argument.
        /// </summary>
        private delegate uint raltefen_training_stream_add_image_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            IntPtr image_data,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string image_name);

        /// <summary>
        /// This has the same four-parameter layout as the from-memory signature (two strings, a
        /// pointer, a string). The only difference is the name of the pointer parameter, image
        /// rather than image_data.
        /// </summary>
        private delegate uint raltefen_training_stream_add_image_to_database_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            IntPtr image,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string image_name);

        /// <summary>
        /// These are five string parameters with filter and set last. Since all five share one
        /// managed type, argument order at the call site is the only protection against passing,
        /// for example, the set where the filter belongs.
        /// </summary>
        private delegate uint raltefen_training_stream_add_samples_to_product_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string set);

        /// <summary>
        /// This signature is identical to the product-set variant above, parameter for parameter.
        /// </summary>
        private delegate uint raltefen_training_stream_add_samples_to_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string set);

        /// <summary>
        /// This takes five strings: workspace, stream, tool name, tool_parent and type. The
        /// parameter named type is an ordinary string, and the name has no special meaning to the
        /// marshaler.
        /// </summary>
        private delegate uint raltefen_training_stream_add_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_parent,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string type);

        /// <summary>
        /// This takes four strings, with set_name and color after the workspace and stream names.
        /// Unlike the sample set signatures above, there is no tool_name parameter here.
        /// </summary>
        private delegate uint raltefen_training_stream_change_product_set_color_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string set_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string color);

        /// <summary>
        /// This has the same shape as the product-set color signature: four custom-marshaled
        /// strings.
        /// </summary>
        private delegate uint raltefen_training_stream_change_set_color_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string set_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string color);

        /// <summary>
        /// The fourth string, clone_name, follows the three usual names. All four go through the
        /// custom marshaler before the call and are cleaned up after it.
        /// </summary>
        private delegate uint raltefen_training_stream_clone_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string clone_name);

        /// <summary>
        /// A signed 32-bit width sits between the image name and the trailing pointer. Being an
        /// int, it can carry values from -2147483648 to 2147483647 as passed.
        /// </summary>
        private delegate uint raltefen_training_stream_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string image_name,
            int width,
            IntPtr image);

        /// <summary>
        /// The format string comes before the int width here, and the pointer is last. Compared
        /// with the stream get-image signature, a string is inserted before width, so positions
        /// differ between the two even though both end with width and a pointer.
        /// </summary>
        private delegate uint raltefen_training_stream_get_sample_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string format,
            int width,
            IntPtr image);

        /// <summary>
        /// This is the shortest pointer-taking signature here: two names and a raw pointer named
        /// response.
        /// </summary>
        private delegate uint raltefen_training_stream_list_tools_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            IntPtr response);

        /// <summary>
        /// This takes four strings, ending with new_parent after the tool name.
        /// </summary>
        private delegate uint raltefen_training_stream_move_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string new_parent);

        /// <summary>
        /// This is the only signature here that starts with a pointer, img, ahead of the names. It
        /// takes six strings (workspace, stream, tool, sample, parameters and gpu_list) and ends
        /// with a second pointer. With eight positional arguments and two IntPtrs, the first and
        /// last pointer must not be swapped, since nothing in the managed types catches it.
        /// </summary>
        private delegate uint raltefen_training_stream_process_sample_delegate(IntPtr img,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameters,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list,
            IntPtr res_buffer);

        /// <summary>
        /// This takes four strings: the three usual names and a filter.
        /// </summary>
        private delegate uint raltefen_training_stream_remove_images_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter);

        /// <summary>
        /// This has the same four-string shape as the remove-images signature, so the two delegate
        /// types are interchangeable in shape.
        /// </summary>
        private delegate uint raltefen_training_stream_remove_samples_from_product_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter);

        /// <summary>
        /// This is the removal counterpart of the add-to-set signature, with the same five strings
        /// in the same order.
        /// </summary>
        private delegate uint raltefen_training_stream_remove_samples_from_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string set);

        /// <summary>
        /// This takes only the three name strings, with no further arguments.
        /// </summary>
        private delegate uint raltefen_training_stream_remove_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

        /// <summary>
        /// The final mode is a uint, unlike the int used for similar trailing values elsewhere in
        /// this file. A managed value such as 2147483648 is valid here but would not fit in an int
        /// parameter.
        /// </summary>
        private delegate uint raltefen_training_stream_rename_images_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string prefix,
            uint mode);

        /// <summary>
        /// This takes five strings, with old_set before new_set. Reversing them at a call site
        /// compiles without complaint.
        /// </summary>
        private delegate uint raltefen_training_stream_rename_product_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string old_set,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string new_set);

        /// <summary>
        /// This takes four strings, with new_name last.
        /// </summary>
        private delegate uint raltefen_training_stream_rename_tool_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string new_name);

        /// <summary>
        /// The trailing parameter is declared as Int32, which is the same type as int. It is
        /// marshaled as a signed 32-bit value, and sample_name_expr comes before it as a string.
        /// </summary>
        private delegate uint raltefen_training_stream_sample_mode_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name_expr,
            Int32 frame_window);

        /// <summary>
        /// sample_index is a plain int between two strings. Negative values are passed through as
        /// they are, with no range check at this layer.
        /// </summary>
        private delegate uint raltefen_training_stream_set_sample_title_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            int sample_index,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_title);

        /// <summary>
        /// This takes four strings: the three names followed by a filter.
        /// </summary>
        private delegate uint raltefen_training_tool_accept_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter);

        /// <summary>
        /// This has the same four-string shape as the accept-views signature.
        /// </summary>
        private delegate uint raltefen_training_tool_clear_uncertainty_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter);

        /// <summary>
        /// This takes just the three name strings, with no filter.
        /// </summary>
        private delegate uint raltefen_training_tool_clear_validation_set_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

        /// <summary>
        /// This is the filter signature extended by a trailing signed int named what, passed
        /// through unchanged.
        /// </summary>
        private delegate uint raltefen_training_tool_clear_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
            int what);

        /// <summary>
        /// This has four signed 32-bit integers after the strings: gpu_index, width, height and
        /// batch_size, in that order. Because all four are int, transposing width and height (say
        /// 640 and 480) compiles and marshals without error, but the native side receives them
        /// swapped.
        /// </summary>
        private delegate uint raltefen_training_tool_convert_trt_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string mode,
            int gpu_index,
            int width,
            int height,
            int batch_size);
    }
}
