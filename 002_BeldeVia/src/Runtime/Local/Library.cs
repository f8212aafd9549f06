/*
 * Gives managed code typed entry points into the native raltefen_runtime_* exports through three
 * layers that line up by name: a private StdCall delegate type per export, a private static field
 * holding an instance of that type, and a public static wrapper that invokes the field.
 * InitFunctionPointers must run before any wrapper. It first runs the base initialization, then
 * looks up each export by its exact name against BeldeVia.Local.Library.Handle and stores the
 * resulting delegate in the matching field. After that, a wrapper call hands its arguments to the
 * native function in their declared order, with strings going through the UTF-8 custom marshaler
 * and IntPtr values passed as bare addresses, and returns the native uint without reading it. The
 * static fields and the base Handle are the only state shared between calls.
 */
namespace BeldeVia.Runtime.Local
{
    using System;
    using System.Runtime.InteropServices;

    using BeldeVia;

    /// <summary>
    /// Binds the native raltefen_runtime_* exports to static delegates and exposes each one through
    /// a public static method of the same name. It inherits from BeldeVia.Local.Library only to use
    /// Handle and GetProcAddressCrossPlatform. Nothing in this class loads or unloads the native
    /// library itself.
    /// </summary>
    internal class Library : BeldeVia.Local.Library
    {
        #region FP declarations(private)

        /// <summary>
        /// StdCall is honoured only in a 32-bit x86 process. On x64 and ARM64 there is a single
        /// platform convention and this attribute is ignored. On x86 it must match the export, or
        /// the stack is left unbalanced after each call. Every string parameter names its marshaler
        /// by the string "BeldeVia.UTF8Marshaler". The compiler never checks that name, so renaming
        /// or moving that type shows up only when a call is first marshaled.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_batched_sample_add_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                IntPtr image);

        /// <summary>
        /// Five strings in a row share one managed type, so passing tool_name and sample_name in
        /// each other's place compiles and marshals normally, and only the native side sees the
        /// mix-up. gpu_list is handed over as text; this class never parses or checks its contents.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_batched_sample_process_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list);

        /// <summary>
        /// model_type is the only non-string argument and crosses as an unsigned 32-bit value,
        /// unchanged. Which numbers the native side accepts is not checked here. Its position after
        /// model_name must match the export, because an x86 StdCall callee finds each argument by
        /// its stack offset.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_blue_create_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                uint model_type);

        /// <summary>
        /// buffer is a raw address that is passed into the call as a number. This class neither
        /// allocates, sizes nor frees the memory behind it, so whatever the native function expects
        /// to find there has to be arranged by the caller before the wrapper runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_blue_export_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                IntPtr buffer);

        /// <summary>
        /// Same parameter list as the export delegate above. Because the shapes match, putting the
        /// wrong export name string in either binding would still compile and marshal normally;
        /// only that string decides which native function the wrapper reaches.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_blue_import_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                IntPtr buffer);

        /// <summary>
        /// Lists at tool level, so it takes no model_name. res_buffer is the sole pointer argument,
        /// so whatever the listing produces can come back only through it or through the uint
        /// result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_blue_list_models_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                IntPtr res_buffer);

        /// <summary>
        /// Takes four names and no pointer, so the uint return is the only thing that comes back
        /// from this call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_blue_remove_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name);

        /// <summary>
        /// model_name and new_name are adjacent strings. Swapping them at a call site compiles
        /// cleanly and asks the native side for the opposite rename.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_blue_rename_model_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string new_name);

        /// <summary>
        /// The narrowest workspace call: one marshaled string in, the uint return out.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_close_workspace_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name);

        /// <summary>
        /// create_batched_sample, create_sample, free_batched_sample and free_sample all take the
        /// same three strings in the same order. Their delegate types are interchangeable in shape,
        /// so the export name string used in InitFunctionPointers is what decides whether a wrapper
        /// reaches a create or a free function.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_create_batched_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name);

        /// <summary>
        /// Samples are addressed by workspace, stream and sample name with no tool_name. Most
        /// processing calls further down add tool_name between stream_name and sample_name, so
        /// sample-level and tool-level calls cannot share one argument list.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_create_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name);

        /// <summary>
        /// Same shape as the create delegates above. Calling its wrapper twice with the same names
        /// sends two identical native calls; nothing in this class remembers which samples exist or
        /// were already freed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_free_batched_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name);

        /// <summary>
        /// Identical in shape to free_batched_sample; the two reach different exports only because
        /// InitFunctionPointers looks them up under different names.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_free_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name);

        /// <summary>
        /// get_batched_sample, get_sample and get_sample_json share this three-strings-plus-buffer
        /// shape, so a call site that picks the wrong wrapper still compiles and hands the same
        /// buffer to a different native function.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_get_batched_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                IntPtr buffer);

        /// <summary>
        /// img comes first and view_image last, both IntPtr, so the compiler cannot catch the two
        /// being swapped. view_index is a signed int, so a negative value goes across as it is
        /// instead of being rejected here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_get_image_delegate(IntPtr img,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                int view_index,
                                                IntPtr view_image);

        /// <summary>
        /// view_index sits between sample_name and options, splitting the string arguments into two
        /// groups; options is marshaled as text and not inspected here. sample_get_overlay
        /// addresses the same kind of output by a view_key string in place of sample_name and
        /// view_index.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_get_overlay_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                int view_index,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string options,
                                                IntPtr overlay);

        /// <summary>
        /// Global parameter read: a path string in and a raw pointer for the value. The matching
        /// setter further down takes the value as a string instead, so reading and writing the same
        /// parameter use different argument types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_get_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter_path,
                                                IntPtr parameter_value);

        /// <summary>
        /// buffer is passed through untouched alongside the three names; this class does not know
        /// how large the memory behind it is.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_get_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                IntPtr buffer);

        /// <summary>
        /// Only the export name separates this from get_sample; the managed signatures are
        /// identical.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_get_sample_json_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                IntPtr buffer);

        /// <summary>
        /// init_sample, sample_add_image and batched_sample_add_image share this shape: three names
        /// then one image pointer. The image pointer is forwarded raw, so the caller has to keep
        /// whatever it addresses valid at least while the call runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_init_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                IntPtr image);

        /// <summary>
        /// Regions are added by name here but removed by a uint index in
        /// layout_model_remove_region, so removing a region needs an index rather than the name
        /// given when it was added.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_layout_model_add_region_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string region_name);

        /// <summary>
        /// Same shape as model_list_nodes; which of the two a call reaches depends only on the
        /// export name bound to its field.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_layout_model_list_regions_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                IntPtr result);

        /// <summary>
        /// region_idx is unsigned, so a caller holding a signed index has to cast it; an unchecked
        /// cast of -1 arrives here as 4294967295 rather than as a negative number.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_layout_model_remove_region_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                uint region_idx);

        /// <summary>
        /// depth is a signed int between the path and the output pointer; any value, zero and
        /// negatives included, is forwarded without a range check.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_list_parameters_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter_path,
                                                int depth,
                                                IntPtr val);

        /// <summary>
        /// Lists per stream, so it takes no tool_name or sample_name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_list_samples_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                IntPtr buffer);

        /// <summary>
        /// Needs only the workspace name and an output pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_list_streams_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                IntPtr response);

        /// <summary>
        /// Tools are listed per stream; the workspace_name and stream_name pair given here is the
        /// same prefix every tool_* delegate below takes before tool_name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_list_tools_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                IntPtr response);

        /// <summary>
        /// Takes no string at all, so it is the one delegate here whose calls never go through the
        /// UTF-8 custom marshaler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_list_workspaces_delegate(IntPtr response);

        /// <summary>
        /// Names the model but gives no node name and no output pointer, so nothing in this
        /// signature reports which node was added; the uint return is the only feedback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_model_add_node_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name);

        /// <summary>
        /// result is the only pointer argument; the four names before it select the model whose
        /// nodes are listed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_model_list_nodes_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                IntPtr result);

        /// <summary>
        /// node_idx is a uint, like region_idx, so a managed int must be cast before it can be
        /// passed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_model_remove_node_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
                                                uint node_idx);

        /// <summary>
        /// Same as open_workspace_from_file plus a trailing gpu_standard string, which is marshaled
        /// like the other names and not interpreted here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_open_workspace_from_file2_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string path,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_standard);

        /// <summary>
        /// Two strings and no pointer: the uint return is the only result of opening a workspace
        /// from a path.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_open_workspace_from_file_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string path);

        /// <summary>
        /// data is the one non-string argument and is forwarded as a bare address. No length
        /// travels with it in this signature, so the size of the memory it points at is not known
        /// to this class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_open_workspace_from_memory_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                IntPtr data);

        /// <summary>
        /// The widest string call: img first, then five strings, then res_buffer. parameters and
        /// gpu_list are adjacent strings, so transposing them compiles, and the delegate order has
        /// to match the native export exactly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_process_delegate(IntPtr img,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameters,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list,
                                                IntPtr res_buffer);

        /// <summary>
        /// process_sample, sample_process and batched_sample_process all take these five strings in
        /// this order, so they are interchangeable at compile time and told apart only by the bound
        /// export name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_process_sample_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list);

        /// <summary>
        /// The six doubles go in the order m00, m10, m01, m11, m02, m12, grouped by the second
        /// index rather than row by row. All six share a type, so a call that lists them row by row
        /// compiles and hands the native side different numbers. width and height are both uint and
        /// just as easy to transpose.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_roi_add_view_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                uint width,
                                                uint height,
                                                double m00,
                                                double m10,
                                                double m01,
                                                double m11,
                                                double m02,
                                                double m12,
                                                IntPtr mask_image);

        /// <summary>
        /// Here sample_name comes before tool_name, the reverse of roi_add_view and the
        /// sample_process family. The wrapper keeps this same order, so callers have to follow it;
        /// swapping the two strings compiles without complaint.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_roi_clear_views_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name);

        /// <summary>
        /// Export and import below share this shape exactly; only the bound export name tells them
        /// apart.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_roi_export_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                IntPtr buffer);

        /// <summary>
        /// Takes the same kind of buffer pointer as roi_export; nothing in this class touches the
        /// memory it addresses.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_roi_import_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                IntPtr buffer);

        /// <summary>
        /// Unlike roi_add_view, this takes no sample_name and no geometry, just the tool path and a
        /// mask image pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_roi_set_mask_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                IntPtr mask_image);

        /// <summary>
        /// Same shape as batched_sample_add_image and init_sample: three names, then an image
        /// pointer forwarded raw.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_sample_add_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                IntPtr image);

        /// <summary>
        /// Has no sample_name; the fourth string is view_key and the fifth is format, two plain
        /// strings the compiler will not keep apart.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_sample_get_image_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string format,
                                                IntPtr image);

        /// <summary>
        /// Same layout as sample_get_image with options in place of format and overlay as the
        /// output pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_sample_get_overlay_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string options,
                                                IntPtr overlay);

        /// <summary>
        /// Identical signature to process_sample and batched_sample_process; only the export name
        /// bound in InitFunctionPointers differs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_sample_process_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list);

        /// <summary>
        /// save_path is a second string right after workspace_name; reversing them at a call site
        /// would still compile and send each value in the other's slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_save_workspace_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string save_path);

        /// <summary>
        /// Both path and value cross as strings, so any non-text setting has to be formatted as
        /// text by the caller before this call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_set_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter_path,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter_value);

        /// <summary>
        /// gpu_index, width, height and batch_size are four adjacent ints, so any two can be
        /// swapped at a call site without a compile error. The delegate itself has no default; the
        /// 1 for batch_size exists only on the public wrapper.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_tool_convert_trt_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string mode,
                                                int gpu_index,
                                                int width,
                                                int height,
                                                int batch_size);

        /// <summary>
        /// response is the only pointer argument; the three names before it select the tool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_tool_get_info_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                IntPtr response);

        /// <summary>
        /// Reads one named tool parameter back through the raw val pointer, while the tool setter
        /// takes the value as a string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_tool_get_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter,
                                                IntPtr val);

        /// <summary>
        /// Has no depth argument, unlike the global list_parameters, so the tool-level listing
        /// cannot be limited through this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_tool_list_parameters_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                IntPtr val);

        /// <summary>
        /// parameter and val are adjacent strings, so writing the value into the name slot compiles
        /// unnoticed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint raltefen_runtime_tool_set_parameter_delegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter,
                                                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string val);

        #endregion

        #region FP definitions
        /// <summary>
        /// These fields are declared in the same order as the bindings and wrappers below, not in
        /// the alphabetical order of the delegate types above. Adding an export takes four matching
        /// edits: a delegate type, a field, a wrapper and a binding. Leaving out the binding gives
        /// a wrapper whose field stays null, so every call to it throws.
        /// </summary>
        private static raltefen_runtime_open_workspace_from_file_delegate raltefen_runtime_open_workspace_from_file_func;
        private static raltefen_runtime_open_workspace_from_file2_delegate raltefen_runtime_open_workspace_from_file2_func;
        private static raltefen_runtime_open_workspace_from_memory_delegate raltefen_runtime_open_workspace_from_memory_func;
        private static raltefen_runtime_close_workspace_delegate raltefen_runtime_close_workspace_func;
        private static raltefen_runtime_save_workspace_delegate raltefen_runtime_save_workspace_func;
        private static raltefen_runtime_list_workspaces_delegate raltefen_runtime_list_workspaces_func;
        private static raltefen_runtime_list_streams_delegate raltefen_runtime_list_streams_func;
        private static raltefen_runtime_get_parameter_delegate raltefen_runtime_get_parameter_func;
        private static raltefen_runtime_set_parameter_delegate raltefen_runtime_set_parameter_func;
        private static raltefen_runtime_list_parameters_delegate raltefen_runtime_list_parameters_func;
        private static raltefen_runtime_list_tools_delegate raltefen_runtime_list_tools_func;
        private static raltefen_runtime_tool_list_parameters_delegate raltefen_runtime_tool_list_parameters_func;
        private static raltefen_runtime_tool_set_parameter_delegate raltefen_runtime_tool_set_parameter_func;
        private static raltefen_runtime_tool_get_parameter_delegate raltefen_runtime_tool_get_parameter_func;
        private static raltefen_runtime_tool_get_info_delegate raltefen_runtime_tool_get_info_func;
        /// <summary>
        /// Bound like any other field; its wrapper is the only one in this class that supplies a
        /// default argument.
        /// </summary>
        private static raltefen_runtime_tool_convert_trt_delegate raltefen_runtime_tool_convert_trt_func;
        private static raltefen_runtime_roi_set_mask_delegate raltefen_runtime_roi_set_mask_func;
        private static raltefen_runtime_roi_clear_views_delegate raltefen_runtime_roi_clear_views_func;
        /// <summary>
        /// Holds the delegate with the longest parameter list here: thirteen arguments, six of them
        /// doubles.
        /// </summary>
        private static raltefen_runtime_roi_add_view_delegate raltefen_runtime_roi_add_view_func;
        private static raltefen_runtime_roi_export_delegate raltefen_runtime_roi_export_func;
        private static raltefen_runtime_roi_import_delegate raltefen_runtime_roi_import_func;
        private static raltefen_runtime_blue_create_model_delegate raltefen_runtime_blue_create_model_func;
        private static raltefen_runtime_blue_rename_model_delegate raltefen_runtime_blue_rename_model_func;
        private static raltefen_runtime_blue_remove_model_delegate raltefen_runtime_blue_remove_model_func;
        private static raltefen_runtime_blue_list_models_delegate raltefen_runtime_blue_list_models_func;
        private static raltefen_runtime_blue_export_model_delegate raltefen_runtime_blue_export_model_func;
        private static raltefen_runtime_blue_import_model_delegate raltefen_runtime_blue_import_model_func;
        private static raltefen_runtime_model_add_node_delegate raltefen_runtime_model_add_node_func;
        private static raltefen_runtime_model_remove_node_delegate raltefen_runtime_model_remove_node_func;
        private static raltefen_runtime_model_list_nodes_delegate raltefen_runtime_model_list_nodes_func;
        private static raltefen_runtime_layout_model_list_regions_delegate raltefen_runtime_layout_model_list_regions_func;
        private static raltefen_runtime_layout_model_add_region_delegate raltefen_runtime_layout_model_add_region_func;
        private static raltefen_runtime_layout_model_remove_region_delegate raltefen_runtime_layout_model_remove_region_func;
        private static raltefen_runtime_create_sample_delegate raltefen_runtime_create_sample_func;
        private static raltefen_runtime_create_batched_sample_delegate raltefen_runtime_create_batched_sample_func;
        private static raltefen_runtime_init_sample_delegate raltefen_runtime_init_sample_func;
        private static raltefen_runtime_sample_add_image_delegate raltefen_runtime_sample_add_image_func;
        private static raltefen_runtime_batched_sample_add_image_delegate raltefen_runtime_batched_sample_add_image_func;
        private static raltefen_runtime_sample_process_delegate raltefen_runtime_sample_process_func;
        private static raltefen_runtime_batched_sample_process_delegate raltefen_runtime_batched_sample_process_func;
        private static raltefen_runtime_sample_get_image_delegate raltefen_runtime_sample_get_image_func;
        private static raltefen_runtime_free_sample_delegate raltefen_runtime_free_sample_func;
        private static raltefen_runtime_free_batched_sample_delegate raltefen_runtime_free_batched_sample_func;
        private static raltefen_runtime_get_sample_delegate raltefen_runtime_get_sample_func;
        private static raltefen_runtime_get_batched_sample_delegate raltefen_runtime_get_batched_sample_func;
        private static raltefen_runtime_get_sample_json_delegate raltefen_runtime_get_sample_json_func;
        private static raltefen_runtime_list_samples_delegate raltefen_runtime_list_samples_func;
        /// <summary>
        /// process_func and process_sample_func are separate fields bound to separate exports; the
        /// first one's delegate takes an image pointer, a parameters string and a result pointer
        /// that the second lacks.
        /// </summary>
        private static raltefen_runtime_process_delegate raltefen_runtime_process_func;
        private static raltefen_runtime_process_sample_delegate raltefen_runtime_process_sample_func;
        private static raltefen_runtime_get_overlay_delegate raltefen_runtime_get_overlay_func;
        private static raltefen_runtime_get_image_delegate raltefen_runtime_get_image_func;
        /// <summary>
        /// Last field in binding order, so InitFunctionPointers assigns it last and it is still
        /// null whenever binding stopped at any earlier export.
        /// </summary>
        private static raltefen_runtime_sample_get_overlay_delegate raltefen_runtime_sample_get_overlay_func;
        #endregion

        #region FP calls
        /// <summary>
        /// Each wrapper below is a one-statement pass-through: no argument checks, no retries and
        /// no translation of the uint result. Exceptions raised while marshaling an argument or
        /// inside the delegate invoke reach the caller unchanged.
        /// </summary>
        public static uint raltefen_runtime_open_workspace_from_file(string workspace_name, string path)
        {
            return raltefen_runtime_open_workspace_from_file_func(workspace_name, path);
        }
        /// <summary>
        /// Calling this instead of the two-argument wrapper above selects a different native
        /// export, not just a different argument count; the two are separate C# methods with
        /// different names, not overloads.
        /// </summary>
        public static uint raltefen_runtime_open_workspace_from_file2(string workspace_name, string path, string gpu_standard)
        {
            return raltefen_runtime_open_workspace_from_file2_func(workspace_name, path, gpu_standard);
        }
        /// <summary>
        /// data is passed through as a raw address; keeping that memory valid while the call runs
        /// is left to the caller.
        /// </summary>
        public static uint raltefen_runtime_open_workspace_from_memory(string workspace_name, IntPtr data)
        {
            return raltefen_runtime_open_workspace_from_memory_func(workspace_name, data);
        }
        /// <summary>
        /// Closing goes by name only. This class keeps no list of opened workspaces, so how an
        /// unknown name is handled is decided entirely by the native side.
        /// </summary>
        public static uint raltefen_runtime_close_workspace(string workspace_name)
        {
            return raltefen_runtime_close_workspace_func(workspace_name);
        }
        /// <summary>
        /// Forwards the save path unchanged; nothing here checks that the path or its directory
        /// exists.
        /// </summary>
        public static uint raltefen_runtime_save_workspace(string workspace_name, string save_path)
        {
            return raltefen_runtime_save_workspace_func(workspace_name, save_path);
        }
        /// <summary>
        /// response is handed over raw, and nothing here reads it after the call returns.
        /// </summary>
        public static uint raltefen_runtime_list_workspaces(IntPtr response)
        {
            return raltefen_runtime_list_workspaces_func(response);
        }
        public static uint raltefen_runtime_list_streams(string workspace_name, IntPtr response)
        {
            return raltefen_runtime_list_streams_func(workspace_name, response);
        }
        /// <summary>
        /// parameter_value is a pointer this wrapper does not allocate; the caller supplies it.
        /// </summary>
        public static uint raltefen_runtime_get_parameter(string parameter_path, IntPtr parameter_value)
        {
            return raltefen_runtime_get_parameter_func(parameter_path, parameter_value);
        }
        /// <summary>
        /// Counterpart of the getter above, but the value goes in as a string instead of through a
        /// pointer.
        /// </summary>
        public static uint raltefen_runtime_set_parameter(string parameter_path, string parameter_value)
        {
            return raltefen_runtime_set_parameter_func(parameter_path, parameter_value);
        }
        /// <summary>
        /// depth passes through as given, with no clamping.
        /// </summary>
        public static uint raltefen_runtime_list_parameters(string parameter_path, int depth, IntPtr val)
        {
            return raltefen_runtime_list_parameters_func(parameter_path, depth, val);
        }
        public static uint raltefen_runtime_list_tools(string workspace_name, string stream_name, IntPtr response)
        {
            return raltefen_runtime_list_tools_func(workspace_name, stream_name, response);
        }
        public static uint raltefen_runtime_tool_list_parameters(string workspace_name, string stream_name, string tool_name, IntPtr val)
        {
            return raltefen_runtime_tool_list_parameters_func(workspace_name, stream_name, tool_name, val);
        }
        /// <summary>
        /// The tool_* wrappers all begin with workspace_name, stream_name and tool_name in that
        /// order, the two-name prefix of list_tools followed by the tool.
        /// </summary>
        public static uint raltefen_runtime_tool_set_parameter(string workspace_name, string stream_name, string tool_name, string parameter, string val)
        {
            return raltefen_runtime_tool_set_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
        }
        public static uint raltefen_runtime_tool_get_parameter(string workspace_name, string stream_name, string tool_name, string parameter, IntPtr val)
        {
            return raltefen_runtime_tool_get_parameter_func(workspace_name, stream_name, tool_name, parameter, val);
        }
        public static uint raltefen_runtime_tool_get_info(string workspace_name, string stream_name, string tool_name, IntPtr response)
        {
            return raltefen_runtime_tool_get_info_func(workspace_name, stream_name, tool_name, response);
        }
        /// <summary>
        /// batch_size = 1 is a C# optional parameter, so the constant is written into each call
        /// site when that site is compiled; changing it here does not change calls already compiled
        /// against the old value. Example: a call that passes mode, gpu_index 0, width 640 and
        /// height 480 and nothing more forwards batch_size 1 to the native function.
        /// </summary>
        public static uint raltefen_runtime_tool_convert_trt(string workspace_name, string stream_name, string tool_name, string mode, int gpu_index, int width, int height, int batch_size = 1)
        {
            return raltefen_runtime_tool_convert_trt_func(workspace_name, stream_name, tool_name, mode, gpu_index, width, height, batch_size);
        }
        public static uint raltefen_runtime_roi_set_mask(string workspace_name, string stream_name, string tool_name, IntPtr mask_image)
        {
            return raltefen_runtime_roi_set_mask_func(workspace_name, stream_name, tool_name, mask_image);
        }
        /// <summary>
        /// Argument order is workspace, stream, sample, tool, following its delegate. A caller who
        /// writes tool before sample, as roi_add_view expects, still compiles and sends each name
        /// to the other slot.
        /// </summary>
        public static uint raltefen_runtime_roi_clear_views(string workspace_name, string stream_name, string sample_name, string tool_name)
        {
            return raltefen_runtime_roi_clear_views_func(workspace_name, stream_name, sample_name, tool_name);
        }
        /// <summary>
        /// All thirteen arguments are forwarded in declared order. Example: a caller holding a
        /// matrix as rows m00, m01, m02 and m10, m11, m12 and passing it row by row would put m01
        /// in the m10 slot; the compiler accepts it because all six are double.
        /// </summary>
        public static uint raltefen_runtime_roi_add_view(string workspace_name, string stream_name, string tool_name, string sample_name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IntPtr mask_image)
        {
            return raltefen_runtime_roi_add_view_func(workspace_name, stream_name, tool_name, sample_name, width, height, m00, m10, m01, m11, m02, m12, mask_image);
        }
        public static uint raltefen_runtime_roi_export(string workspace_name, string stream_name, string tool_name, IntPtr buffer)
        {
            return raltefen_runtime_roi_export_func(workspace_name, stream_name, tool_name, buffer);
        }
        public static uint raltefen_runtime_roi_import(string workspace_name, string stream_name, string tool_name, IntPtr buffer)
        {
            return raltefen_runtime_roi_import_func(workspace_name, stream_name, tool_name, buffer);
        }
        /// <summary>
        /// model_type is forwarded unchecked; any uint, 0 included, reaches the native function.
        /// </summary>
        public static uint raltefen_runtime_blue_create_model(string workspace_name, string stream_name, string tool_name, string model_name, uint model_type)
        {
            return raltefen_runtime_blue_create_model_func(workspace_name, stream_name, tool_name, model_name, model_type);
        }
        /// <summary>
        /// The rename is a single native call; this class keeps no cache of model names that would
        /// need updating afterwards.
        /// </summary>
        public static uint raltefen_runtime_blue_rename_model(string workspace_name, string stream_name, string tool_name, string model_name, string new_name)
        {
            return raltefen_runtime_blue_rename_model_func(workspace_name, stream_name, tool_name, model_name, new_name);
        }
        public static uint raltefen_runtime_blue_remove_model(string workspace_name, string stream_name, string tool_name, string model_name)
        {
            return raltefen_runtime_blue_remove_model_func(workspace_name, stream_name, tool_name, model_name);
        }
        /// <summary>
        /// res_buffer is forwarded raw; its lifetime and size are the caller's concern.
        /// </summary>
        public static uint raltefen_runtime_blue_list_models(string workspace_name, string stream_name, string tool_name, IntPtr res_buffer)
        {
            return raltefen_runtime_blue_list_models_func(workspace_name, stream_name, tool_name, res_buffer);
        }
        public static uint raltefen_runtime_blue_export_model(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr buffer)
        {
            return raltefen_runtime_blue_export_model_func(workspace_name, stream_name, tool_name, model_name, buffer);
        }
        public static uint raltefen_runtime_blue_import_model(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr buffer)
        {
            return raltefen_runtime_blue_import_model_func(workspace_name, stream_name, tool_name, model_name, buffer);
        }
        public static uint raltefen_runtime_model_add_node(string workspace_name, string stream_name, string tool_name, string model_name)
        {
            return raltefen_runtime_model_add_node_func(workspace_name, stream_name, tool_name, model_name);
        }
        /// <summary>
        /// No bounds check against the number of nodes happens here; any index, however large,
        /// reaches the native side.
        /// </summary>
        public static uint raltefen_runtime_model_remove_node(string workspace_name, string stream_name, string tool_name, string model_name, uint node_idx)
        {
            return raltefen_runtime_model_remove_node_func(workspace_name, stream_name, tool_name, model_name, node_idx);
        }
        public static uint raltefen_runtime_model_list_nodes(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr result)
        {
            return raltefen_runtime_model_list_nodes_func(workspace_name, stream_name, tool_name, model_name, result);
        }
        public static uint raltefen_runtime_layout_model_list_regions(string workspace_name, string stream_name, string tool_name, string model_name, IntPtr result)
        {
            return raltefen_runtime_layout_model_list_regions_func(workspace_name, stream_name, tool_name, model_name, result);
        }
        public static uint raltefen_runtime_layout_model_add_region(string workspace_name, string stream_name, string tool_name, string model_name, string region_name)
        {
            return raltefen_runtime_layout_model_add_region_func(workspace_name, stream_name, tool_name, model_name, region_name);
        }
        /// <summary>
        /// region_idx, like node_idx, goes out without a bounds check.
        /// </summary>
        public static uint raltefen_runtime_layout_model_remove_region(string workspace_name, string stream_name, string tool_name, string model_name, uint region_idx)
        {
            return raltefen_runtime_layout_model_remove_region_func(workspace_name, stream_name, tool_name, model_name, region_idx);
        }
        /// <summary>
        /// Creating and freeing samples are separate calls on the same three names; this class
        /// keeps no record linking them.
        /// </summary>
        public static uint raltefen_runtime_create_sample(string workspace_name, string stream_name, string sample_name)
        {
            return raltefen_runtime_create_sample_func(workspace_name, stream_name, sample_name);
        }
        public static uint raltefen_runtime_create_batched_sample(string workspace_name, string stream_name, string sample_name)
        {
            return raltefen_runtime_create_batched_sample_func(workspace_name, stream_name, sample_name);
        }
        /// <summary>
        /// image is forwarded as a bare address together with the three sample names.
        /// </summary>
        public static uint raltefen_runtime_init_sample(string workspace_name, string stream_name, string sample_name, IntPtr image)
        {
            return raltefen_runtime_init_sample_func(workspace_name, stream_name, sample_name, image);
        }
        public static uint raltefen_runtime_sample_add_image(string workspace_name, string stream_name, string sample_name, IntPtr image)
        {
            return raltefen_runtime_sample_add_image_func(workspace_name, stream_name, sample_name, image);
        }
        public static uint raltefen_runtime_batched_sample_add_image(string workspace_name, string stream_name, string sample_name, IntPtr image)
        {
            return raltefen_runtime_batched_sample_add_image_func(workspace_name, stream_name, sample_name, image);
        }
        /// <summary>
        /// gpu_list is a plain string here; its format is set by the native side, not by this
        /// wrapper.
        /// </summary>
        public static uint raltefen_runtime_sample_process(string workspace_name, string stream_name, string tool_name, string sample_name, string gpu_list)
        {
            return raltefen_runtime_sample_process_func(workspace_name, stream_name, tool_name, sample_name, gpu_list);
        }
        public static uint raltefen_runtime_batched_sample_process(string workspace_name, string stream_name, string tool_name, string sample_name, string gpu_list)
        {
            return raltefen_runtime_batched_sample_process_func(workspace_name, stream_name, tool_name, sample_name, gpu_list);
        }
        /// <summary>
        /// view_key and format are forwarded as strings in that order; the image pointer is last.
        /// </summary>
        public static uint raltefen_runtime_sample_get_image(string workspace_name, string stream_name, string tool_name, string view_key, string format, IntPtr image)
        {
            return raltefen_runtime_sample_get_image_func(workspace_name, stream_name, tool_name, view_key, format, image);
        }
        public static uint raltefen_runtime_free_sample(string workspace_name, string stream_name, string sample_name)
        {
            return raltefen_runtime_free_sample_func(workspace_name, stream_name, sample_name);
        }
        public static uint raltefen_runtime_free_batched_sample(string workspace_name, string stream_name, string sample_name)
        {
            return raltefen_runtime_free_batched_sample_func(workspace_name, stream_name, sample_name);
        }
        /// <summary>
        /// buffer is forwarded raw; no size travels with it.
        /// </summary>
        public static uint raltefen_runtime_get_sample(string workspace_name, string stream_name, string sample_name, IntPtr buffer)
        {
            return raltefen_runtime_get_sample_func(workspace_name, stream_name, sample_name, buffer);
        }
        public static uint raltefen_runtime_get_batched_sample(string workspace_name, string stream_name, string sample_name, IntPtr buffer)
        {
            return raltefen_runtime_get_batched_sample_func(workspace_name, stream_name, sample_name, buffer);
        }
        public static uint raltefen_runtime_get_sample_json(string workspace_name, string stream_name, string sample_name, IntPtr buffer)
        {
            return raltefen_runtime_get_sample_json_func(workspace_name, stream_name, sample_name, buffer);
        }
        public static uint raltefen_runtime_list_samples(string workspace_name, string stream_name, IntPtr buffer)
        {
            return raltefen_runtime_list_samples_func(workspace_name, stream_name, buffer);
        }
        /// <summary>
        /// Besides get_image, the only wrapper that takes an image pointer first. res_buffer is
        /// last, so the two IntPtr arguments cannot be confused with the strings but can be with
        /// each other.
        /// </summary>
        public static uint raltefen_runtime_process(IntPtr img, string workspace_name, string stream_name, string tool_name, string sample_name, string parameters, string gpu_list, IntPtr res_buffer)
        {
            return raltefen_runtime_process_func(img, workspace_name, stream_name, tool_name, sample_name, parameters, gpu_list, res_buffer);
        }
        public static uint raltefen_runtime_process_sample(string workspace_name, string stream_name, string tool_name, string sample_name, string gpu_list)
        {
            return raltefen_runtime_process_sample_func(workspace_name, stream_name, tool_name, sample_name, gpu_list);
        }
        /// <summary>
        /// view_index goes through as a signed int, so negative values are not filtered here.
        /// </summary>
        public static uint raltefen_runtime_get_overlay(string workspace_name, string stream_name, string tool_name, string sample_name, int view_index, string options, IntPtr overlay)
        {
            return raltefen_runtime_get_overlay_func(workspace_name, stream_name, tool_name, sample_name, view_index, options, overlay);
        }
        /// <summary>
        /// img and view_image are both forwarded raw; the wrapper reads neither.
        /// </summary>
        public static uint raltefen_runtime_get_image(IntPtr img, string workspace_name, string stream_name, string tool_name, string sample_name, int view_index, IntPtr view_image)
        {
            return raltefen_runtime_get_image_func(img, workspace_name, stream_name, tool_name, sample_name, view_index, view_image);
        }
        /// <summary>
        /// The last wrapper; like sample_get_image it addresses a view by view_key rather than by
        /// sample_name and view_index.
        /// </summary>
        public static uint raltefen_runtime_sample_get_overlay(string workspace_name, string stream_name, string tool_name, string view_key, string options, IntPtr overlay)
        {
            return raltefen_runtime_sample_get_overlay_func(workspace_name, stream_name, tool_name, view_key, options, overlay);
        }
        #endregion

        #region InitFunctionPointers
        /// <summary>
        /// This hides the base class's parameterless static method of the same name rather than
        /// overriding it. Statics are not dispatched virtually, so code that calls
        /// BeldeVia.Local.Library.InitFunctionPointers() directly never assigns the fields in this
        /// class. Every wrapper above throws NullReferenceException until this method has run to
        /// completion.
        /// </summary>
        public static void InitFunctionPointers()
        {
            // Keep this call qualified. Inside this class an unqualified InitFunctionPointers()
            // binds to this same static method and would recurse until the stack overflows. It
            // also has to stay ahead of every binding below, because each of them reads
            // BeldeVia.Local.Library.Handle, so the symbols resolve against whatever this call
            // leaves in Handle.
            BeldeVia.Local.Library.InitFunctionPointers();
            // Each binding takes three steps: GetProcAddressCrossPlatform resolves the exact
            // export name against Handle, GetDelegateForFunctionPointer builds a callable stub
            // from that address using the delegate type's StdCall and marshaling attributes, and
            // the as cast stores it in the field. The statements run strictly in sequence, so an
            // exception in one leaves every earlier field bound and every later one null.
            raltefen_runtime_open_workspace_from_file_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_open_workspace_from_file"),
                typeof (raltefen_runtime_open_workspace_from_file_delegate)) as raltefen_runtime_open_workspace_from_file_delegate;
            // If the loaded library lacks this export and the lookup yields IntPtr.Zero,
            // GetDelegateForFunctionPointer throws ArgumentNullException here, and every field
            // assigned after this point stays null even though it does not depend on this export.
            raltefen_runtime_open_workspace_from_file2_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_open_workspace_from_file2"),
                typeof (raltefen_runtime_open_workspace_from_file2_delegate)) as raltefen_runtime_open_workspace_from_file2_delegate;
            // The export name string has to match the native symbol exactly; the compiler never
            // sees it, so a misspelling surfaces only when this statement runs.
            raltefen_runtime_open_workspace_from_memory_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_open_workspace_from_memory"),
                typeof (raltefen_runtime_open_workspace_from_memory_delegate)) as raltefen_runtime_open_workspace_from_memory_delegate;
            raltefen_runtime_close_workspace_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_close_workspace"),
                typeof (raltefen_runtime_close_workspace_delegate)) as raltefen_runtime_close_workspace_delegate;
            raltefen_runtime_save_workspace_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_save_workspace"),
                typeof (raltefen_runtime_save_workspace_delegate)) as raltefen_runtime_save_workspace_delegate;
            // Each lookup reads BeldeVia.Local.Library.Handle afresh, so if Handle changed between
            // two of these statements, later exports would come from the new handle.
            raltefen_runtime_list_workspaces_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_list_workspaces"),
                typeof (raltefen_runtime_list_workspaces_delegate)) as raltefen_runtime_list_workspaces_delegate;
            raltefen_runtime_list_streams_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_list_streams"),
                typeof (raltefen_runtime_list_streams_delegate)) as raltefen_runtime_list_streams_delegate;
            raltefen_runtime_get_parameter_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_get_parameter"),
                typeof (raltefen_runtime_get_parameter_delegate)) as raltefen_runtime_get_parameter_delegate;
            raltefen_runtime_set_parameter_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_set_parameter"),
                typeof (raltefen_runtime_set_parameter_delegate)) as raltefen_runtime_set_parameter_delegate;
            // The global parameter bindings sit together here, separate from the tool-level
            // parameter bindings that follow.
            raltefen_runtime_list_parameters_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_list_parameters"),
                typeof (raltefen_runtime_list_parameters_delegate)) as raltefen_runtime_list_parameters_delegate;
            raltefen_runtime_list_tools_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_list_tools"),
                typeof (raltefen_runtime_list_tools_delegate)) as raltefen_runtime_list_tools_delegate;
            raltefen_runtime_tool_list_parameters_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_tool_list_parameters"),
                typeof (raltefen_runtime_tool_list_parameters_delegate)) as raltefen_runtime_tool_list_parameters_delegate;
            raltefen_runtime_tool_set_parameter_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_tool_set_parameter"),
                typeof (raltefen_runtime_tool_set_parameter_delegate)) as raltefen_runtime_tool_set_parameter_delegate;
            raltefen_runtime_tool_get_parameter_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_tool_get_parameter"),
                typeof (raltefen_runtime_tool_get_parameter_delegate)) as raltefen_runtime_tool_get_parameter_delegate;
            raltefen_runtime_tool_get_info_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_tool_get_info"),
                typeof (raltefen_runtime_tool_get_info_delegate)) as raltefen_runtime_tool_get_info_delegate;
            // GetDelegateForFunctionPointer builds its stub from the type given by typeof, so that
            // type, not the field's declared type, decides the calling convention and how each
            // argument is marshaled.
            raltefen_runtime_tool_convert_trt_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_tool_convert_trt"),
                typeof (raltefen_runtime_tool_convert_trt_delegate)) as raltefen_runtime_tool_convert_trt_delegate;
            raltefen_runtime_roi_set_mask_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_roi_set_mask"),
                typeof (raltefen_runtime_roi_set_mask_delegate)) as raltefen_runtime_roi_set_mask_delegate;
            raltefen_runtime_roi_clear_views_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_roi_clear_views"),
                typeof (raltefen_runtime_roi_clear_views_delegate)) as raltefen_runtime_roi_clear_views_delegate;
            // GetDelegateForFunctionPointer rejects generic delegate types with ArgumentException,
            // so the delegate types bound here have to stay non-generic.
            raltefen_runtime_roi_add_view_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_roi_add_view"),
                typeof (raltefen_runtime_roi_add_view_delegate)) as raltefen_runtime_roi_add_view_delegate;
            raltefen_runtime_roi_export_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_roi_export"),
                typeof (raltefen_runtime_roi_export_delegate)) as raltefen_runtime_roi_export_delegate;
            raltefen_runtime_roi_import_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_roi_import"),
                typeof (raltefen_runtime_roi_import_delegate)) as raltefen_runtime_roi_import_delegate;
            // GetDelegateForFunctionPointer returns an instance of the requested type, so the as
            // cast yields null only if typeof and the field name different delegate types; then
            // this statement succeeds and the wrapper throws NullReferenceException later instead.
            raltefen_runtime_blue_create_model_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_blue_create_model"),
                typeof (raltefen_runtime_blue_create_model_delegate)) as raltefen_runtime_blue_create_model_delegate;
            raltefen_runtime_blue_rename_model_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_blue_rename_model"),
                typeof (raltefen_runtime_blue_rename_model_delegate)) as raltefen_runtime_blue_rename_model_delegate;
            raltefen_runtime_blue_remove_model_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_blue_remove_model"),
                typeof (raltefen_runtime_blue_remove_model_delegate)) as raltefen_runtime_blue_remove_model_delegate;
            raltefen_runtime_blue_list_models_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_blue_list_models"),
                typeof (raltefen_runtime_blue_list_models_delegate)) as raltefen_runtime_blue_list_models_delegate;
            raltefen_runtime_blue_export_model_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_blue_export_model"),
                typeof (raltefen_runtime_blue_export_model_delegate)) as raltefen_runtime_blue_export_model_delegate;
            raltefen_runtime_blue_import_model_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_blue_import_model"),
                typeof (raltefen_runtime_blue_import_model_delegate)) as raltefen_runtime_blue_import_model_delegate;
            // The node and region bindings that follow each resolve their own export; binding one
            // gives no guarantee about the others.
            raltefen_runtime_model_add_node_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_model_add_node"),
                typeof (raltefen_runtime_model_add_node_delegate)) as raltefen_runtime_model_add_node_delegate;
            raltefen_runtime_model_remove_node_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_model_remove_node"),
                typeof (raltefen_runtime_model_remove_node_delegate)) as raltefen_runtime_model_remove_node_delegate;
            raltefen_runtime_model_list_nodes_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_model_list_nodes"),
                typeof (raltefen_runtime_model_list_nodes_delegate)) as raltefen_runtime_model_list_nodes_delegate;
            raltefen_runtime_layout_model_list_regions_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_layout_model_list_regions"),
                typeof (raltefen_runtime_layout_model_list_regions_delegate)) as raltefen_runtime_layout_model_list_regions_delegate;
            raltefen_runtime_layout_model_add_region_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_layout_model_add_region"),
                typeof (raltefen_runtime_layout_model_add_region_delegate)) as raltefen_runtime_layout_model_add_region_delegate;
            raltefen_runtime_layout_model_remove_region_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_layout_model_remove_region"),
                typeof (raltefen_runtime_layout_model_remove_region_delegate)) as raltefen_runtime_layout_model_remove_region_delegate;
            // Sample bindings start here. Each is looked up on its own, so the order of these
            // statements matters only for how far binding gets when a lookup fails.
            raltefen_runtime_create_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_create_sample"),
                typeof (raltefen_runtime_create_sample_delegate)) as raltefen_runtime_create_sample_delegate;
            raltefen_runtime_create_batched_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_create_batched_sample"),
                typeof (raltefen_runtime_create_batched_sample_delegate)) as raltefen_runtime_create_batched_sample_delegate;
            raltefen_runtime_init_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_init_sample"),
                typeof (raltefen_runtime_init_sample_delegate)) as raltefen_runtime_init_sample_delegate;
            raltefen_runtime_sample_add_image_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_sample_add_image"),
                typeof (raltefen_runtime_sample_add_image_delegate)) as raltefen_runtime_sample_add_image_delegate;
            raltefen_runtime_batched_sample_add_image_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_batched_sample_add_image"),
                typeof (raltefen_runtime_batched_sample_add_image_delegate)) as raltefen_runtime_batched_sample_add_image_delegate;
            raltefen_runtime_sample_process_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_sample_process"),
                typeof (raltefen_runtime_sample_process_delegate)) as raltefen_runtime_sample_process_delegate;
            raltefen_runtime_batched_sample_process_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_batched_sample_process"),
                typeof (raltefen_runtime_batched_sample_process_delegate)) as raltefen_runtime_batched_sample_process_delegate;
            // Bound by name like the rest; its delegate takes view_key rather than sample_name,
            // matching the wrapper that forwards to it.
            raltefen_runtime_sample_get_image_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_sample_get_image"),
                typeof (raltefen_runtime_sample_get_image_delegate)) as raltefen_runtime_sample_get_image_delegate;
            raltefen_runtime_free_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_free_sample"),
                typeof (raltefen_runtime_free_sample_delegate)) as raltefen_runtime_free_sample_delegate;
            raltefen_runtime_free_batched_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_free_batched_sample"),
                typeof (raltefen_runtime_free_batched_sample_delegate)) as raltefen_runtime_free_batched_sample_delegate;
            raltefen_runtime_get_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_get_sample"),
                typeof (raltefen_runtime_get_sample_delegate)) as raltefen_runtime_get_sample_delegate;
            raltefen_runtime_get_batched_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_get_batched_sample"),
                typeof (raltefen_runtime_get_batched_sample_delegate)) as raltefen_runtime_get_batched_sample_delegate;
            raltefen_runtime_get_sample_json_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_get_sample_json"),
                typeof (raltefen_runtime_get_sample_json_delegate)) as raltefen_runtime_get_sample_json_delegate;
            raltefen_runtime_list_samples_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_list_samples"),
                typeof (raltefen_runtime_list_samples_delegate)) as raltefen_runtime_list_samples_delegate;
            // The process delegate takes eight arguments; if its type and the native export
            // disagree in count or size, an x86 process is left with the stack misaligned after
            // the call rather than failing here.
            raltefen_runtime_process_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_process"),
                typeof (raltefen_runtime_process_delegate)) as raltefen_runtime_process_delegate;
            raltefen_runtime_process_sample_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_process_sample"),
                typeof (raltefen_runtime_process_sample_delegate)) as raltefen_runtime_process_sample_delegate;
            raltefen_runtime_get_overlay_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_get_overlay"),
                typeof (raltefen_runtime_get_overlay_delegate)) as raltefen_runtime_get_overlay_delegate;
            raltefen_runtime_get_image_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_get_image"),
                typeof (raltefen_runtime_get_image_delegate)) as raltefen_runtime_get_image_delegate;
            // Last binding. Calling InitFunctionPointers again reruns the base initialization and
            // replaces every field with a new delegate resolved against the current Handle.
            raltefen_runtime_sample_get_overlay_func =
                Marshal.GetDelegateForFunctionPointer(
                BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_runtime_sample_get_overlay"),
                typeof (raltefen_runtime_sample_get_overlay_delegate)) as raltefen_runtime_sample_get_overlay_delegate;

        }
        #endregion
    }    
}
