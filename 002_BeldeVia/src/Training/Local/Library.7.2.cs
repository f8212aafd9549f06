/*
 * Declares delegate types that describe unmanaged function signatures for workspace version and
 * stream operations, as part of the partial Library class. Every delegate returns a uint and sends
 * each string argument through UTF8Marshaler, so managed strings cross the boundary as UTF-8.
 * Integer and pointer arguments carry no marshaler and pass as plain values.
 */
using System;
using System.Runtime.InteropServices;

using BeldeVia.Training;

namespace BeldeVia.Training.Local
{
    internal partial class Library : BeldeVia.Local.Library
    {
        /// <summary>
        /// Takes only the workspace name; no version number is passed, unlike the later-version
        /// variant.
        /// </summary>
        private delegate uint raltefen_training_workspace_delete_current_version_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name
        );

        /// <summary>
        /// The version travels as a 32-bit signed int after the UTF-8 workspace name.
        /// </summary>
        private delegate uint raltefen_training_workspace_delete_later_version_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
            int version
        );

        /// <summary>
        /// streams is a raw IntPtr with no marshaler, so the caller must supply an address the
        /// callee can use; only workspace_name is converted.
        /// </summary>
        private delegate uint raltefen_training_workspace_list_streams_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
            IntPtr streams
        );

        /// <summary>
        /// All three strings share one type, so argument order (workspace, stream, target
        /// workspace) is not checked and must match exactly.
        /// </summary>
        private delegate uint raltefen_training_workspace_move_stream_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string target_workspace_name
        );

        private delegate uint raltefen_training_workspace_remove_stream_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name
        );

        /// <summary>
        /// The current stream name comes before the new one; swapping them would still compile.
        /// </summary>
        private delegate uint raltefen_training_workspace_rename_stream_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string stream_name,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string new_stream_name
        );

        private delegate uint raltefen_training_workspace_save_new_version_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name
        );

        /// <summary>
        /// Same shape as the later-version delete delegate: UTF-8 name followed by an int version.
        /// </summary>
        private delegate uint raltefen_training_workspace_switch_version_delegate
        (
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string workspace_name,
            int version
        );
    }
}
