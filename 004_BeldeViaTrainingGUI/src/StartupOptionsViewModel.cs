/*
 * Builds the startup options dialog's model: a list of Option rows, grouped as performance,
 * logging and (if the dongle grants the premium product code) development options. Each row holds
 * one delegate that turns its UI state into a command string, one that writes that string to
 * Settings.Default, and one that loads UI state from a command-line argument or the saved setting.
 * The constructor loads, then applies without saving. ApplySettings first validates every row by
 * pushing its string into the bound command-line property. Only if every row passes does it
 * persist; otherwise it rolls every row back to its last snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

using BeldeVia.Common;
using BeldeVia.Common.CommandLine;
using BeldeVia.Training.GUI.Properties;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.GUI
{
    using Resources = Properties.Resources; // namespace BeldeVia.Resources (024) would be found first

    /// <summary>
    /// View model for the startup options dialog; Options is the only list it exposes for binding,
    /// and all behaviour is wired through per-option delegates created in the constructor.
    /// </summary>
    public class StartupOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Receives the error text when ApplySettings fails; the constructor substitutes a
        /// DefaultDisplay when none is passed.
        /// </summary>
        private IDisplay messageDisplayer;

        public List<Option> Options { get => options; set => Set(ref options, value); }


        /// <summary>
        /// Backing field for Options; the constructor fills it once with every category in display
        /// order.
        /// </summary>
        List<Option> options; //specific categories of options
        /// <summary>
        /// The caller's option container; ApplySettings compares rows against its
        /// OptimizedGpuMemoryMegaBytes property and writes its OptimizedGpuMemoryOverride value.
        /// </summary>
        public RalteFenGuiCommandLineOptions CommandLineOptionsBase; //for check if "--optimized-gpu-memory" is enabled or not

        /// <summary>
        /// False only when the explicit command line contained exactly
        /// "--optimized-gpu-memory-override=0", or when the constructor got no argument list at
        /// all; ApplySettings turns it into the override value.
        /// </summary>
        bool overrideGpuMemory = false;
        bool applyingRevertedSettings = false; //prevents applying the reverted settings again when they are also invalid
        /// <summary>
        /// Order matters here: rows must exist before LoadSettings can match arguments to them, and
        /// loading must finish before ApplySettings reads the UI state back.
        /// </summary>
        public StartupOptionsViewModel(RalteFenGuiCommandLineOptions commandLineOptionContainer, List<string> explicitCommandLineArgs, IDisplay messageDisplayer = null)
        : base(false)
        {
            // Keeps later error reporting free of null checks.
            this.messageDisplayer = messageDisplayer ?? new DefaultDisplay();
            var settings = Settings.Default;
            CommandLineOptionsBase = commandLineOptionContainer;

            List<Option> allOptions = new List<Option>();


            #region primarily performance cathegory 
            // Performance rows; the third Option argument is the initial Enabled state and the
            // fifth is CanDisable, so rows with CanDisable false report Enabled as true
            // regardless.
            List<Option> se = new List<Option>();

            //gpu mode combobox
            se.Add(new Option(Resources.Option_GpuMode,
                commandLineOptionContainer.GpuMode,
                false,
                ArgumentType.ComboBox,
                false,
                option => GpuModeOutput(option),
                new ComboBoxArg(StringMaps.GpuModes.Keys),
                saver: commandToSave => GpuModeSave(commandToSave),
                loader: (option, cmdLine) => GpuModeLoad(option, cmdLine)
                ));



            // "optimized gpu memory" if selected
            se.Add(new Option(Resources.Option_OptimizedGpuMemoryMegaBytes,
                commandLineOptionContainer.OptimizedGpuMemoryMegaBytes,
                true,
                ArgumentType.TextBox,
                false,
                option => OptimizedGpuMemoryMegaBytesOutput(option),
                new TextBoxInternalLabelArg(Resources.Megabytes),
                saver: commandToSave => OptimizedGpuMemoryMegaBytesSave(commandToSave),
                loader: (option, cmdLine) => OptimizedGpuMemoryMegaBytesLoad(option, cmdLine)
                ));



            // "auto save interval" if selected
            se.Add(new Option(Resources.Option_AutoSaveInterval,
                commandLineOptionContainer.AutoSaveInterval,
                true,
                ArgumentType.Both,
                false,
                option => AutoSaveIntervalOutput(option),
                new TextBoxInternalLabelWithCheckBoxArg(Resources.Never, 
                                                        false, 
                                                        Resources.Minutes, 
                                                        "", 
                                                        (argument) => AutoSaveIntervalCheckBoxClick(argument), 
                                                        true), 
                saver: commandToSave => AutoSaveIntervalSave(commandToSave),
                loader: (option, cmdLine) => AutoSaveIntervalLoad(option, cmdLine)
                ));



            // "training image cache path"
            se.Add(new Option(Resources.Option_TrainingImageCachePath,
                commandLineOptionContainer.TrainingImageCachePath,
                !string.IsNullOrEmpty(GrabSavedValue(settings.CMD_TrainingImageCachePath)), // If there's a previous value, we want to input in tableView
                ArgumentType.LabelTextBoxButton,
                true,
                option => TrainingImageCachePathOutput(option),
                new LabelTextBoxButtonArg(Resources.Path, Resources.Ellipses, (argument) => TrainingImageCacheButtonClick(argument), "", false, true),
                saver: commandToSave => TrainingImageCachePathSave(commandToSave),
                loader: (option, cmdLine) => TrainingImageCachePathLoad(option, cmdLine)
                ));



            // "locale selection"
            se.Add(new Option(Resources.Option_SetLocale + Resources.RestartToSeeEffects,
                commandLineOptionContainer.SetLocale,
                true,
                ArgumentType.ComboBox,
                false,
                option => SetLocaleOutput(option),
                new ComboBoxArg(new List<string>() { "en-US", "zh-Hans", 
                                                     "de", "es", 
                                                     "fr", "ja",
                                                     "ko"}),
                saver: commandToSave => SetLocaleSave(commandToSave),
                loader: (option, cmdLine) => SetLocaleLoad(option, cmdLine)
                ));



            // Appending category lists keeps the rows in the order they are added here, which is
            // also the order loading and applying visit them.
            allOptions.AddRange(se); // To followed category
            #endregion

            #region debugging and logging
            // Logging rows use ArgumentType.Normal with no IArgument, so their state lives only in
            // Option.Enabled.
            List<Option> logg = new List<Option>();

            // Activate Debug Logs
            logg.Add(new Option(Resources.Option_DebugLogging + Resources.RestartToSeeEffects,
                commandLineOptionContainer.DebugLogging,
                false,
                ArgumentType.Normal,
                true,
                option => DebugLoggingOutput(option),
                saver: commandToSave => DebugLoggingSave(commandToSave),
                loader: (option, cmdLine) => DebugLoggingLoad(option, cmdLine),
                descriptionOverride: Resources.Startup_LogDebugToolTip
                ));


            // Logging rows follow the performance rows.
            allOptions.AddRange(logg);
            #endregion

            #region  Develop mode is available only with Machinevision premium 
            // Development rows are only created when the dongle reports the premium product code,
            // so without it they are neither loaded, applied nor saved.
            if (Dongle.Instance.TestRalteFenProductCode(Dongle.ProductCode.RALTEFEN_MACHINE_VISION_PREMIUM))
            {
                // Development rows, built exactly like the logging rows.
                List<Option> devel = new List<Option>();

                // "devel logging"
                devel.Add(new Option(Resources.Option_DevelLogging + Resources.RestartToSeeEffects,
                    commandLineOptionContainer.DevelLogging,
                    false,
                    ArgumentType.Normal,
                    true,
                    option => DevelLoggingOutput(option),
                    saver: commandToSave => DevelLoggingSave(commandToSave),
                    loader: (option, cmdLine) => DevelLoggingLoad(option, cmdLine)
                    ));


                // "enable preview mode"
                devel.Add(new Option(Resources.Option_EnablePreviewMode + Resources.RestartToSeeEffects,
                    commandLineOptionContainer.EnablePreviewMode,
                    false,
                    ArgumentType.Normal,
                    true,
                    option => EnablePreviewModeOutput(option),
                    saver: commandToSave => EnablePreviewModeSave(commandToSave),
                    loader: (option, cmdLine) => EnablePreviewModeLoad(option, cmdLine)
                    ));


                // Development rows come last.
                allOptions.AddRange(devel);

            }
            #endregion

            // Assigned through the property so bound views get a change notification.
            Options = allOptions;
            // Explicit arguments take precedence over saved settings for each row they match.
            LoadSettings(explicitCommandLineArgs);

            // Pushes the loaded values into the command-line properties without writing Settings;
            // on error it still reverts and retries with saving.
            ApplySettings(false);
        }

        /// <summary>
        /// Returns the text between the first and second '=' of a stored command, for example
        /// "--gpu-mode=X" gives "X" and "a=b=c" gives "b"; null, empty or '='-free input yields "".
        /// Savers store the whole command string, so loaders need this to strip the prefix.
        /// </summary>
        private string GrabSavedValue(string setting)
        {
            if (string.IsNullOrEmpty(setting) || !setting.Contains('='))    //if we didn't have a parsable value we want to set it to empty string
            {
                return "";
            }
            return setting.Split('=')[1];
        }




        /// <summary>
        /// With a list, loads each row from its single surviving argument or else the saved
        /// setting; with null (as after a save), every row reloads from Settings and
        /// overrideGpuMemory keeps its previous value.
        /// </summary>
        public void LoadSettings(List<string> argumentsFromCommandLine = null)
        {
            // An argument belongs to an option if any of the option property's regexes matches it.
            System.Func<Option, string, bool> regexMatch = (option, argument) => option.ArgumentProperty.Regexes.Any(regex => regex.Match(argument).Success);

            // Filtering and collision removal run only for explicit arguments; the following loop
            // treats a null list as "no argument for any row".
            if (argumentsFromCommandLine != null)
            {
                // Remove arguments from the command-line that is either illegal or not used by the program.
                argumentsFromCommandLine = argumentsFromCommandLine.Where(argument => Options.Count(option => regexMatch(option, argument)) == 1).ToList();

                // Check if any argument will collide.
                var optionsThatGotArguments = Options.ToDictionary(option => option, option => argumentsFromCommandLine.Where(argument => regexMatch(option, argument)).ToList());
                // Collects every argument of any option that received more than one, for example
                // two matching gpu-mode arguments, so neither of them wins.
                var illegalCommands = new HashSet<string>(optionsThatGotArguments.Values.Where(arguments => arguments.Count > 1).SelectMany(argument => argument));

                argumentsFromCommandLine.RemoveAll(argument => illegalCommands.Contains(argument)); // If any argument collides, remove all such arguments from the list

                // Exact string comparison: "--optimized-gpu-memory-override=0" must appear
                // verbatim after filtering, otherwise the override is treated as requested.
                overrideGpuMemory = !argumentsFromCommandLine.Contains("--optimized-gpu-memory-override=0");

            }

            // Every row is loaded, whether or not it received an argument; loaders fall back to
            // the saved setting on null input.
            Options.ForEach(option =>
            {
                // After collision removal at most one argument matches a given option, so
                // FirstOrDefault picks it or returns null.
                string inputFromCommandLine = argumentsFromCommandLine?.FirstOrDefault(argument => regexMatch(option, argument));
                // Load is optional; a row built without a loader keeps its constructed state.
                option.Load?.Invoke(option, inputFromCommandLine);

                // Snapshots the freshly loaded state so a later Revert returns to it rather than
                // to construction values.
                option.Save();

            });
        }

        //The only ViewModel code that is not using binding
        public bool ApplySettings(bool save)
        {
            // One entry per failing row, formatted as name, newline, tab and the exception
            // message.
            List<string> errorMessages = new List<string>(); // so we can tell the user what went wrong

            // Validation pass: each row's Modifier consumes its command string, so invalid input
            // surfaces here before anything is saved; properties of valid rows are already updated
            // by this pass.
            foreach (Option option in Options)
            {
                // ModifierInput is inside the try as well, since the output methods throw on bad
                // UI input; only BeldeVia.Exception is caught, any other exception leaves
                // ApplySettings.
                try
                {
                    object input = option.ModifierInput(option); //Modifier can get its input from many different sources
                    option.ArgumentProperty.Modifier(input);
                }
                catch (BeldeVia.Exception e)
                {
                    errorMessages.Add($"{option.Name}:\n\t{e.Message}");
                }
            }

            // Second pass runs only when every row validated, so Settings never receive a partial
            // set.
            if (errorMessages.Count == 0)
            {
                foreach (Option option in Options)
                {
                    // Recomputes the string rather than caching it from the first pass; the UI
                    // state has not changed in between, so it is the same value.
                    object result = option.ModifierInput(option);
                    // Rows without a saver have ShouldSave false and are never written.
                    if (save && option.ShouldSave)
                    {
                        option.SettingSaver(result);
                    }

                    #region special case onto default extent
                    // Reference comparison picks out the GPU memory row. It never has CanDisable
                    // set, so option.Enabled is true and the override becomes 1 unless the command
                    // line carried the "=0" override.
                    if (option.ArgumentProperty == CommandLineOptionsBase.OptimizedGpuMemoryMegaBytes)
                    {
                        if (!overrideGpuMemory)
                        {
                            CommandLineOptionsBase.OptimizedGpuMemoryOverride.Value = 0;
                        }
                        else
                        {
                            CommandLineOptionsBase.OptimizedGpuMemoryOverride.Value = (OptimizedGpuMemoryOverride)(option.Enabled ? 1 : 0);
                        }
                    }
                    #endregion
                }

                // Persisting and reloading happen only on save; LoadSettings with no list re-reads
                // every row from the just-saved Settings.
                if (save)
                {
                    Settings.Default.Save(); // Save selected arguments as user standard.

                    LoadSettings(); // Update user arguments with what has been saved.
                }
                // Takes a new revert baseline for every row after a successful apply.
                Options.ForEach(option => option.Save()); // Loaded settings are now saved.
            }
            else
            {
                // Restores every row to the snapshot taken at its last load or successful apply.
                RevertSettings();
                // Retries once with the restored state and saves it; the flag stops a second level
                // of recursion if the restored state also fails to validate.
                if (!applyingRevertedSettings)
                {
                    applyingRevertedSettings = true;
                    try
                    {
                        ApplySettings(true);
                    }
                    finally
                    {
                        // Cleared in finally so a later failed apply can retry again even if the
                        // nested call threw.
                        applyingRevertedSettings = false;
                    }
                }
                // Lists every failing row from this pass, one per line after the header text.
                messageDisplayer.ShowMessage(Resources.OptionsErrorApplying + "\n\n" + string.Join("\n", errorMessages));
            }

            // True only when the validation pass produced no errors.
            return errorMessages.Count == 0;
        }


        /// <summary>
        /// Delegates to each Option, which restores its Enabled flag and its IArgument snapshot.
        /// </summary>
        public void RevertSettings()
        {
            Options.ForEach(option => option.Revert()); // Revert setting to what it was when loaded.
        }




        #region CheckBox ButtonClick region

        /// <summary>
        /// Browse handler for the cache path row; writing TextBoxContent notifies the bound text
        /// box, and cancelling the dialog leaves the text unchanged.
        /// </summary>
        private void TrainingImageCacheButtonClick(IArgument argument)
        {
            LabelTextBoxButtonArg temp = (LabelTextBoxButtonArg)argument;
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowNewFolderButton = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                temp.TextBoxContent = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Checking "never" disables the interval text box; unchecking re-enables it, matching what
        /// AutoSaveIntervalLoad sets for "-1".
        /// </summary>
        private void AutoSaveIntervalCheckBoxClick(IArgument argument)
        {
            TextBoxInternalLabelWithCheckBoxArg asi = (TextBoxInternalLabelWithCheckBoxArg)argument;

            bool enab = asi.CheckBoxArgumentObject.IsChecked;
            asi.TextBoxArgumentObject.TextBoxEnabled = !enab;
        }

        #endregion


        #region BelowAreMainInputMethods  ( Modifier input)

        /// <summary>
        /// Shared by text-box rows; the content is returned unvalidated.
        /// </summary>
        string TextBoxOutput(TextBoxInternalLabelArg argument)
        {
            return argument.TextBoxContent;
        }

        /// <summary>
        /// Output strings have the form "--option=value"; the same string is what gets saved and
        /// later split by GrabSavedValue.
        /// </summary>
        private string GpuModeOutput(Option option)
        {
            const string command = "--gpu-mode=";

            // Selected must not be null here; GpuModeLoad always ends with an item selected.
            var SelectableItem = (option.Argument as ComboBoxArg).Selected; //We custom code these options according to how handle them
            return command + SelectableItem.ContentValue;
        }

        /// <summary>
        /// Passes the text unchecked, for example "2048" gives "--optimized-gpu-memory=2048"; any
        /// validation is left to the property's Modifier.
        /// </summary>
        private object OptimizedGpuMemoryMegaBytesOutput(Option option) //returns an object
        {
            const string command = "--optimized-gpu-memory=";
            return command + TextBoxOutput(option.Argument as TextBoxInternalLabelArg);
        }

        /// <summary>
        /// Checked "never" yields "-1" whatever the text; otherwise the text must be a non-negative
        /// int, for example "15" gives "--auto-save-interval=15" while "-5" or "abc" throws.
        /// </summary>
        private string AutoSaveIntervalOutput(Option option)
        {
            const string command = "--auto-save-interval=";
            var temp = option.Argument as TextBoxInternalLabelWithCheckBoxArg;

            var text = temp.TextBoxArgumentObject.TextBoxContent;

            // The check box is tested before parsing, so stale invalid text in a disabled box
            // never blocks applying.
            if (temp.CheckBoxArgumentObject.IsChecked)
                return command + "-1";

            var canConvert = int.TryParse(text, out int isInt);

            if (canConvert && isInt >= 0)
                return command + text;
            
            
              
            throw new InvalidArgumentException(Resources.InvalidTimeInput);
        }

        /// <summary>
        /// A disabled row yields "" and is then passed to the Modifier like any other input; an
        /// enabled row needs an existing directory.
        /// </summary>
        private string TrainingImageCachePathOutput(Option option)
        {
            if (option.Enabled)
            {
                const string command = "--training-image-cache-path=";
                var contents = (option.Argument as LabelTextBoxButtonArg).TextBoxContent;
                if (!Directory.Exists(contents))
                {
                    throw new InvalidArgumentException(Resources.MustSpecifyATrainingImageCachePath);
                }
                var access = Directory.GetAccessControl(contents);
                return command + contents;
            }
            return "";
        }

        /// <summary>
        /// The three boolean rows encode Enabled as "1" or "0".
        /// </summary>
        private string DebugLoggingOutput(Option option)
        {
            const string command = "--activate-debug-logs=";
            return command + (option.Enabled ? "1" : "0");
        }

        private string DevelLoggingOutput(Option option)
        {
            const string command = "--logging-devel=";
            return command + (option.Enabled ? "1" : "0");
        }

        private string EnablePreviewModeOutput(Option option)
        {
            const string command = "--enable-preview-mode=";
            return command + (option.Enabled ? "1" : "0");
        }
        /// <summary>
        /// Same shape as GpuModeOutput; SetLocaleLoad guarantees a selection.
        /// </summary>
        private string SetLocaleOutput(Option option)
        {
            const string command = "--set-locale=";
            var SelectableItem = (option.Argument as ComboBoxArg).Selected; //We custom code these options according to how handle them
            return command + SelectableItem.ContentValue;
        }
        #endregion


        #region NextAre Loaders
        /// <summary>
        /// Explicit argument first, else the saved command; either way only the value after '=' is
        /// compared with the items.
        /// </summary>
        void GpuModeLoad(Option option, string cmdLine)
        {
            var val = GrabSavedValue(
                    cmdLine
                    ?? Settings.Default.CMD_GpuMode);

            ComboBoxArg temp = option.Argument as ComboBoxArg;
            // First throws when no item's ContentValue equals val, so the saved or explicit value
            // must name one of the combo's items.
            temp.Selected = temp.Items.First(item => item.ContentValue == val);
            // The combo refuses MultipleDevicesPerTool (it says so), which leaves nothing selected: the default mode stands.
            if (temp.Selected == null)
                temp.Selected = temp.Items.First(item => item.ContentValue == BeldeVia.GpuMode.SingleDevicePerTool.ToString());

        }

        /// <summary>
        /// The row is forced enabled; it cannot be disabled anyway, so Enabled already reads true.
        /// </summary>
        void OptimizedGpuMemoryMegaBytesLoad(Option option, string inputFromCommandLine)
        {
            var val = GrabSavedValue(
                    inputFromCommandLine
                    ?? Settings.Default.CMD_OptimizedGpuMemoryMegaBytes);

            var temp = option.Argument as TextBoxInternalLabelArg;
            temp.TextBoxContent = val;
            option.Enabled = true;
        }

        /// <summary>
        /// "-1" is the stored form of "never"; it checks the box and disables the text, while the
        /// text box still receives "-1".
        /// </summary>
        private void AutoSaveIntervalLoad(Option option, string inputFromCommandLine)
        {
            var val = GrabSavedValue(
                    inputFromCommandLine
                    ?? Settings.Default.CMD_AutoSaveInterval);

            var temp = option.Argument as TextBoxInternalLabelWithCheckBoxArg;
            temp.CheckBoxArgumentObject.IsChecked = val == "-1";
            temp.TextBoxArgumentObject.TextBoxEnabled = val != "-1";
            temp.TextBoxArgumentObject.TextBoxContent = val;
        }

        /// <summary>
        /// Enabled follows whether a path was found, so an empty saved setting leaves the row
        /// unchecked and it outputs "".
        /// </summary>
        void TrainingImageCachePathLoad(Option option, string inputFromCommandLine)
        {
            var val = GrabSavedValue(
                    inputFromCommandLine
                    ?? Settings.Default.CMD_TrainingImageCachePath);

            var temp = option.Argument as LabelTextBoxButtonArg;
            temp.TextBoxContent = val;
            option.Enabled = !string.IsNullOrEmpty(val); //only explicitly load if it has any data
        }

        /// <summary>
        /// Falls back in three steps. For example, a saved "" and a current culture tag of "fr-FR"
        /// match neither "fr" nor anything else, so the first item, "en-US", is selected.
        /// </summary>
        void SetLocaleLoad(Option option, string inputFromCommandLine)
        {
            var desiredLocale = GrabSavedValue(inputFromCommandLine ?? Settings.Default.CMD_SetLocale);

            ComboBoxArg localeObject = option.Argument as ComboBoxArg;
            List<SelectableItem> itemsAsList = localeObject.Items.ToList();

            var selectedLocale = itemsAsList.FirstOrDefault(item => item.ContentValue == desiredLocale) ?? //check if the desired value exists
                                    itemsAsList.FirstOrDefault(item => item.ContentValue == System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag) ??//default to system culture
                                        itemsAsList.First();//no matching values and no culture then default to first value

            localeObject.Selected = selectedLocale;


        }

        /// <summary>
        /// Unlike the other loaders this passes the whole argument or saved command to the
        /// property's Modifier, then mirrors the resulting boolean into Enabled.
        /// </summary>
        void DebugLoggingLoad(Option option, string inputFromCommandLine)
        {
            option.ArgumentProperty.Modifier(
                inputFromCommandLine
                ?? Settings.Default.CMD_DebugLogging
                );
            // The cast requires the debug-logging property to be a Property<bool>.
            option.Enabled = ((Property<bool>)option.ArgumentProperty).Value;
        }

        void DevelLoggingLoad(Option option, string inputFromCommandLine)
        {
            option.ArgumentProperty.Modifier(
                inputFromCommandLine
                ?? Settings.Default.CMD_DevelLogging
                );
            // Same cast requirement for the devel-logging property.
            option.Enabled = ((Property<bool>)option.ArgumentProperty).Value;
        }

        public void EnablePreviewModeLoad(Option option, string inputFromCommandLine)
        {
            option.ArgumentProperty.Modifier(
                inputFromCommandLine
                ?? Settings.Default.CMD_EnablePreviewMode
                );
            // Here the property is Property<bool?>; a null value shows as disabled.
            option.Enabled = ((Property<bool?>)option.ArgumentProperty).Value.GetValueOrDefault();
        }

        #endregion




        #region NextAreSavers
        /// <summary>
        /// Every saver stores the full command string, for example "--gpu-mode=X"; nothing is
        /// persisted until Settings.Default.Save runs in ApplySettings.
        /// </summary>
        void GpuModeSave(object commandToSave)
        {
            Settings.Default.CMD_GpuMode = commandToSave.ToString();
        }

        void OptimizedGpuMemoryMegaBytesSave(object commandToSave)
        {
            Settings.Default.CMD_OptimizedGpuMemoryMegaBytes = commandToSave.ToString();
        }

        void AutoSaveIntervalSave(object commandToSave)
        {
            Settings.Default.CMD_AutoSaveInterval = commandToSave.ToString();
        }

        void TrainingImageCachePathSave(object commandToSave)
        {
            Settings.Default.CMD_TrainingImageCachePath = commandToSave.ToString();
        }

        void SetLocaleSave(object commandToSave)
        {
            Settings.Default.CMD_SetLocale = commandToSave.ToString();
        }

        void DebugLoggingSave(object commandToSave)
        {
            Settings.Default.CMD_DebugLogging = commandToSave.ToString();
        }

        void DevelLoggingSave(object commandToSave)
        {
            Settings.Default.CMD_DevelLogging = commandToSave.ToString();
        }

        void EnablePreviewModeSave(object commandToSave)
        {
            Settings.Default.CMD_EnablePreviewMode = commandToSave.ToString();
        }
        #endregion



        #region buttons of the dialog bottom

        /// <summary>
        /// Dialog button commands exposed for binding with change notification; the model itself
        /// never assigns them.
        /// </summary>
        public RelayCommand ApplyButtonClick { get => applyButtonClick; set => Set(ref applyButtonClick, value); }

        public RelayCommand CancelButtonClick { get => cancelButtonClick; set => Set(ref cancelButtonClick, value); }

        private RelayCommand applyButtonClick;
        private RelayCommand cancelButtonClick;

        #endregion
    }


    /// <summary>
    /// One row of the dialog: display name, the command-line property it drives, its UI argument,
    /// its delegates, and an Enabled flag with a snapshot for Revert.
    /// </summary>
    public class Option : ViewModelBase
    {

        /// <summary>
        /// Signature used by the row loaders; LoadSettings passes null input when no explicit
        /// argument matched.
        /// </summary>
        public delegate void Loader(Option option = null, string inputFromCommandLine = null);

        public string Name { get; private set; }

        public string ToolTipDescription { get; private set; }

        public Property ArgumentProperty { get; private set; }

        /// <summary>
        /// Rows that cannot be disabled always read as enabled, whatever the stored flag says.
        /// </summary>
        public bool Enabled { get => !CanDisable || enabled; set => Set(ref enabled, value); }

        /// <summary>
        /// Enabled value at the last Save, restored by Revert.
        /// </summary>
        private bool WasEnabled;

        private bool enabled;

        public ArgumentType TypeOfArgument { get; private set; }

        public bool CanDisable { get; private set; }

        public IArgument Argument { get; private set; }

        public Func<Option, object> ModifierInput { get; set; }

        public Action<object> SettingSaver { get; set; }

        public bool ShouldSave { get; private set; }

        /// <summary>
        /// Optional; LoadSettings invokes it with a null-conditional call.
        /// </summary>
        public Loader Load { get; }

        /// <summary>
        /// Saving is opted into by supplying a saver; the tooltip falls back to the property's own
        /// description.
        /// </summary>
        public Option(string name, Property property, bool enabled, ArgumentType argumentType, bool canDisable, Func<Option, object> modifierInput, IArgument argument = null, Action<object> saver = null, Loader loader = null, string descriptionOverride = null)
        : base(false)
        {
            Name = name;
            ArgumentProperty = property;
            Enabled = enabled;
            WasEnabled = enabled;
            TypeOfArgument = argumentType;
            CanDisable = canDisable;
            Argument = argument;
            ModifierInput = modifierInput;
            SettingSaver = saver;
            ShouldSave = saver != null;
            Load = loader;
            ToolTipDescription = descriptionOverride ?? ArgumentProperty.Description;

            // Makes the construction state the first revert baseline.
            Save();
        }

        //activities to follow the activities of the button "Save" 
        public void Save()
        {
            // Snapshots the argument's UI state too; rows without an IArgument only snapshot
            // Enabled.
            Argument?.Save();
            WasEnabled = Enabled;
        }

        //activities to follow the activities of button "undo"
        public void Revert()
        {
            // Restores through the setters, so bound controls are notified.
            Enabled = WasEnabled;
            Argument?.Revert();
        }
    }






    #region generic but specific options implementing IArgument

    /// <summary>
    /// Check box state with a snapshot; Revert restores both values to the last Save.
    /// </summary>
    public class CheckBoxArg : ViewModelBase , IArgument
    {
        private bool OriginalCheck;
        private string OriginalContent;

        private bool isChecked;
        private string content;


        public CheckBoxArg(bool isChecked, string content) : base(false)
        {
            IsChecked = isChecked;
            Content = content;

            // The constructed state is the first revert baseline.
            Save();
        }

        public bool IsChecked { get => isChecked; set => Set(ref isChecked, value); }

        public string Content { get => content; set => Set(ref content, value); }

        public CheckBoxArg Copy { get; }

        public void Save()
        {
            OriginalCheck = IsChecked;
            OriginalContent = Content;
        }

        public void Revert()
        {
            IsChecked = OriginalCheck;
            Content = OriginalContent;
        }
    }


    /// <summary>
    /// Combo box state; Save deep-copies the items so later edits to the live collection cannot
    /// change the snapshot.
    /// </summary>
    public class ComboBoxArg : ViewModelBase, IArgument
    {


        private ObservableCollection<SelectableItem> OriginalItems; // copies of the values below
        private SelectableItem OriginalSelected;


        private ObservableCollection<SelectableItem> items;
        private SelectableItem selected;

        public ComboBoxArg(ObservableCollection<SelectableItem> items, SelectableItem selectedAsObject = null, string selectedAsString = null) : base(false)
        {
            Items = items;
            // selectedAsObject wins over selectedAsString; a string that names no item makes First
            // throw.
            Selected = selectedAsObject ?? (selectedAsString != null ? Items.First(item => item.ContentValue == selectedAsString) : null);

            Save();
        }

        /// <summary>
        /// Each string becomes both display text and value; a selected string that is not among
        /// them makes First throw.
        /// </summary>
        public ComboBoxArg(ICollection<string> items, string selected = null) : base(false)
        {
            Items = new ObservableCollection<SelectableItem>(items.Select(item => new SelectableItem(item, false, item)));
            Selected = selected != null ? Items.First(item => item.ContentValue == selected) : null;

            Save();
        }

        public ObservableCollection<SelectableItem> Items { get => items; set => Set(ref items, value); }

        /// <summary>
        /// Applies to every ComboBoxArg, including the locale combo: choosing
        /// MultipleDevicesPerTool shows a message and keeps the previous selection.
        /// </summary>
        public SelectableItem Selected
        {
            get => selected;
            set
            {
                if (value?.ContentValue == BeldeVia.GpuMode.MultipleDevicesPerTool.ToString())
                {
                    MessageBox.Show(Resources.SelectedMultiDeviceperTool, Resources.StartingRaltefenSuite, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                Set(ref selected, value);
            }
        }

        public void Save()
        {
            OriginalItems =
            new ObservableCollection<SelectableItem>(Items.Select(item => new SelectableItem(
                item.DisplayContent, 
                item.IsSelected,
                item.ContentValue
                ))); //deepcopy


            // Points at the copied item with the same value, so Revert restores a selection that
            // belongs to the restored collection.
            OriginalSelected = Selected != null ? OriginalItems.First(item => item.ContentValue == Selected.ContentValue) : null;
        }

        /// <summary>
        /// Swaps in the snapshot collection, then saves again so the live items and the snapshot no
        /// longer share instances.
        /// </summary>
        public void Revert()
        {
            Items = OriginalItems;
            Selected = OriginalSelected;

            Save();
        }
    }

    /// <summary>
    /// Text box with an inline label and an enabled flag, all three snapshotted by Save and
    /// restored by Revert.
    /// </summary>
    public class TextBoxInternalLabelArg : ViewModelBase, IArgument
    {
        private string OriginalLabel;
        private string OriginalTextBoxContent;
        private bool OriginalTextBoxEnabled;

        private string labelContent;
        private string textContent;
        private bool textBoxEnabled;

        public TextBoxInternalLabelArg(string labelContent = "",
                                       string textBoxContent = "",
                                       bool textBoxEnabled = true) : base(false)
        {
            LabelContent = labelContent;
            TextBoxContent = textBoxContent;
            TextBoxEnabled = textBoxEnabled;

            // The constructed values are the first revert baseline.
            Save();
        }

        public string LabelContent { get => labelContent; set => Set(ref labelContent, value); }

        public string TextBoxContent { get => textContent; set => Set(ref textContent, value); }

        public bool TextBoxEnabled { get => textBoxEnabled; set => Set(ref textBoxEnabled, value); }

        public void Save()
        {
            OriginalLabel = LabelContent;
            OriginalTextBoxContent = TextBoxContent;
            OriginalTextBoxEnabled = TextBoxEnabled;
        }

        public void Revert()
        {
            LabelContent = OriginalLabel;
            TextBoxContent = OriginalTextBoxContent;
            TextBoxEnabled = OriginalTextBoxEnabled;
        }
    }

    #endregion
}
