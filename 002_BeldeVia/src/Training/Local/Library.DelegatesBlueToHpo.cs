/*
 * Declares the delegate types that the training part of Library uses to call native
 * raltefen_training functions, plus two public callback shapes. Each native signature passes text
 * as string through the custom marshaler named BeldeVia.UTF8Marshaler, numbers as plain values and
 * caller-owned memory as raw IntPtr, and returns a uint unchanged to the caller. Most of them name
 * their target by workspace, stream and tool name in that order. Arguments reach native code by
 * position only, so order and widths must match the native side exactly. The types hold no state;
 * other partial files of Library are what use them.
 */
using System;
using System.Runtime.InteropServices;

#region namespaces

// ReSharper disable JoinDeclarationAndInitializer
// ReSharper disable ExceptionNotDocumentedOptional
// ReSharper disable ExceptionNotDocumented
// ReSharper disable CheckNamespace
// ReSharper disable RedundantBaseQualifier 

#endregion namespaces

namespace BeldeVia.Training.Local
{
    internal partial class Library : BeldeVia.Local.Library
    {

        #region Callback Definitions

        /// <summary>
        /// Public callback shape taking and returning nothing. Library is internal, so code outside
        /// this assembly cannot name the type. If an instance is handed to native code, it must
        /// stay referenced for as long as native code may call it, because the garbage collector
        /// does not track references held on the native side.
        /// </summary>
        public delegate void callback_after_save_delegate();

        /// <summary>
        /// Public callback shape returning bool. If native code calls it through a function
        /// pointer, the bool return is marshaled by default as a 4-byte Win32 BOOL, where zero is
        /// false. The same keep-alive rule as for the other callback applies to any instance given
        /// to native code.
        /// </summary>
        public delegate bool callback_train_cancelled_delegate();

        #endregion Callback Definitions


        #region Native Signatures

        /// <summary>
        /// Signature taking five marshaled strings followed by four doubles, pos_x, pos_y, angle
        /// and width. No UnmanagedFunctionPointer attribute is given on this or any delegate here,
        /// so the runtime's default platform calling convention applies. The MarshalType string is
        /// resolved by name at run time, so renaming or moving that marshaler type makes every call
        /// fail when it runs rather than when it compiles.
        /// </summary>
        private delegate uint raltefen_training_blue_add_feature_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_id,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string id,
            double pos_x,
            double pos_y,
            double angle,
            double width
        );

        /// <summary>
        /// Signature taking four strings, workspace, stream, tool and model name, and nothing else.
        /// It has the same shape as the remove_model signature below, but the two are distinct
        /// delegate types, so an instance of one cannot be assigned to the other.
        /// </summary>
        private delegate uint raltefen_training_blue_add_model_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name
        );

        /// <summary>
        /// Signature like add_model with one extra trailing uint, model_type. The uint goes over as
        /// a raw 32-bit value with no range check on the managed side, so whichever values are
        /// valid is decided by native code.
        /// </summary>
        private delegate uint raltefen_training_blue_create_model_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
            uint model_type
        );

        /// <summary>
        /// Signature taking four model-addressing strings and a raw IntPtr buffer. The pointer
        /// passes through unmarshaled, so the caller alone decides what memory it refers to and
        /// must keep that memory valid until the call returns.
        /// </summary>
        private delegate uint raltefen_training_blue_export_model_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
            IntPtr buffer
        );

        /// <summary>
        /// Signature identical in layout to export_model: four strings and an IntPtr buffer. As
        /// with every IntPtr here, no marshaler copies or frees the pointed-to memory, so its
        /// allocation and release stay with the caller.
        /// </summary>
        private delegate uint raltefen_training_blue_import_model_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
            IntPtr buffer
        );

        /// <summary>
        /// Signature taking the workspace, stream and tool strings plus an IntPtr res_buffer, with
        /// no model name. The result area is reached only through that pointer; the managed side
        /// gets back nothing but the uint.
        /// </summary>
        private delegate uint raltefen_training_blue_list_models_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            IntPtr res_buffer
        );

        /// <summary>
        /// Signature taking workspace, stream, tool and view_id strings, then two uint values,
        /// labeled and feature_idx. Here feature_idx is unsigned, while the set_feature signatures
        /// take it as int, so callers converting between the two must cast explicitly.
        /// </summary>
        private delegate uint raltefen_training_blue_remove_feature_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_id,
            uint labeled,
            uint feature_idx
        );

        /// <summary>
        /// Signature taking the four model-addressing strings. It shares its layout with add_model,
        /// so passing arguments in the wrong order would compile and still reach native code with
        /// names swapped.
        /// </summary>
        private delegate uint raltefen_training_blue_remove_model_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name
        );

        /// <summary>
        /// Signature taking five strings, the last two being model_name and new_name. All five go
        /// through the UTF-8 marshaler, so each one is converted separately on every call.
        /// </summary>
        private delegate uint raltefen_training_blue_rename_model_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string model_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string new_name
        );

        /// <summary>
        /// Signature mixing types: four strings, then an int feature_idx, then an id string, then
        /// four doubles. The string after the integer is easy to misplace, and since positions
        /// decide meaning, a swapped id and view_id would compile without complaint.
        /// </summary>
        private delegate uint raltefen_training_blue_set_feature_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_id,
            int feature_idx,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string id,
            double pos_x,
            double pos_y,
            double angle,
            double width
        );

        /// <summary>
        /// Signature equal to set_feature with one extra trailing double, height. Because the two
        /// delegate types differ only in that last argument, binding a native function to the wrong
        /// one shifts or drops a double on the native stack rather than raising a managed error.
        /// </summary>
        private delegate uint raltefen_training_blue_set_feature_rect_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_id,
            int feature_idx,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string id,
            double pos_x,
            double pos_y,
            double angle,
            double width,
            double height
        );

        /// <summary>
        /// Signature taking the workspace, stream and tool strings and an Int32 num_classes. Int32
        /// is the same type as int, so this is a signed 32-bit value; the computed size comes back
        /// only as the uint return.
        /// </summary>
        private delegate uint raltefen_training_calculate_max_buffer_size_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name, Int32 num_classes
        );

        /// <summary>
        /// Signature taking just the workspace, stream and tool strings. Several others here share
        /// this exact shape, such as train_similarity and the hpo interrupt, pause and resume
        /// signatures, yet each remains its own delegate type.
        /// </summary>
        private delegate uint raltefen_training_clear_backup_loss_graph_data_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name
        );

        /// <summary>
        /// Signature taking a workspace name and a uint discard_auto_save. The flag is a uint
        /// rather than bool, so no bool marshaling applies and the caller passes the integer value
        /// directly.
        /// </summary>
        private delegate uint raltefen_training_close_workspace_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            uint discard_auto_save
        );

        /// <summary>
        /// Signature addressed by workspace, stream and sample name, without a tool name, unlike
        /// most signatures here. Its layout matches free_sample below.
        /// </summary>
        private delegate uint raltefen_training_create_sample_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name
        );

        /// <summary>
        /// Signature taking only two strings, the workspace name and workspace_path. Both are
        /// converted to UTF-8 by the custom marshaler, so paths containing non-ASCII characters
        /// still travel as text rather than being narrowed to an ANSI code page.
        /// </summary>
        private delegate uint raltefen_training_create_workspace_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_path
        );

        /// <summary>
        /// Signature taking four strings, the last being filter, then a double count. The count is
        /// declared double, not an integer type, so callers pass a floating-point value.
        /// </summary>
        private delegate uint raltefen_training_database_select_training_set_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter, double count
        );

        /// <summary>
        /// Signature identical in layout to select_training_set, with a filter string and a double
        /// count. The two types are kept separate, so each native entry point is bound through its
        /// own delegate type.
        /// </summary>
        private delegate uint raltefen_training_database_select_validation_set_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter, double count
        );

        /// <summary>
        /// Signature taking three addressing strings, a uint artifact_type and a file_name string.
        /// Unlike export_artifact_to_file, the uint sits before the file name, so the two
        /// signatures cannot share argument order.
        /// </summary>
        private delegate uint raltefen_training_export_artifact_to_file_by_type_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            uint artifact_type, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string file_name
        );

        /// <summary>
        /// Signature taking the three addressing strings and a file_name. It differs from the
        /// by-type variant above only in lacking the uint artifact_type.
        /// </summary>
        private delegate uint raltefen_training_export_artifact_to_file_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string file_name
        );

        /// <summary>
        /// Signature taking the three addressing strings and an IntPtr training_artifact. Output
        /// goes through that raw pointer, so the caller owns the memory it refers to.
        /// </summary>
        private delegate uint raltefen_training_export_artifact_to_memory_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            IntPtr training_artifact
        );

        /// <summary>
        /// Signature taking three strings: workspace name, path and export_option. It extends the
        /// next signature with the trailing option string.
        /// </summary>
        private delegate uint raltefen_training_export_runtime_workspace_to_file2_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_path,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string export_option
        );

        /// <summary>
        /// Signature taking a workspace name and path only. Because delegate types are matched by
        /// identity, not shape, this and the variant with export_option cannot be used in each
        /// other's place.
        /// </summary>
        private delegate uint raltefen_training_export_runtime_workspace_to_file_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_path
        );

        /// <summary>
        /// Signature taking a workspace name, an IntPtr workspace_data and then an export_option
        /// string. The pointer sits in the middle here, before the option, unlike the file variant,
        /// where the option directly follows the path.
        /// </summary>
        private delegate uint raltefen_training_export_runtime_workspace_to_memory2_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            IntPtr workspace_data, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string export_option
        );

        /// <summary>
        /// Signature taking a workspace name and an IntPtr workspace_data, the base form of the
        /// memory export with no option string.
        /// </summary>
        private delegate uint raltefen_training_export_runtime_workspace_to_memory_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            IntPtr workspace_data
        );

        /// <summary>
        /// Signature taking a workspace name, a path and an int with_images. The flag is a plain
        /// signed 32-bit int, not bool, so it travels as an integer with no conversion.
        /// </summary>
        private delegate uint raltefen_training_export_workspace_to_file_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_path, int with_images
        );

        /// <summary>
        /// Signature taking a workspace name, an int with_images and then an IntPtr workspace_data.
        /// The flag comes before the pointer, while the file variant ends with it, so callers must
        /// follow each signature's own order.
        /// </summary>
        private delegate uint raltefen_training_export_workspace_to_memory_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            int with_images, IntPtr workspace_data
        );

        /// <summary>
        /// Signature addressed by workspace, stream and sample name, the same layout as
        /// create_sample. An instance of either type cannot be assigned to a variable of the other.
        /// </summary>
        private delegate uint raltefen_training_free_sample_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name
        );

        /// <summary>
        /// Signature taking three addressing strings, two uint values, is_realtime and last_idx,
        /// and an IntPtr loss_graph_data. Its layout matches the hpo get_train_info signature,
        /// which differs only in the name of the pointer argument.
        /// </summary>
        private delegate uint raltefen_training_get_loss_graph_data_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            uint is_realtime, uint last_idx, IntPtr loss_graph_data
        );

        /// <summary>
        /// Signature taking a single parameter_path string and an IntPtr parameter_value, with no
        /// workspace name. The value is reached only through the caller-supplied pointer.
        /// </summary>
        private delegate uint raltefen_training_get_parameter_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter_path,
            IntPtr parameter_value
        );

        /// <summary>
        /// Signature taking workspace, stream and sample name plus an IntPtr buffer. As elsewhere,
        /// the buffer pointer is passed unmarshaled, so the caller keeps it valid for the call.
        /// </summary>
        private delegate uint raltefen_training_get_sample_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string sample_name,
            IntPtr buffer
        );

        /// <summary>
        /// Signature taking a trained_model_path string and an IntPtr trained_model_info, addressed
        /// by path instead of workspace, stream and tool names.
        /// </summary>
        private delegate uint raltefen_training_get_trained_model_info_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string trained_model_path,
            IntPtr trained_model_info
        );

        /// <summary>
        /// Signature that names its first argument ws_name rather than workspace_name; only
        /// positions reach native code, so the name has no effect on the call. It takes four
        /// strings, a double threshold and a trailing allowed_tags string.
        /// </summary>
        private delegate uint raltefen_training_green_heatmap_to_labels_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string ws_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string red_tool_name,
            double threshold,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string allowed_tags
        );

        /// <summary>
        /// Signature taking ws_name, stream, tool and a filter string. Its layout matches
        /// update_unknown_views, but the two are distinct delegate types.
        /// </summary>
        private delegate uint raltefen_training_green_database_set_similarity_reference_views_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string ws_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter
        );

        /// <summary>
        /// Signature taking only ws_name, stream and tool strings, the same shape as
        /// clear_backup_loss_graph_data and the hpo control signatures.
        /// </summary>
        private delegate uint raltefen_training_green_train_similarity_model_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string ws_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name
        );

        /// <summary>
        /// Signature taking four strings ending in view_key, a double threshold and an IntPtr
        /// output_polygons. Output goes through that raw pointer, whose memory the caller owns.
        /// </summary>
        private delegate uint raltefen_training_green_heatmap_to_polygons_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string ws_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string view_key,
            double threshold, IntPtr output_polygons
        );

        /// <summary>
        /// Signature taking five strings, the last two being filter and val, then a uint mode. The
        /// mode goes over as a raw 32-bit value, so the valid values are whatever the native code
        /// accepts.
        /// </summary>
        private delegate uint raltefen_training_green_tag_views_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string val,
            uint mode
        );

        /// <summary>
        /// Signature taking workspace, stream, tool and filter strings. Unlike the other green
        /// signatures, it names its first argument workspace_name, which makes no difference to the
        /// call.
        /// </summary>
        private delegate uint raltefen_training_green_update_unknown_views_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string filter
        );

        /// <summary>
        /// Signature taking four strings ending in parameter, and an IntPtr val that receives the
        /// result. The matching set signature below instead passes the value as a fifth string.
        /// </summary>
        private delegate uint raltefen_training_hpo_get_parameter_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter,
            IntPtr val
        );

        /// <summary>
        /// Signature taking three addressing strings, two uint values, is_realtime and last_idx,
        /// and an IntPtr train_info, the same layout as get_loss_graph_data.
        /// </summary>
        private delegate uint raltefen_training_hpo_get_train_info_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            uint is_realtime, uint last_idx, IntPtr train_info
        );

        /// <summary>
        /// Signature taking only the workspace, stream and tool strings. It shares that shape with
        /// the pause and resume signatures that follow.
        /// </summary>
        private delegate uint raltefen_training_hpo_interrupt_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name
        );

        /// <summary>
        /// Signature with the three addressing strings only, identical in layout to the interrupt
        /// and resume signatures.
        /// </summary>
        private delegate uint raltefen_training_hpo_pause_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name
        );

        /// <summary>
        /// Signature with the three addressing strings only. Each of the three hpo control
        /// delegates is its own type, so each must be bound to its own native function.
        /// </summary>
        private delegate uint raltefen_training_hpo_resume_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name
        );

        /// <summary>
        /// Signature taking five strings, the value passed as text in val, while the get signature
        /// returns its value through an IntPtr.
        /// </summary>
        private delegate uint raltefen_training_hpo_set_parameter_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string parameter,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string val
        );

        /// <summary>
        /// Signature taking three addressing strings, then uint top_K, double stop_score and uint
        /// timeout, then options and gpu_list strings. These last two strings come after the
        /// numbers, so the argument order has to match that layout.
        /// </summary>
        private delegate uint raltefen_training_hpo_train_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string tool_name,
            uint top_K, double stop_score, uint timeout,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string options,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BeldeVia.UTF8Marshaler")] string gpu_list
        );

        #endregion Native Signatures
    }
}
