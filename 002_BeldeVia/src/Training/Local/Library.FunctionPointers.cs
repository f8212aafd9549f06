/*
 * Resolves the training exports of the native engine by name and stores each one as a typed
 * delegate in a static field of the training Library, on top of the runtime bindings the base
 * Library sets up. One method carries the whole flow: after the base binding, each step passes
 * Handle and an export name to GetProcAddressCrossPlatform, hands the address to
 * Marshal.GetDelegateForFunctionPointer with a delegate type, and assigns the result to a field.
 * Field, literal and delegate type share one stem, but only the literal decides which native
 * symbol a field reaches. Handle is the only state the steps share, and no lookup uses another's
 * result, so their order matters only for how far a failing run gets.
 */
namespace BeldeVia.Training.Local
{
    using System.Runtime.InteropServices;

    internal partial class Library : BeldeVia.Local.Library
    {
        /// <summary>
        /// Binds every training entry point to its typed delegate field, so the managed wrappers
        /// can call into the native engine. It must run once, before any of these fields is
        /// invoked. The method is static and marked new, so it hides the base method rather than
        /// overriding it. Calling BeldeVia.Local.Library.InitFunctionPointers by that name only
        /// runs the base bindings and leaves every training field below untouched. Callers that
        /// need the training calls must name this class. Nothing here locks or checks whether
        /// binding already happened. A second call rebinds every field in place. A thread that
        /// reads a field while this runs may see some fields already set and others not yet.
        /// </summary>
        public new static void InitFunctionPointers()
        {
            // The base bindings run first so the runtime entry points exist before any training
            // entry point does. Every lookup below also reads BeldeVia.Local.Library.Handle, so
            // this call must stay ahead of the first lookup. Moving it lower would run the lookups
            // against whatever Handle holds before base initialisation.
            BeldeVia.Local.Library.InitFunctionPointers();

            // First training binding. If the lookup hands back a zero address,
            // Marshal.GetDelegateForFunctionPointer throws ArgumentNullException. The method then
            // stops here, and every field below keeps whatever it held before this call. The as
            // cast converts the returned Delegate to the field's type, and because the same type
            // goes into typeof, the field receives that delegate.
            raltefen_training_list_workspaces_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_list_workspaces"), typeof(raltefen_training_list_workspaces_delegate)) as raltefen_training_list_workspaces_delegate;

            // Each binding keeps three names in step: the field, the export string and the
            // delegate type. Changing the string alone points the field at another native symbol
            // while keeping this delegate's signature. On a first run, a field left unassigned by
            // an earlier throw stays null, and invoking a null delegate field throws
            // NullReferenceException.
            raltefen_training_create_workspace_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_create_workspace"), typeof(raltefen_training_create_workspace_delegate)) as raltefen_training_create_workspace_delegate;

            // The save binding and its 2 variant below resolve two separate symbols. A wrapper
            // picks one by choosing a field, and that choice fixes which native signature its
            // arguments are marshalled against.
            raltefen_training_save_workspace_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_save_workspace"), typeof(raltefen_training_save_workspace_delegate)) as raltefen_training_save_workspace_delegate;

            // A separate export from the plain save entry, with its own delegate type, so the two
            // can take different parameters. Marshal checks nothing against the native signature.
            // If this delegate's parameter list or calling convention attribute differs from the
            // export's, calls through the field pass wrong arguments or unbalance the stack.
            raltefen_training_save_workspace2_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_save_workspace2"), typeof(raltefen_training_save_workspace2_delegate)) as raltefen_training_save_workspace2_delegate;

            // Open and close resolve independently of each other. If either lookup returns a zero
            // address, the method stops at that lookup, and the fields above it have already been
            // assigned.
            raltefen_training_open_workspace_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_open_workspace"), typeof(raltefen_training_open_workspace_delegate)) as raltefen_training_open_workspace_delegate;

            // Last of the six workspace lifecycle entries. A wrapper that only opens and closes
            // workspaces needs the lookups up to here to have succeeded, not the rest of the list.
            raltefen_training_close_workspace_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_close_workspace"), typeof(raltefen_training_close_workspace_delegate)) as raltefen_training_close_workspace_delegate;

            // File and memory forms are distinct exports with distinct delegate types, because one
            // field can hold only one signature. GetDelegateForFunctionPointer also rejects
            // generic delegate types with ArgumentException, so each export needs its own
            // non-generic delegate type.
            raltefen_training_import_workspace_from_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_import_workspace_from_file"), typeof(raltefen_training_import_workspace_from_file_delegate)) as raltefen_training_import_workspace_from_file_delegate;

            // The memory import is resolved the same way as the file form. How a managed buffer is
            // passed for the call is set by this delegate type's parameter declarations, not by
            // this binding.
            raltefen_training_import_workspace_from_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_import_workspace_from_memory"), typeof(raltefen_training_import_workspace_from_memory_delegate)) as raltefen_training_import_workspace_from_memory_delegate;

            // Export to file is the file import's counterpart by name but a separate symbol.
            // Import and export can therefore be present or absent in the loaded library
            // independently.
            raltefen_training_export_workspace_to_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_workspace_to_file"), typeof(raltefen_training_export_workspace_to_file_delegate)) as raltefen_training_export_workspace_to_file_delegate;

            // Binds only the entry point. Whatever buffer handling the calls through this field
            // need happens in those callers, and nothing in this method allocates or frees memory.
            raltefen_training_export_workspace_to_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_workspace_to_memory"), typeof(raltefen_training_export_workspace_to_memory_delegate)) as raltefen_training_export_workspace_to_memory_delegate;

            // Runtime workspace exports form a group of four: file and memory, each with a 2
            // variant. All four are looked up even if a caller only ever uses one of them.
            raltefen_training_export_runtime_workspace_to_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_runtime_workspace_to_file"), typeof(raltefen_training_export_runtime_workspace_to_file_delegate)) as raltefen_training_export_runtime_workspace_to_file_delegate;

            // Memory form of the runtime export. It shares no delegate type with the plain
            // workspace memory export, so the two signatures may differ.
            raltefen_training_export_runtime_workspace_to_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_runtime_workspace_to_memory"), typeof(raltefen_training_export_runtime_workspace_to_memory_delegate)) as raltefen_training_export_runtime_workspace_to_memory_delegate;

            // The 2 variant of the runtime file export has its own delegate type. Swapping this
            // field with the plain runtime file field in a wrapper would marshal arguments against
            // the wrong signature.
            raltefen_training_export_runtime_workspace_to_file2_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_runtime_workspace_to_file2"), typeof(raltefen_training_export_runtime_workspace_to_file2_delegate)) as raltefen_training_export_runtime_workspace_to_file2_delegate;

            // Last of the runtime group. The four names differ only in a suffix, so a typo that
            // turns one literal into a sibling's name binds that sibling export under the wrong
            // delegate type, with no error at this line.
            raltefen_training_export_runtime_workspace_to_memory2_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_runtime_workspace_to_memory2"), typeof(raltefen_training_export_runtime_workspace_to_memory2_delegate)) as raltefen_training_export_runtime_workspace_to_memory2_delegate;

            // Stream entries on a workspace start here: add, list, clone, rename, move and remove.
            // They carry the workspace_ prefix, unlike the stream_ entries further down, and are
            // separate exports from those.
            raltefen_training_workspace_add_stream_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_add_stream"), typeof(raltefen_training_workspace_add_stream_delegate)) as raltefen_training_workspace_add_stream_delegate;

            // The delegate type, not this line, declares how data passes between the native list
            // call and managed code. If the library behind Handle were unloaded, this field would
            // still hold the old address, and calling it would jump into unmapped memory.
            raltefen_training_workspace_list_streams_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_list_streams"), typeof(raltefen_training_workspace_list_streams_delegate)) as raltefen_training_workspace_list_streams_delegate;

            // Clone, rename and move are three separate lookups with three separate delegate
            // types. None of them reuses another's field or address.
            raltefen_training_workspace_clone_stream_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_clone_stream"), typeof(raltefen_training_workspace_clone_stream_delegate)) as raltefen_training_workspace_clone_stream_delegate;

            // workspace_rename_stream is distinct from stream_rename_images and stream_rename_tool
            // further down, which resolve their own exports.
            raltefen_training_workspace_rename_stream_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_rename_stream"), typeof(raltefen_training_workspace_rename_stream_delegate)) as raltefen_training_workspace_rename_stream_delegate;

            // Besides Handle, the string is the only key the lookup receives, so the literal must
            // match the export name character for character.
            raltefen_training_workspace_move_stream_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_move_stream"), typeof(raltefen_training_workspace_move_stream_delegate)) as raltefen_training_workspace_move_stream_delegate;

            // Last stream entry of the workspace group. If this lookup yields a zero address, the
            // exception stops the method before the parameter bindings below are reached.
            raltefen_training_workspace_remove_stream_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_remove_stream"), typeof(raltefen_training_workspace_remove_stream_delegate)) as raltefen_training_workspace_remove_stream_delegate;

            // Unprefixed parameter access: get, set and list. Separate parameter exports exist
            // under tool_ and hpo_ further down, and this field binds the form with neither
            // prefix.
            raltefen_training_get_parameter_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_get_parameter"), typeof(raltefen_training_get_parameter_delegate)) as raltefen_training_get_parameter_delegate;

            // The setter pairs with the getter above by name only. Each resolves to its own
            // address, so a wrapper that reads and then writes a value calls two distinct native
            // functions.
            raltefen_training_set_parameter_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_set_parameter"), typeof(raltefen_training_set_parameter_delegate)) as raltefen_training_set_parameter_delegate;

            // Two list_parameters exports are bound in this method: this unprefixed one and
            // tool_list_parameters further down.
            raltefen_training_list_parameters_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_list_parameters"), typeof(raltefen_training_list_parameters_delegate)) as raltefen_training_list_parameters_delegate;

            // Four version entries are bound together: save_new_version, delete_current_version,
            // delete_later_version and switch_version. Each is a separate export with its own
            // delegate type.
            raltefen_training_workspace_save_new_version_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_save_new_version"), typeof(raltefen_training_workspace_save_new_version_delegate)) as raltefen_training_workspace_save_new_version_delegate;

            // delete_current_version and delete_later_version differ by one word in the literal,
            // and that word alone decides which native function the field calls.
            raltefen_training_workspace_delete_current_version_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_delete_current_version"), typeof(raltefen_training_workspace_delete_current_version_delegate)) as raltefen_training_workspace_delete_current_version_delegate;

            // If a wrapper swapped this field with its sibling, the call would still compile
            // whenever both delegate types share a signature, and the other export would run.
            raltefen_training_workspace_delete_later_version_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_delete_later_version"), typeof(raltefen_training_workspace_delete_later_version_delegate)) as raltefen_training_workspace_delete_later_version_delegate;

            // Last of the workspace_ version entries. The stream_ prefixed exports begin with the
            // next binding.
            raltefen_training_workspace_switch_version_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_workspace_switch_version"), typeof(raltefen_training_workspace_switch_version_delegate)) as raltefen_training_workspace_switch_version_delegate;

            // First stream_ entry. The stream_ group runs to set_sample_title, and later gains
            // process_sample and the product-set entries, which sit apart from the rest of this
            // block.
            raltefen_training_stream_sample_mode_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_sample_mode"), typeof(raltefen_training_stream_sample_mode_delegate)) as raltefen_training_stream_sample_mode_delegate;

            // Set membership changes go through two exports, add_samples_to_set and
            // remove_samples_from_set. The product-set versions at the end of the method are
            // separate symbols with their own delegate types.
            raltefen_training_stream_add_samples_to_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_add_samples_to_set"), typeof(raltefen_training_stream_add_samples_to_set_delegate)) as raltefen_training_stream_add_samples_to_set_delegate;

            // Pairs with the add binding above by name. The product-set removal at the end uses a
            // longer literal and never shares this field.
            raltefen_training_stream_remove_samples_from_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_remove_samples_from_set"), typeof(raltefen_training_stream_remove_samples_from_set_delegate)) as raltefen_training_stream_remove_samples_from_set_delegate;

            // stream_change_product_set_color at the end and tool_set_class_color further down are
            // different exports from this set colour entry.
            raltefen_training_stream_change_set_color_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_change_set_color"), typeof(raltefen_training_stream_change_set_color_delegate)) as raltefen_training_stream_change_set_color_delegate;

            // stream_remove_images resolves separately from stream_rename_images below. The two
            // share the stream_ prefix but nothing else in their binding.
            raltefen_training_stream_remove_images_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_remove_images"), typeof(raltefen_training_stream_remove_images_delegate)) as raltefen_training_stream_remove_images_delegate;

            // A sample-image export is bound for streams here and for tools as
            // tool_get_sample_image later. Each field reaches only its own export.
            raltefen_training_stream_get_sample_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_get_sample_image"), typeof(raltefen_training_stream_get_sample_image_delegate)) as raltefen_training_stream_get_sample_image_delegate;

            // Three get_image exports are bound: the stream, tool and sample forms, and this is
            // the stream form. The delegate type decides what the managed side passes and
            // receives.
            raltefen_training_stream_get_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_get_image"), typeof(raltefen_training_stream_get_image_delegate)) as raltefen_training_stream_get_image_delegate;

            // Renaming images is bound separately from renaming tools and streams. The three
            // rename literals differ in their other words, and those words select the export.
            raltefen_training_stream_rename_images_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_rename_images"), typeof(raltefen_training_stream_rename_images_delegate)) as raltefen_training_stream_rename_images_delegate;

            // Tool listing on a stream. tool_list_database and tool_list_parameters later are
            // separate exports despite the shared list wording.
            raltefen_training_stream_list_tools_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_list_tools"), typeof(raltefen_training_stream_list_tools_delegate)) as raltefen_training_stream_list_tools_delegate;

            // Four stream image-adding exports follow: add_image_to_database,
            // add_image_from_memory, add_image and add_encoded_image. Each gets its own field, so
            // a wrapper picks the variant by field, not by argument type.
            raltefen_training_stream_add_image_to_database_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_add_image_to_database"), typeof(raltefen_training_stream_add_image_to_database_delegate)) as raltefen_training_stream_add_image_to_database_delegate;

            // The from_memory form has its own delegate type. How the image buffer crosses into
            // native code is fixed by that type's declaration.
            raltefen_training_stream_add_image_from_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_add_image_from_memory"), typeof(raltefen_training_stream_add_image_from_memory_delegate)) as raltefen_training_stream_add_image_from_memory_delegate;

            // Plain add_image is the shortest of the four names. A literal that loses the suffix
            // of another variant binds to this export instead, with no error at that line.
            raltefen_training_stream_add_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_add_image"), typeof(raltefen_training_stream_add_image_delegate)) as raltefen_training_stream_add_image_delegate;

            // Last of the four image-adding variants. sample_add_image further down is a separate
            // export.
            raltefen_training_stream_add_encoded_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_add_encoded_image"), typeof(raltefen_training_stream_add_encoded_image_delegate)) as raltefen_training_stream_add_encoded_image_delegate;

            // Stream tool entries: add, remove, rename, clone and move. Each operation is its own
            // export, looked up in the order written.
            raltefen_training_stream_add_tool_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_add_tool"), typeof(raltefen_training_stream_add_tool_delegate)) as raltefen_training_stream_add_tool_delegate;

            // stream_remove_tool and workspace_remove_stream are different exports. The words
            // after the prefix, and their order, select which one this field reaches.
            raltefen_training_stream_remove_tool_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_remove_tool"), typeof(raltefen_training_stream_remove_tool_delegate)) as raltefen_training_stream_remove_tool_delegate;

            // tool_rename_class further down carries the tool_ prefix and is a separate symbol
            // from this stream entry.
            raltefen_training_stream_rename_tool_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_rename_tool"), typeof(raltefen_training_stream_rename_tool_delegate)) as raltefen_training_stream_rename_tool_delegate;

            // Mirrors workspace_clone_stream in form but resolves a different export and delegate
            // type.
            raltefen_training_stream_clone_tool_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_clone_tool"), typeof(raltefen_training_stream_clone_tool_delegate)) as raltefen_training_stream_clone_tool_delegate;

            // workspace_move_stream earlier is the only other move export bound in this method.
            raltefen_training_stream_move_tool_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_move_tool"), typeof(raltefen_training_stream_move_tool_delegate)) as raltefen_training_stream_move_tool_delegate;

            // Last of the first stream_ block. The tool_ entries begin after it, and if this
            // lookup throws, none of them are assigned by this run.
            raltefen_training_stream_set_sample_title_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_set_sample_title"), typeof(raltefen_training_stream_set_sample_title_delegate)) as raltefen_training_stream_set_sample_title_delegate;

            // The tool_ group starts with four database entries: list_database, process_database,
            // update_database and update_database_labels.
            raltefen_training_tool_list_database_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_list_database"), typeof(raltefen_training_tool_list_database_delegate)) as raltefen_training_tool_list_database_delegate;

            // process_database is one of several process exports. stream_process_sample,
            // sample_process and process_sample are others, each with its own field.
            raltefen_training_tool_process_database_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_process_database"), typeof(raltefen_training_tool_process_database_delegate)) as raltefen_training_tool_process_database_delegate;

            // update_database and update_database_labels differ only by a suffix. The literal
            // ending in _labels reaches the second, and dropping that suffix would bind the second
            // field to this export.
            raltefen_training_tool_update_database_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_update_database"), typeof(raltefen_training_tool_update_database_delegate)) as raltefen_training_tool_update_database_delegate;

            // Last of the database block. tool_get_database_summary later is another export with
            // database in its name, bound apart from this group.
            raltefen_training_tool_update_database_labels_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_update_database_labels"), typeof(raltefen_training_tool_update_database_labels_delegate)) as raltefen_training_tool_update_database_labels_delegate;

            // Class entries for tools: rename, remove and set colour. Each carries the tool_
            // prefix and is resolved on its own.
            raltefen_training_tool_rename_class_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_rename_class"), typeof(raltefen_training_tool_rename_class_delegate)) as raltefen_training_tool_rename_class_delegate;

            // tool_remove_class is distinct from stream_remove_tool. The order of words in the
            // literal, not just which words appear, selects the export.
            raltefen_training_tool_remove_class_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_remove_class"), typeof(raltefen_training_tool_remove_class_delegate)) as raltefen_training_tool_remove_class_delegate;

            // One of three colour exports, alongside stream_change_set_color and
            // stream_change_product_set_color. Each field binds exactly one of them.
            raltefen_training_tool_set_class_color_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_class_color"), typeof(raltefen_training_tool_set_class_color_delegate)) as raltefen_training_tool_set_class_color_delegate;

            // Bookmark and memo setters are single exports, and no getter for either is bound in
            // this method.
            raltefen_training_tool_set_bookmark_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_bookmark"), typeof(raltefen_training_tool_set_bookmark_delegate)) as raltefen_training_tool_set_bookmark_delegate;

            // The memo setter is the last tool_ setter before the parameter entries. As with the
            // rest, only its address and delegate type are fixed here.
            raltefen_training_tool_set_memo_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_memo"), typeof(raltefen_training_tool_set_memo_delegate)) as raltefen_training_tool_set_memo_delegate;

            // Tool parameter entries: list, set and get. They are separate from the unprefixed
            // parameter exports near the top and from the hpo ones near the end.
            raltefen_training_tool_list_parameters_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_list_parameters"), typeof(raltefen_training_tool_list_parameters_delegate)) as raltefen_training_tool_list_parameters_delegate;

            // Set is bound before get here, the reverse of the unprefixed pair. The order only
            // affects which fields stay unset if a lookup throws.
            raltefen_training_tool_set_parameter_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_parameter"), typeof(raltefen_training_tool_set_parameter_delegate)) as raltefen_training_tool_set_parameter_delegate;

            // Its delegate type is independent of the unprefixed getter's, so the two getters can
            // take different arguments.
            raltefen_training_tool_get_parameter_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_parameter"), typeof(raltefen_training_tool_get_parameter_delegate)) as raltefen_training_tool_get_parameter_delegate;

            // tool_exec_command is bound like its neighbours. Nothing here restricts which
            // arguments later calls pass through it.
            raltefen_training_tool_exec_command_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_exec_command"), typeof(raltefen_training_tool_exec_command_delegate)) as raltefen_training_tool_exec_command_delegate;

            // Numbered train exports are train, train2 and train3, and hpo_train and
            // green_train_similarity_model come later. Each has its own delegate type, so their
            // parameter lists can differ.
            raltefen_training_tool_train_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_train"), typeof(raltefen_training_tool_train_delegate)) as raltefen_training_tool_train_delegate;

            // train2 is looked up separately from train. If its lookup returns zero and the method
            // throws, train is already bound and train3 is not.
            raltefen_training_tool_train2_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_train2"), typeof(raltefen_training_tool_train2_delegate)) as raltefen_training_tool_train2_delegate;

            // train3 is the last numbered train entry. A wrapper must call the field whose
            // delegate matches the arguments it marshals.
            raltefen_training_tool_train3_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_train3"), typeof(raltefen_training_tool_train3_delegate)) as raltefen_training_tool_train3_delegate;

            // tool_reset is a single export, and no other reset entry is bound in this method.
            raltefen_training_tool_reset_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_reset"), typeof(raltefen_training_tool_reset_delegate)) as raltefen_training_tool_reset_delegate;

            // This long literal must match the export character for character. Nothing here checks
            // for near misses.
            raltefen_training_tool_make_target_compatible_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_make_target_compatible"), typeof(raltefen_training_tool_make_target_compatible_delegate)) as raltefen_training_tool_make_target_compatible_delegate;

            // Two interrupt exports sit together, the task form first and then the plain form.
            // hpo_interrupt near the end is a third, separate symbol.
            raltefen_training_tool_interrupt_task_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_interrupt_task"), typeof(raltefen_training_tool_interrupt_task_delegate)) as raltefen_training_tool_interrupt_task_delegate;

            // tool_interrupt is a prefix of tool_interrupt_task. An extra suffix in this literal,
            // or a missing suffix in the task literal, binds the other export without any error.
            raltefen_training_tool_interrupt_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_interrupt"), typeof(raltefen_training_tool_interrupt_delegate)) as raltefen_training_tool_interrupt_delegate;

            // Wait entries mirror the interrupt pair: the plain wait here, then wait_on_task, with
            // hpo_wait near the end as a third export.
            raltefen_training_tool_wait_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_wait"), typeof(raltefen_training_tool_wait_delegate)) as raltefen_training_tool_wait_delegate;

            // wait_on_task has its own delegate type, so the task form and the plain form can
            // differ in parameters even though both names share the tool_wait stem.
            raltefen_training_tool_wait_on_task_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_wait_on_task"), typeof(raltefen_training_tool_wait_on_task_delegate)) as raltefen_training_tool_wait_on_task_delegate;

            // update_parameters sits apart from the parameter trio above and resolves to its own
            // export.
            raltefen_training_tool_update_parameters_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_update_parameters"), typeof(raltefen_training_tool_update_parameters_delegate)) as raltefen_training_tool_update_parameters_delegate;

            // get_status binds a single export. How values cross back to managed code is fixed by
            // its delegate type.
            raltefen_training_tool_get_status_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_status"), typeof(raltefen_training_tool_get_status_delegate)) as raltefen_training_tool_get_status_delegate;

            // Tool import and export by file and memory start here, interleaved with the artifact
            // entries: export to file, export to memory, import from file, the artifact exports,
            // and then import from memory.
            raltefen_training_tool_export_to_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_export_to_file"), typeof(raltefen_training_tool_export_to_file_delegate)) as raltefen_training_tool_export_to_file_delegate;

            // Separate from export_workspace_to_memory and export_artifact_to_memory, which
            // resolve their own addresses.
            raltefen_training_tool_export_to_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_export_to_memory"), typeof(raltefen_training_tool_export_to_memory_delegate)) as raltefen_training_tool_export_to_memory_delegate;

            // The memory counterpart comes only after the three artifact exports. The binding
            // order is free, since no lookup uses another's result.
            raltefen_training_tool_import_from_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_import_from_file"), typeof(raltefen_training_tool_import_from_file_delegate)) as raltefen_training_tool_import_from_file_delegate;

            // Artifact entries: export to file, export to memory and export to file by type, then
            // import from file and from memory after tool_import_from_memory.
            raltefen_training_export_artifact_to_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_artifact_to_file"), typeof(raltefen_training_export_artifact_to_file_delegate)) as raltefen_training_export_artifact_to_file_delegate;

            // Mirrors the file form's name, but each form has its own delegate type, so they need
            // not share parameters.
            raltefen_training_export_artifact_to_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_artifact_to_memory"), typeof(raltefen_training_export_artifact_to_memory_delegate)) as raltefen_training_export_artifact_to_memory_delegate;

            // The by_type variant has no memory counterpart bound in this method. It is the only
            // export here with the _by_type suffix.
            raltefen_training_export_artifact_to_file_by_type_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_export_artifact_to_file_by_type"), typeof(raltefen_training_export_artifact_to_file_by_type_delegate)) as raltefen_training_export_artifact_to_file_by_type_delegate;

            // Bound between the artifact exports and the artifact imports. Moving it next to
            // tool_import_from_file would change nothing but the stopping point of a failing run.
            raltefen_training_tool_import_from_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_import_from_memory"), typeof(raltefen_training_tool_import_from_memory_delegate)) as raltefen_training_tool_import_from_memory_delegate;

            // Artifact imports follow the pattern of the artifact exports: file first, then
            // memory.
            raltefen_training_import_artifact_from_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_import_artifact_from_file"), typeof(raltefen_training_import_artifact_from_file_delegate)) as raltefen_training_import_artifact_from_file_delegate;

            // Last artifact entry. All five artifact fields, three exports and two imports, are
            // assigned once this line runs.
            raltefen_training_import_artifact_from_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_import_artifact_from_memory"), typeof(raltefen_training_import_artifact_from_memory_delegate)) as raltefen_training_import_artifact_from_memory_delegate;

            // Two talmevo model imports, file and memory, bound as separate exports like the other
            // import pairs.
            raltefen_training_import_talmevo_model_from_file_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_import_talmevo_model_from_file"), typeof(raltefen_training_import_talmevo_model_from_file_delegate)) as raltefen_training_import_talmevo_model_from_file_delegate;

            // Memory form of the talmevo import. As with the other memory entries, buffer
            // marshalling is declared on the delegate type.
            raltefen_training_import_talmevo_model_from_memory_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_import_talmevo_model_from_memory"), typeof(raltefen_training_import_talmevo_model_from_memory_delegate)) as raltefen_training_import_talmevo_model_from_memory_delegate;

            // A tool_ export bound apart from the database block above. Where it sits in this list
            // has no runtime meaning.
            raltefen_training_tool_get_database_summary_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_database_summary"), typeof(raltefen_training_tool_get_database_summary_delegate)) as raltefen_training_tool_get_database_summary_delegate;

            // get_marking is a single tool_ getter, and no setter for it is bound in this method.
            raltefen_training_tool_get_marking_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_marking"), typeof(raltefen_training_tool_get_marking_delegate)) as raltefen_training_tool_get_marking_delegate;

            // First roi block: preview, apply preview and discard preview. The other roi entries,
            // for masks, views, export and import, come later in a separate block.
            raltefen_training_roi_preview_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_preview"), typeof(raltefen_training_roi_preview_delegate)) as raltefen_training_roi_preview_delegate;

            // apply_preview and discard_preview are separate exports. A wrapper calls one field or
            // the other, and neither is derived from roi_preview.
            raltefen_training_roi_apply_preview_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_apply_preview"), typeof(raltefen_training_roi_apply_preview_delegate)) as raltefen_training_roi_apply_preview_delegate;

            // Last preview binding. roi_set_mask and the remaining roi entries are resolved
            // further down.
            raltefen_training_roi_discard_preview_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_discard_preview"), typeof(raltefen_training_roi_discard_preview_delegate)) as raltefen_training_roi_discard_preview_delegate;

            // blue feature entries: set_feature, set_feature_rect and remove_feature.
            // blue_add_feature is bound much later, after the green entries, as a separate export.
            raltefen_training_blue_set_feature_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_set_feature"), typeof(raltefen_training_blue_set_feature_delegate)) as raltefen_training_blue_set_feature_delegate;

            // Extends the set_feature name with a suffix, so the two literals select different
            // exports and delegate types.
            raltefen_training_blue_set_feature_rect_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_set_feature_rect"), typeof(raltefen_training_blue_set_feature_rect_delegate)) as raltefen_training_blue_set_feature_rect_delegate;

            // remove_feature resolves to its own address, with no tie to the two setters beyond
            // the shared prefix.
            raltefen_training_blue_remove_feature_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_remove_feature"), typeof(raltefen_training_blue_remove_feature_delegate)) as raltefen_training_blue_remove_feature_delegate;

            // blue model entries: create, rename, remove, list, export and import. blue_add_model
            // later is separate from this create entry.
            raltefen_training_blue_create_model_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_create_model"), typeof(raltefen_training_blue_create_model_delegate)) as raltefen_training_blue_create_model_delegate;

            // rename_model binds a distinct symbol. Nothing here links it to the create or remove
            // entries beyond the shared blue_ prefix.
            raltefen_training_blue_rename_model_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_rename_model"), typeof(raltefen_training_blue_rename_model_delegate)) as raltefen_training_blue_rename_model_delegate;

            // One of two remove exports under blue_, with remove_feature above, and each resolves
            // independently.
            raltefen_training_blue_remove_model_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_remove_model"), typeof(raltefen_training_blue_remove_model_delegate)) as raltefen_training_blue_remove_model_delegate;

            // list_models is the only blue_ listing export. How data crosses between native and
            // managed code is set by its delegate type.
            raltefen_training_blue_list_models_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_list_models"), typeof(raltefen_training_blue_list_models_delegate)) as raltefen_training_blue_list_models_delegate;

            // blue_export_model is separate from the tool, workspace and artifact export entries,
            // and only the blue_ prefix selects it.
            raltefen_training_blue_export_model_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_export_model"), typeof(raltefen_training_blue_export_model_delegate)) as raltefen_training_blue_export_model_delegate;

            // Ends the blue model block. blue_add_model and blue_add_feature are bound after the
            // green entries.
            raltefen_training_blue_import_model_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_import_model"), typeof(raltefen_training_blue_import_model_delegate)) as raltefen_training_blue_import_model_delegate;

            // Node entries under the plain model_ prefix: add, remove and list.
            raltefen_training_model_add_node_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_model_add_node"), typeof(raltefen_training_model_add_node_delegate)) as raltefen_training_model_add_node_delegate;

            // remove_node and add_node are separate lookups, and neither depends on list_nodes
            // being present.
            raltefen_training_model_remove_node_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_model_remove_node"), typeof(raltefen_training_model_remove_node_delegate)) as raltefen_training_model_remove_node_delegate;

            // Completes the node group. The layout_model entries follow under a longer prefix.
            raltefen_training_model_list_nodes_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_model_list_nodes"), typeof(raltefen_training_model_list_nodes_delegate)) as raltefen_training_model_list_nodes_delegate;

            // layout_model region entries: list, add and remove. The red_ region entries later are
            // separate exports despite the shared region wording.
            raltefen_training_layout_model_list_regions_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_layout_model_list_regions"), typeof(raltefen_training_layout_model_list_regions_delegate)) as raltefen_training_layout_model_list_regions_delegate;

            // add_region here and red_add_region later differ only by prefix, and the prefix
            // selects which native function the field reaches.
            raltefen_training_layout_model_add_region_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_layout_model_add_region"), typeof(raltefen_training_layout_model_add_region_delegate)) as raltefen_training_layout_model_add_region_delegate;

            // Last layout_model binding. red_remove_region later has the same ending and is a
            // different field.
            raltefen_training_layout_model_remove_region_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_layout_model_remove_region"), typeof(raltefen_training_layout_model_remove_region_delegate)) as raltefen_training_layout_model_remove_region_delegate;

            // View assignment entries for tools: set_view_train, set_view_validation and
            // set_view_group, followed by accept_views. Each is its own export.
            raltefen_training_tool_set_view_train_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_view_train"), typeof(raltefen_training_tool_set_view_train_delegate)) as raltefen_training_tool_set_view_train_delegate;

            // Distinct from tool_clear_validation_set and database_select_validation_set further
            // down, which resolve their own exports.
            raltefen_training_tool_set_view_validation_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_view_validation"), typeof(raltefen_training_tool_set_view_validation_delegate)) as raltefen_training_tool_set_view_validation_delegate;

            // Third of the set_view entries. Only the last word of the literal separates the
            // three.
            raltefen_training_tool_set_view_group_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_view_group"), typeof(raltefen_training_tool_set_view_group_delegate)) as raltefen_training_tool_set_view_group_delegate;

            // accept_views closes the view assignment block and binds one export with its own
            // delegate type.
            raltefen_training_tool_accept_views_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_accept_views"), typeof(raltefen_training_tool_accept_views_delegate)) as raltefen_training_tool_accept_views_delegate;

            // Tool form of stream_get_sample_image, and the two fields reach different exports.
            raltefen_training_tool_get_sample_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_sample_image"), typeof(raltefen_training_tool_get_sample_image_delegate)) as raltefen_training_tool_get_sample_image_delegate;

            // Tool form among the three get_image exports. sample_get_image comes later.
            raltefen_training_tool_get_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_image"), typeof(raltefen_training_tool_get_image_delegate)) as raltefen_training_tool_get_image_delegate;

            // Two clear_views exports are bound: this tool form and roi_clear_views later.
            raltefen_training_tool_clear_views_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_clear_views"), typeof(raltefen_training_tool_clear_views_delegate)) as raltefen_training_tool_clear_views_delegate;

            // A tool_ export, separate from database_select_validation_set below.
            raltefen_training_tool_clear_validation_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_clear_validation_set"), typeof(raltefen_training_tool_clear_validation_set_delegate)) as raltefen_training_tool_clear_validation_set_delegate;

            // view mask entries, set then get. Mask pairs are also bound for roi and for tools,
            // each pair as separate exports.
            raltefen_training_view_set_mask_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_view_set_mask"), typeof(raltefen_training_view_set_mask_delegate)) as raltefen_training_view_set_mask_delegate;

            // Not interchangeable with roi_get_mask or tool_get_mask even where signatures match,
            // since each field calls its own export.
            raltefen_training_view_get_mask_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_view_get_mask"), typeof(raltefen_training_view_get_mask_delegate)) as raltefen_training_view_get_mask_delegate;

            // Two database_select entries follow, differing in one word of the literal.
            raltefen_training_database_select_training_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_database_select_training_set"), typeof(raltefen_training_database_select_training_set_delegate)) as raltefen_training_database_select_training_set_delegate;

            // Completes the database_select pair, and no other database_ prefixed export is bound
            // in this method.
            raltefen_training_database_select_validation_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_database_select_validation_set"), typeof(raltefen_training_database_select_validation_set_delegate)) as raltefen_training_database_select_validation_set_delegate;

            // Second roi block: set_mask, clear_views, add_view, get_mask, export and import,
            // bound apart from the preview entries above.
            raltefen_training_roi_set_mask_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_set_mask"), typeof(raltefen_training_roi_set_mask_delegate)) as raltefen_training_roi_set_mask_delegate;

            // roi_clear_views and tool_clear_views differ only by prefix, and each binds its own
            // export.
            raltefen_training_roi_clear_views_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_clear_views"), typeof(raltefen_training_roi_clear_views_delegate)) as raltefen_training_roi_clear_views_delegate;

            // roi_add_view is the only add_view export bound in this method.
            raltefen_training_roi_add_view_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_add_view"), typeof(raltefen_training_roi_add_view_delegate)) as raltefen_training_roi_add_view_delegate;

            // Pairs by name with roi_set_mask above, and the set and get lookups are independent.
            raltefen_training_roi_get_mask_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_get_mask"), typeof(raltefen_training_roi_get_mask_delegate)) as raltefen_training_roi_get_mask_delegate;

            // roi_export and roi_import carry no file or memory suffix, unlike most export and
            // import entries here. Their delegate types alone fix what they take.
            raltefen_training_roi_export_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_export"), typeof(raltefen_training_roi_export_delegate)) as raltefen_training_roi_export_delegate;

            // Ends the roi entries, and the red_ group follows.
            raltefen_training_roi_import_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_roi_import"), typeof(raltefen_training_roi_import_delegate)) as raltefen_training_roi_import_delegate;

            // red entries: label_views, then set and get region image, remove and add region, and
            // measure_baseline.
            raltefen_training_red_label_views_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_label_views"), typeof(raltefen_training_red_label_views_delegate)) as raltefen_training_red_label_views_delegate;

            // set_region_image and get_region_image are bound as separate exports in set-then-get
            // order. The order matters only for how far a failing run gets.
            raltefen_training_red_set_region_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_set_region_image"), typeof(raltefen_training_red_set_region_image_delegate)) as raltefen_training_red_set_region_image_delegate;

            // Has its own delegate type and shares nothing with tool_get_image or sample_get_image
            // beyond the wording.
            raltefen_training_red_get_region_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_get_region_image"), typeof(raltefen_training_red_get_region_image_delegate)) as raltefen_training_red_get_region_image_delegate;

            // red_remove_region is bound before red_add_region, the reverse of the layout_model
            // order, and no binding depends on this order.
            raltefen_training_red_remove_region_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_remove_region"), typeof(raltefen_training_red_remove_region_delegate)) as raltefen_training_red_remove_region_delegate;

            // Mirrors layout_model_add_region by name but resolves a different export.
            raltefen_training_red_add_region_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_add_region"), typeof(raltefen_training_red_add_region_delegate)) as raltefen_training_red_add_region_delegate;

            // Last plain red_ entry. The red_assisted_labeler entries follow with a longer prefix.
            raltefen_training_red_measure_baseline_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_measure_baseline"), typeof(raltefen_training_red_measure_baseline_delegate)) as raltefen_training_red_measure_baseline_delegate;

            // assisted_labeler entries: load and unload encoder, encoding and unload encoding,
            // load and unload decoder, decoding, suggest_initial_label, and update and clear
            // prior. All ten are separate exports.
            raltefen_training_red_assisted_labeler_load_encoder_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_load_encoder"), typeof(raltefen_training_red_assisted_labeler_load_encoder_delegate)) as raltefen_training_red_assisted_labeler_load_encoder_delegate;

            // Pairs by name with load_encoder. Binding both says nothing about the order in which
            // wrappers must call them, and this method does not enforce one.
            raltefen_training_red_assisted_labeler_unload_encoder_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_unload_encoder"), typeof(raltefen_training_red_assisted_labeler_unload_encoder_delegate)) as raltefen_training_red_assisted_labeler_unload_encoder_delegate;

            // Bound independently of load_encoder, and any call order between them is not enforced
            // by these fields.
            raltefen_training_red_assisted_labeler_encoding_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_encoding"), typeof(raltefen_training_red_assisted_labeler_encoding_delegate)) as raltefen_training_red_assisted_labeler_encoding_delegate;

            // unload_encoding differs from unload_encoder only in its ending. The literal's last
            // letters alone decide which of the two exports this field reaches.
            raltefen_training_red_assisted_labeler_unload_encoding_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_unload_encoding"), typeof(raltefen_training_red_assisted_labeler_unload_encoding_delegate)) as raltefen_training_red_assisted_labeler_unload_encoding_delegate;

            // Decoder entries mirror the encoder entries: load_decoder, unload_decoder and
            // decoding, each a separate lookup.
            raltefen_training_red_assisted_labeler_load_decoder_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_load_decoder"), typeof(raltefen_training_red_assisted_labeler_load_decoder_delegate)) as raltefen_training_red_assisted_labeler_load_decoder_delegate;

            // No unload_decoding export is bound in this method, unlike on the encoder side.
            raltefen_training_red_assisted_labeler_unload_decoder_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_unload_decoder"), typeof(raltefen_training_red_assisted_labeler_unload_decoder_delegate)) as raltefen_training_red_assisted_labeler_unload_decoder_delegate;

            // Bound after both decoder loading entries, and as with encoding, these fields enforce
            // no call order.
            raltefen_training_red_assisted_labeler_decoding_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_decoding"), typeof(raltefen_training_red_assisted_labeler_decoding_delegate)) as raltefen_training_red_assisted_labeler_decoding_delegate;

            // The only suggest export bound here. Its delegate type fixes what a call passes and
            // receives.
            raltefen_training_red_assisted_labeler_suggest_initial_label_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_suggest_initial_label"), typeof(raltefen_training_red_assisted_labeler_suggest_initial_label_delegate)) as raltefen_training_red_assisted_labeler_suggest_initial_label_delegate;

            // update_prior and clear_prior resolve separately, so an interrupted run can leave one
            // assigned and the other not.
            raltefen_training_red_assisted_labeler_update_prior_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_update_prior"), typeof(raltefen_training_red_assisted_labeler_update_prior_delegate)) as raltefen_training_red_assisted_labeler_update_prior_delegate;

            // Ends the assisted_labeler group. The next binding is the first green_ entry.
            raltefen_training_red_assisted_labeler_clear_prior_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_red_assisted_labeler_clear_prior"), typeof(raltefen_training_red_assisted_labeler_clear_prior_delegate)) as raltefen_training_red_assisted_labeler_clear_prior_delegate;

            // Bound on its own here. The other green_ entries come after the label checker, much
            // further down.
            raltefen_training_green_tag_views_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_green_tag_views"), typeof(raltefen_training_green_tag_views_delegate)) as raltefen_training_green_tag_views_delegate;

            // Sample entries: create, add image, free, get, list, process and get image.
            // create_sample and free_sample are separate exports, and nothing here pairs their
            // calls.
            raltefen_training_create_sample_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_create_sample"), typeof(raltefen_training_create_sample_delegate)) as raltefen_training_create_sample_delegate;

            // Distinct from stream_add_image, since the prefix before add_image selects the
            // export.
            raltefen_training_sample_add_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_sample_add_image"), typeof(raltefen_training_sample_add_image_delegate)) as raltefen_training_sample_add_image_delegate;

            // Bound like any other entry. This method does not track which samples exist or have
            // been freed.
            raltefen_training_free_sample_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_free_sample"), typeof(raltefen_training_free_sample_delegate)) as raltefen_training_free_sample_delegate;

            // get_sample and list_samples resolve separately, and list_samples is a different
            // export, not a plural form of this one.
            raltefen_training_get_sample_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_get_sample"), typeof(raltefen_training_get_sample_delegate)) as raltefen_training_get_sample_delegate;

            // One of several list exports bound here, alongside list_workspaces, list_parameters
            // and the listings under stream_, tool_, blue_, model_ and layout_model_.
            raltefen_training_list_samples_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_list_samples"), typeof(raltefen_training_list_samples_delegate)) as raltefen_training_list_samples_delegate;

            // sample_process, process_sample and stream_process_sample are three distinct exports
            // bound in this method. This field reaches the one that starts with sample_.
            raltefen_training_sample_process_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_sample_process"), typeof(raltefen_training_sample_process_delegate)) as raltefen_training_sample_process_delegate;

            // Sample form among the three get_image exports. It shares the sample_ prefix with
            // sample_get_overlay near the end.
            raltefen_training_sample_get_image_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_sample_get_image"), typeof(raltefen_training_sample_get_image_delegate)) as raltefen_training_sample_get_image_delegate;

            // Binds one export, and its delegate type fixes what values cross back to managed
            // code.
            raltefen_training_get_trained_model_info_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_get_trained_model_info"), typeof(raltefen_training_get_trained_model_info_delegate)) as raltefen_training_get_trained_model_info_delegate;

            // Resolved like the rest. Any buffer sizing that callers base on it happens in those
            // callers, not during binding.
            raltefen_training_calculate_max_buffer_size_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_calculate_max_buffer_size"), typeof(raltefen_training_calculate_max_buffer_size_delegate)) as raltefen_training_calculate_max_buffer_size_delegate;

            // Loss-graph entries: get, restore and clear backup. These are three exports, each
            // with its own delegate type.
            raltefen_training_get_loss_graph_data_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_get_loss_graph_data"), typeof(raltefen_training_get_loss_graph_data_delegate)) as raltefen_training_get_loss_graph_data_delegate;

            // Shares the loss_graph_data ending with the getter, and the leading verb selects the
            // export.
            raltefen_training_restore_loss_graph_data_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_restore_loss_graph_data"), typeof(raltefen_training_restore_loss_graph_data_delegate)) as raltefen_training_restore_loss_graph_data_delegate;

            // The only clear_backup export. It completes the loss-graph group.
            raltefen_training_clear_backup_loss_graph_data_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_clear_backup_loss_graph_data"), typeof(raltefen_training_clear_backup_loss_graph_data_delegate)) as raltefen_training_clear_backup_loss_graph_data_delegate;

            // Uses the plain training prefix rather than tool_, so the literal continues with
            // validate. A search for tool_ entries will not find it.
            raltefen_training_validate_tool_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_validate_tool"), typeof(raltefen_training_validate_tool_delegate)) as raltefen_training_validate_tool_delegate;

            // Bound apart from green_tag_views and the label checker, and each is a separate
            // export.
            raltefen_training_update_labeled_tags_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_update_labeled_tags"), typeof(raltefen_training_update_labeled_tags_delegate)) as raltefen_training_update_labeled_tags_delegate;

            // hpo entries: train, wait, interrupt, pause, resume, get and set parameter, and get
            // train info. These eight exports parallel some tool_ entries by name but are bound as
            // separate exports.
            raltefen_training_hpo_train_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_train"), typeof(raltefen_training_hpo_train_delegate)) as raltefen_training_hpo_train_delegate;

            // Differs from tool_wait and tool_wait_on_task by prefix, and the prefix is what
            // selects this export.
            raltefen_training_hpo_wait_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_wait"), typeof(raltefen_training_hpo_wait_delegate)) as raltefen_training_hpo_wait_delegate;

            // The third interrupt export bound here, after tool_interrupt_task and tool_interrupt.
            raltefen_training_hpo_interrupt_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_interrupt"), typeof(raltefen_training_hpo_interrupt_delegate)) as raltefen_training_hpo_interrupt_delegate;

            // Pause and resume appear only in the hpo group, and no tool_ counterparts are bound
            // in this method.
            raltefen_training_hpo_pause_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_pause"), typeof(raltefen_training_hpo_pause_delegate)) as raltefen_training_hpo_pause_delegate;

            // Pairs by name with hpo_pause. This method enforces no order between calls through
            // the two fields.
            raltefen_training_hpo_resume_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_resume"), typeof(raltefen_training_hpo_resume_delegate)) as raltefen_training_hpo_resume_delegate;

            // The third get_parameter export, after the unprefixed and tool_ forms.
            raltefen_training_hpo_get_parameter_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_get_parameter"), typeof(raltefen_training_hpo_get_parameter_delegate)) as raltefen_training_hpo_get_parameter_delegate;

            // Follows its getter here, the reverse of the tool_ pair's order. The order has no
            // effect on the bound addresses.
            raltefen_training_hpo_set_parameter_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_set_parameter"), typeof(raltefen_training_hpo_set_parameter_delegate)) as raltefen_training_hpo_set_parameter_delegate;

            // Ends the hpo group, and it is the only train_info export bound.
            raltefen_training_hpo_get_train_info_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_hpo_get_train_info"), typeof(raltefen_training_hpo_get_train_info_delegate)) as raltefen_training_hpo_get_train_info_delegate;

            // label_checker and clear_uncertainty are two tool_ entries bound apart from the main
            // tool_ block.
            raltefen_training_tool_label_checker_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_label_checker"), typeof(raltefen_training_tool_label_checker_delegate)) as raltefen_training_tool_label_checker_delegate;

            // The only uncertainty export bound in this method.
            raltefen_training_tool_clear_uncertainty_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_clear_uncertainty"), typeof(raltefen_training_tool_clear_uncertainty_delegate)) as raltefen_training_tool_clear_uncertainty_delegate;

            // Second green_ block: update_unknown_views, heatmap_to_polygons, heatmap_to_labels,
            // database_set_similarity_reference_views and train_similarity_model.
            raltefen_training_green_update_unknown_views_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_green_update_unknown_views"), typeof(raltefen_training_green_update_unknown_views_delegate)) as raltefen_training_green_update_unknown_views_delegate;

            // heatmap_to_polygons and heatmap_to_labels differ only in their last word, and that
            // word picks the export.
            raltefen_training_green_heatmap_to_polygons_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_green_heatmap_to_polygons"), typeof(raltefen_training_green_heatmap_to_polygons_delegate)) as raltefen_training_green_heatmap_to_polygons_delegate;

            // Completes the heatmap pair, and the two fields have separate delegate types.
            raltefen_training_green_heatmap_to_labels_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_green_heatmap_to_labels"), typeof(raltefen_training_green_heatmap_to_labels_delegate)) as raltefen_training_green_heatmap_to_labels_delegate;

            // The longest green_ name. It must match the export exactly, since any drift either
            // finds nothing or finds another symbol.
            raltefen_training_green_database_set_similarity_reference_views_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_green_database_set_similarity_reference_views"), typeof(raltefen_training_green_database_set_similarity_reference_views_delegate)) as raltefen_training_green_database_set_similarity_reference_views_delegate;

            // A green_ train export, separate from tool_train, train2, train3 and hpo_train.
            raltefen_training_green_train_similarity_model_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_green_train_similarity_model"), typeof(raltefen_training_green_train_similarity_model_delegate)) as raltefen_training_green_train_similarity_model_delegate;

            // convert_trt is a single tool_ export with no counterpart bound in this method.
            raltefen_training_tool_convert_trt_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_convert_trt"), typeof(raltefen_training_tool_convert_trt_delegate)) as raltefen_training_tool_convert_trt_delegate;

            // A stream_ entry bound outside the main stream_ block. Its position in this list has
            // no effect on its binding.
            raltefen_training_stream_process_sample_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_process_sample"), typeof(raltefen_training_stream_process_sample_delegate)) as raltefen_training_stream_process_sample_delegate;

            // blue_add_feature and blue_add_model are bound here, apart from the other blue_
            // entries, and are separate from blue_set_feature and blue_create_model.
            raltefen_training_blue_add_feature_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_add_feature"), typeof(raltefen_training_blue_add_feature_delegate)) as raltefen_training_blue_add_feature_delegate;

            // Last blue_ binding. Together with the earlier blocks, eleven blue_ fields are
            // assigned.
            raltefen_training_blue_add_model_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_blue_add_model"), typeof(raltefen_training_blue_add_model_delegate)) as raltefen_training_blue_add_model_delegate;

            // Tool mask pair, set then get, the third mask pair bound after the view_ and roi_
            // pairs.
            raltefen_training_tool_set_mask_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_set_mask"), typeof(raltefen_training_tool_set_mask_delegate)) as raltefen_training_tool_set_mask_delegate;

            // A wrapper reading a tool mask must use this field, not view_get_mask or
            // roi_get_mask, since each has its own delegate type and export.
            raltefen_training_tool_get_mask_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_mask"), typeof(raltefen_training_tool_get_mask_delegate)) as raltefen_training_tool_get_mask_delegate;

            // init_sample and process_sample use the plain training prefix, and init_sample is
            // separate from create_sample above.
            raltefen_training_init_sample_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_init_sample"), typeof(raltefen_training_init_sample_delegate)) as raltefen_training_init_sample_delegate;

            // The plain-prefixed member of the three process-sample exports. sample_process and
            // stream_process_sample are the others.
            raltefen_training_process_sample_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_process_sample"), typeof(raltefen_training_process_sample_delegate)) as raltefen_training_process_sample_delegate;

            // Two overlay exports close the general list, sample_get_overlay and tool_get_overlay,
            // each its own symbol.
            raltefen_training_sample_get_overlay_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_sample_get_overlay"), typeof(raltefen_training_sample_get_overlay_delegate)) as raltefen_training_sample_get_overlay_delegate;

            // Final entry before the product-set block. If it throws, none of the five product-set
            // fields are assigned by this run.
            raltefen_training_tool_get_overlay_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_overlay"), typeof(raltefen_training_tool_get_overlay_delegate)) as raltefen_training_tool_get_overlay_delegate;

            // Product-variant and product-set entries. They mirror the stream set entries at the
            // top of the stream group but use their own exports, and stream_rename_product_set has
            // no counterpart among the plain set entries. This is the last binding. Only once it
            // completes have all 180 fields been assigned.
            raltefen_training_tool_get_product_variant_set_info_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_tool_get_product_variant_set_info"), typeof(raltefen_training_tool_get_product_variant_set_info_delegate)) as raltefen_training_tool_get_product_variant_set_info_delegate;

            // Mirrors stream_add_samples_to_set by name but resolves its own export, so set and
            // product-set membership calls never share a field.
            raltefen_training_stream_add_samples_to_product_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_add_samples_to_product_set"), typeof(raltefen_training_stream_add_samples_to_product_set_delegate)) as raltefen_training_stream_add_samples_to_product_set_delegate;

            // Differs from stream_remove_samples_from_set only by product_ in the literal.
            // Omitting that word would bind this field to the plain set export.
            raltefen_training_stream_remove_samples_from_product_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_remove_samples_from_product_set"), typeof(raltefen_training_stream_remove_samples_from_product_set_delegate)) as raltefen_training_stream_remove_samples_from_product_set_delegate;

            // The third colour export bound in this method, after stream_change_set_color and
            // tool_set_class_color.
            raltefen_training_stream_change_product_set_color_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_change_product_set_color"), typeof(raltefen_training_stream_change_product_set_color_delegate)) as raltefen_training_stream_change_product_set_color_delegate;

            // If this lookup yields a zero address, the exception comes after the other 179 fields
            // have been assigned. A caller that catches it sees every field set except this one.
            raltefen_training_stream_rename_product_set_func =
                Marshal.GetDelegateForFunctionPointer(BeldeVia.Local.Library.GetProcAddressCrossPlatform(BeldeVia.Local.Library.Handle, "raltefen_training_stream_rename_product_set"), typeof(raltefen_training_stream_rename_product_set_delegate)) as raltefen_training_stream_rename_product_set_delegate;
        }
    }
}
