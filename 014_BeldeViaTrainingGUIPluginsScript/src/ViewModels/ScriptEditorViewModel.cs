/*
 * Backs a tabbed C# script editor: commands open, create and save files in CodeTextEditor tabs,
 * and a trailing "*" in the tab header marks unsaved text. The selected tab's file is compiled
 * with Roslyn against the process's non-dynamic assemblies plus DLLs the user adds. A run saves
 * first, emits the compilation into memory, loads it and calls static Main on the type Script from
 * a worker task, passing TargetTool. isScriptExecuting blocks a second run and console clearing
 * until a finish, cancel, fault or compile-failure path resets it.
 */
using ICSharpCode.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BeldeVia.Training.GUI.Plugins.ScriptEditor.Models;
using BeldeVia.Training.GUI.Plugins.ScriptEditor.Properties;
using BeldeVia.UI;

namespace BeldeVia.Training.GUI.Plugins.ScriptEditor.ViewModels
{
    public class ScriptEditorViewModel
    {
        /// <summary>
        /// Path of the temp file behind untitled tabs; it is created on the first NewFileClick and
        /// reused by later calls, which reopen the same file.
        /// </summary>
        public string tempFileName;
        /// <summary>
        /// Scratch copy of the selected tab's header text, overwritten by each handler that reads
        /// it.
        /// </summary>
        public string currentFileName;
        /// <summary>
        /// One completion engine shared by every tab opened here; AddAssembly feeds it the same
        /// DLLs the compiler will reference.
        /// </summary>
        private CSharpCompletion completion;

        /// <summary>
        /// Replaced at the start of each run; it is null until the first run, which is why
        /// CancelScriptExecution checks it.
        /// </summary>
        public CancellationTokenSource cts;
        /// <summary>
        /// Set when a run starts and cleared when it ends; while it is set, further run and
        /// clear-console clicks are ignored.
        /// </summary>
        public bool isScriptExecuting;

        /// <summary>
        /// Makes InitializeDisplay act only on its first call, so repeated calls do not open extra
        /// untitled tabs.
        /// </summary>
        private bool isInitialized;

        public IScriptEditorView ScriptEditorView { get; set; }
        public IScriptEditorPlugin ScriptEditorPlugin { get; set; }

        public ITool TargetTool { get; set; }

        /// <summary>
        /// Snapshot of the assemblies loaded when this view model is built; dynamic assemblies,
        /// which have no file behind them, are left out. CompileScript removes entries from this
        /// list itself, so a removal lasts for every later compile.
        /// </summary>
        private List<Assembly> loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(p => !p.IsDynamic).ToList();
        /// <summary>
        /// Paths of DLLs chosen in AddAssembly; CompileScript references them and
        /// LoadFromExternalDirectory resolves runtime loads from them.
        /// </summary>
        public List<string> externalAssemblies = new List<string>();

        public ScriptEditorViewModel()
        {
            completion = new CSharpCompletion(loadedAssemblies);
        }

        /// <summary>
        /// Each command getter builds a new RelayCommand on every read, wrapping a handler method
        /// of this view model.
        /// </summary>
        public ICommand InitializeDisplayCommand
        {
            get { return new RelayCommand(InitializeDisplay); }
        }

        public ICommand NewFileCommand
        {
            get { return new RelayCommand(NewFileClick); }
        }
        public ICommand OpenFileCommand
        {
            get { return new RelayCommand(OpenFileClick); }
        }
        public ICommand SaveFileCommand
        {
            get { return new RelayCommand(SaveFileClick); }
        }
        public ICommand AddAssemblyCommand
        {
            get { return new RelayCommand(AddAssembly); }
        }
        public ICommand RunScriptCommand
        {
            get { return new RelayCommand(ScriptCompileandRunClick); }
        }
        public ICommand CancelScriptCommand
        {
            get { return new RelayCommand(CancelScriptExecution); }
        }
        public ICommand ClearConsoleCommand
        {
            get { return new RelayCommand(ClearConsoleWindowClick); }
        }

        public void OpenFileClick()
        {
            var fileDialog = new DefaultOpenFileDialog
            {
                Title = Resources.OpenScript,
                Filter = Resources.CSharpScripts + " (*.cs)|*.cs",
                DefaultExt = ".cs",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };

            // Only an OK result opens the file; cancelling the dialog leaves the tabs unchanged.
            if (System.Windows.Forms.DialogResult.OK == fileDialog.ShowDialog())
            {
                OpenFile(fileDialog.FileName);
            }
        }

        /// <summary>
        /// Wraps a CodeTextEditor loaded from fileName in a new selected TabItem whose header is a
        /// label, a spacer and a close button. With no header, the label shows the file's last path
        /// segment and Tag keeps the full path. A given header, used for untitled tabs, is shown as
        /// is and Tag stays unset.
        /// </summary>
        public void OpenFile(string fileName, string header = null)
        {
            var document = new CodeTextEditor();
            document.FontFamily = new FontFamily("Consolas");
            document.FontSize = 12;
            document.Completion = completion;
            document.OpenFile(fileName);
            document.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("C#");
            // Subscribed after OpenFile has loaded the text, so the loading itself does not reach
            // OnTextChanged.
            document.TextChanged += OnTextChanged;

            char[] delimiter = { Path.DirectorySeparatorChar };
            // Splitting on the platform separator leaves the file name last; for example, a path
            // ending in \scripts\demo.cs yields demo.cs as the label.
            string[] parts = fileName.Split(delimiter);
            var longName = parts.Last();

            var newTab = new TabItem();
            newTab.Content = document;
            newTab.IsSelected = true;

            var label = new TextBlock
            {
                ToolTip = fileName,
                VerticalAlignment = VerticalAlignment.Center,               
            };

            // Handle unnamed tab (Untitled) upon clicking NewFile button
            if (header == null)
            {
                newTab.Tag = fileName;
                label.Text = longName;
            }
            else
            {
                label.Text = header;
            }

            Button closeButton = new Button
            {
                Content = "X", 
                HorizontalAlignment = HorizontalAlignment.Center, 
                VerticalAlignment = VerticalAlignment.Center
            };
            // OnCloseButtonClick walks up from this button to the StackPanel header and then to
            // the TabItem, so the header layout built here must keep that nesting.
            closeButton.Click += OnCloseButtonClick;

            StackPanel stackPanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(new TextBlock { Text = " " });
            stackPanel.Children.Add(closeButton);

            newTab.Header = stackPanel;

            ScriptEditorView.TabItemAdd(newTab);
        }

        /// <summary>
        /// Lets the user pick a DLL, reads its assembly name from the file, and rejects it if the
        /// view's assembly list already holds that name. An accepted DLL is recorded in
        /// externalAssemblies for compilation and runtime resolution, listed in the view and added
        /// to code completion.
        /// </summary>
        public void AddAssembly()
        {
            //Get filename
            var fileDialog = new DefaultOpenFileDialog
            {
                Title = Resources.LoadAssembly,
                Filter = Resources.Assembly + " (*.dll)|*.dll",
                DefaultExt = ".dll",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };

            if (System.Windows.Forms.DialogResult.OK == fileDialog.ShowDialog())
            {
                AssemblyName assemblyLoaded = AssemblyName.GetAssemblyName(fileDialog.FileName);
                // Duplicates are judged by simple name only, so another version of an already
                // listed assembly is rejected as well.
                string[] AssemblyCheck = ScriptEditorView.AssemblyListGet();

                // Check against duplicates
                if (AssemblyCheck.Contains(assemblyLoaded.Name))
                {
                    MessageBox.Show(Resources.AssemblyAlreadyLoaded);
                    return;
                }
                else
                {
                    externalAssemblies.Add(fileDialog.FileName);
                    ScriptEditorView.AssemblyListAdd(assemblyLoaded.Name);
                    completion.AddAssembly(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Marks the selected tab as unsaved by appending one "*" to its header, so demo.cs becomes
        /// demo.cs*. A header that already holds a star, including Untitled*, is left alone, so
        /// repeated edits add no more stars.
        /// </summary>
        public void OnTextChanged(object sender, EventArgs e)
        {
            //Get the current tab header
            currentFileName = ScriptEditorView.TabItemGetHeader();

            if (currentFileName.Contains("*"))
            {
                return;
            }
            else
            {
                //Add * to the current tab header
                currentFileName += "*";
                ScriptEditorView.TabItemSetHeader(currentFileName);
            }
        }

        /// <summary>
        /// Opens the first untitled tab and writes the console banner, once per view model.
        /// </summary>
        public void InitializeDisplay()
        {
            if(!isInitialized)
            {
                NewFileClick();
                ClearConsoleWindowClick();
                isInitialized = true;
            }
        }

        /// <summary>
        /// The first call writes the new-file template, UTF-8 encoded, to a GUID-named .cs file in
        /// the temp folder. Later calls skip the write and open that same file in another untitled
        /// tab.
        /// </summary>
        public void NewFileClick()
        {
            //Auto save temp file for unnamed tabs
            if (tempFileName == null)
            {
                tempFileName = Path.GetTempPath() + Guid.NewGuid().ToString() + ".cs";

                using (FileStream fs = new FileStream(tempFileName, FileMode.Create))
                {
                    var defScriptTemplate = new DefScriptTemplate();
                    String defaultScriptTemplate = defScriptTemplate.NewFileTemplate;

                    Byte[] title = new UTF8Encoding(true).GetBytes(defaultScriptTemplate);
                    fs.Write(title, 0, title.Length);
                }

                // The header must be exactly Untitled*, because SaveFileClick, the run command and
                // CompileScript compare against this string. Its star also means OnTextChanged
                // never adds another.
                OpenFile(tempFileName, "Untitled*");
            }
            else
            {
                OpenFile(tempFileName, "Untitled*");
            }
        }

        /// <summary>
        /// Saves the selected tab. An untitled tab goes through a Save As dialog; cancelling it
        /// returns with the header unchanged, and callers detect this by the star still being
        /// there. A named tab is written back to its stored path and the star is removed.
        /// </summary>
        public void SaveFileClick()
        {
            var document = ScriptEditorView.TabItemGetContent() as CodeTextEditor;
            currentFileName = ScriptEditorView.TabItemGetHeader(); //Get current tab item's header

            if (currentFileName == "Untitled*")
            {
                var dialog = new SaveFileDialog
                {
                    Title = Resources.SaveScript,
                    Filter = string.Format("C# (*.cs)|*.cs|Xml (*.xml)|*.xml|{0} (*.*)|*.*", Resources.AllFiles),
                    DefaultExt = ".cs",
                    AddExtension = true,
                    RestoreDirectory = true,
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
                };

                //Save and update tab header value to the new filename
                if (dialog.ShowDialog() == true)
                {
                    document.Save(dialog.FileName);
                    // Stores the chosen path on the tab; with the header no longer Untitled*,
                    // later saves and compiles take the path branch instead of the dialog.
                    ScriptEditorView.TabItemSetPath(dialog.FileName);
                    currentFileName = Path.GetFileName(dialog.FileName);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Trim removes stars at either end, so demo.cs* becomes demo.cs.
                currentFileName = currentFileName.Trim('*');
                document.Save(ScriptEditorView.TabItemGetPath());
            }

            //Update tab header to normal upon saving
            ScriptEditorView.TabItemSetHeader(currentFileName);
        }

        /// <summary>
        /// Only signals the run's token; the running script stops only where code observing that
        /// token throws.
        /// </summary>
        public void CancelScriptExecution()
        {
            if (cts != null)
                cts.Cancel();
        }

        public void ClearConsoleWindowClick()
        {
            // Ignored during a run so that run's output is not wiped.
            if (!isScriptExecuting)
            {
                ScriptEditorView.ConsoleBoxClear();
                ScriptEditorView.ConsoleBoxAppendText("==========================<: " + Resources.EditorOutput + " :>==========================");
            }
        }

        /// <summary>
        /// Runs the selected script: it marks a run as active, saves so the file on disk matches
        /// the editor, then compiles that file and, on success, starts it on a worker task. A tab
        /// that is still untitled after saving is not run. Compile errors are listed in the
        /// console; run results are reported by the task or its continuation.
        /// </summary>
        public void ScriptCompileandRunClick()
        {
            if (!isScriptExecuting)
            {
                isScriptExecuting = true;
                // CompileScript reads the file from disk, so unsaved edits would be missed without
                // this save.
                SaveFileClick();
                cts = new CancellationTokenSource();
                // The tool is captured once per run; changing the plugin's selection later does
                // not affect the running script.
                TargetTool = ScriptEditorPlugin.selectedTool;

                //Compilation of scripts HAS TO BE ON THE MAIN/UI thread
                if (ScriptEditorView.TabItemGetHeader() != "Untitled*")
                {
                    try
                    {
                        ScriptEditorView.ConsoleBoxClear();
                        ScriptEditorView.ConsoleBoxAppendText("==========================<: " + Resources.EditorOutput + " :>==========================");
                        CSharpCompilation compilation = CompileScript();

                        if (compilation != null)
                        {
                            ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.CompilingScript + Environment.NewLine);
                            MemoryStream memStreamAssembly = new MemoryStream();
                            // The assembly is emitted into memory only; its bytes are loaded later
                            // from this stream.
                            var compileResult = compilation.Emit(memStreamAssembly);

                            // successfully compiled
                            if (compileResult.Success)
                            {
                                ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.CompilationSuccessful + Environment.NewLine);
                                ScriptEditorView.ConsoleBoxAppendText("-----------------------------------------------------------------------" + Environment.NewLine);
                                ScriptEditorView.ConsoleBoxAppendText(Resources.ScriptRunning + Environment.NewLine);

                                try
                                {
                                    //Execution of Script
                                    // use a new worker thread to run the script. thus the GUI keeps responsive
                                    Task.Factory.StartNew(() =>
                                    {
                                        //Redirect console output stream to text block 
                                        ScriptEditorView.ConsoleBoxSetOut(cts);
                                        // Main is called with exactly this one argument. A Main
                                        // with another parameter list makes InvokeMember throw
                                        // MissingMethodException, which the fault path reports.
                                        object[] par = new object[] { TargetTool };

                                        // resolver required if runtime references separate assemblies which are not used for compilation 
                                        AppDomain.CurrentDomain.AssemblyResolve += LoadFromExternalDirectory;

                                        // The resolver added just above is needed when this
                                        // in-memory assembly references an external DLL the
                                        // runtime cannot find by itself; the resolver looks the
                                        // name up in externalAssemblies.
                                        Assembly assembly = Assembly.Load(memStreamAssembly.ToArray());
                                        // The script must define a top-level type named Script,
                                        // outside any namespace, with a static Main; the null
                                        // target makes InvokeMember call a static method.
                                        Type type = assembly.GetType("Script");
                                        object res = type.InvokeMember(
                                            "Main",
                                            BindingFlags.InvokeMethod,
                                            null,
                                            null,
                                            par);

                                        //Completion Execution
                                        Application.Current.Dispatcher.Invoke((Action)delegate
                                        {
                                            // The console box and the flag are updated through the
                                            // dispatcher because this code runs on the worker
                                            // thread.
                                            ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + "-----------------------------------------------------------------------");
                                            ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.ScriptExecutionCompleted + " \\(^w^)/" + Environment.NewLine);
                                            ScriptEditorView.ConsoleBoxAppendText("=======================================================================" + Environment.NewLine);
                                            ScriptEditorView.ConsoleBoxScrollToEnd();
                                            isScriptExecuting = false;
                                        });
                                    })
                                        .ContinueWith(t =>
                                        {
                                            //Cancellation of Execution
                                            if (cts.IsCancellationRequested)
                                            {
                                                // The continuation runs after the task ends, however
                                                // it ended. Cancellation is tested first, so a
                                                // script stopped by OperationCanceledException shows
                                                // the canceled block rather than the exception
                                                // block. A normal finish with no cancel request
                                                // takes neither branch.
                                                Application.Current.Dispatcher.Invoke((Action)delegate
                                                {
                                                    ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + "-----------------------------------------------------------------------");
                                                    ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.ScriptExecutionCanceled + " <(-_-#)>" + Environment.NewLine);
                                                    ScriptEditorView.ConsoleBoxAppendText("=======================================================================" + Environment.NewLine);
                                                    ScriptEditorView.ConsoleBoxScrollToEnd();
                                                    isScriptExecuting = false;
                                                });
                                                return;
                                            }

                                            //Execution Failed
                                            if (t.IsFaulted)
                                            {
                                                Application.Current.Dispatcher.Invoke((Action)delegate
                                                {
                                                    // Handle returns true for every inner exception and
                                                    // only adds a hint for MissingMethodException; the
                                                    // full details are printed just below.
                                                    t.Exception.Handle((x) =>
                                                    {
                                                        if (x is MissingMethodException)
                                                        {
                                                            ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.OnlyAToolCanBePassedToMain + Environment.NewLine);
                                                        }

                                                        return true;
                                                    });
                                                    
                                                    foreach (var e in t.Exception.InnerExceptions)
                                                    {
                                                        Console.WriteLine(e.ToString());
                                                    }

                                                    ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + "-----------------------------------------------------------------------");
                                                    ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.ScriptThrewExceptions + " \\(-_-)/" + Environment.NewLine);
                                                    ScriptEditorView.ConsoleBoxAppendText("=======================================================================");
                                                    ScriptEditorView.ConsoleBoxScrollToEnd();
                                                    isScriptExecuting = false;
                                                });
                                            }
                                        });
                                }
                                catch
                                {
                                    // Catches only a failure to start the task; exceptions thrown
                                    // by the script arrive in the continuation instead.
                                    return;
                                }
                            }
                            // not successfully compiled. show the compile errors
                            else
                            {
                                // Every diagnostic Emit returned is printed, warnings included, in
                                // the order given.
                                ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.CompilationUnsuccessfulDiagnosticResults);

                                foreach (Diagnostic diagnostic in compileResult.Diagnostics)
                                {
                                    string diagString = diagnostic.ToString();
                                    ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + diagString);
                                }

                                ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + "-----------------------------------------------------------------------");                                
                                ScriptEditorView.ConsoleBoxAppendText(Environment.NewLine + Resources.ScriptCompilationFailed + " < (*o*)>" + Environment.NewLine);
                                ScriptEditorView.ConsoleBoxAppendText("=======================================================================");
                                ScriptEditorView.ConsoleBoxScrollToEnd();
                                isScriptExecuting = false;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        MessageBox.Show(Resources.ScriptExecutionCanceled);
                    }
                    catch
                    {
                        // The flag is cleared before rethrowing so a later run is not blocked.
                        isScriptExecuting = false;
                        throw;
                    }
                }
                else
                {
                    // Reached when the save dialog was cancelled for an untitled tab; nothing is
                    // compiled.
                    isScriptExecuting = false;
                }
            }
        }

        // Close button
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes the tab whose close button was clicked, first selecting that tab because the
            // header and save calls act on the selected tab. An unsaved tab asks Yes, No or
            // Cancel. Yes saves but still aborts the close if the star remains, as when Save As is
            // cancelled. Cancel aborts, and No closes without saving.
            try
            {
                //Cast the element that raised the event as a Button
                Button button = sender as Button;

                //Get the parent of the button (our header which was a StackPanel)
                FrameworkElement element = button.Parent as FrameworkElement;

                //Get the StackPanel's parent
                TabItem tabItem = element.Parent as TabItem;

                //Get tabItem parent which is our TabControl
                TabControl tabContol = tabItem.Parent as TabControl;

                //Set the selected item to the one that was clicked
                tabContol.SelectedItem = tabItem;

                //Get the current open file name from the tab
                currentFileName = ScriptEditorView.TabItemGetHeader();

                if (currentFileName.Contains("*")) 
                {
                    // The prompt shows the name without stars, so an untitled tab is named
                    // Untitled.
                    var res = MessageBox.Show(string.Format(Resources.SaveChangesTo0, currentFileName.Trim('*')), Resources.ScriptEditor, MessageBoxButton.YesNoCancel);

                    switch (res)
                    {
                        case MessageBoxResult.Yes:
                            SaveFileClick();
                            if (ScriptEditorView.TabItemGetHeader().Contains("*"))
                            {
                                e.Handled = true;
                                return;
                            }
                            break;
                        case MessageBoxResult.Cancel:
                            e.Handled = true; // Indicate we have handled the event
                            return;
                    }
                }

                //Remove it from our tab control
                tabContol.Items.Remove(tabItem);

                //Indicate we have handled the event
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // Any failure while walking the tree or saving is shown in a message box instead
                // of escaping the click handler.
                MessageBox.Show(ex.Message, Resources.ErrorWhileTryingToClose);
            }
        }

        //Looks for external source if Assembly cannot be found in compiled script
        public Assembly LoadFromExternalDirectory(Object sender, ResolveEventArgs args)
        {
            // Finds the external DLL whose full assembly name equals the requested one, loading
            // each candidate with LoadFrom to read its name, and returns that DLL loaded again
            // from its path. With no match the path stays empty, File.Exists fails and null is
            // returned, so the load fails unless another resolver supplies the assembly.
            string strTempAssmbPath = "";

            foreach (var assemblyFile in externalAssemblies)
            {
                if (args.Name == Assembly.LoadFrom(assemblyFile).FullName)
                {
                    strTempAssmbPath = assemblyFile;
                    break;
                }
            }

            if (!File.Exists(strTempAssmbPath))
            {
                return null;
            }

            Assembly MyAssembly;
            MyAssembly = Assembly.LoadFrom(strTempAssmbPath);

            return MyAssembly;
        }

        /// <returns>Returns a CSharpCompilation which can easily be used. to emit a dll there is a built in method</returns>
        public CSharpCompilation CompileScript()
        {
            // Returns null for the untitled tab, which has no saved path; otherwise it compiles
            // the file path stored for the selected tab.
            if (ScriptEditorView.TabItemGetHeader() == "Untitled*")
            {
                return null;
            }

            return CompileScript(ScriptEditorView.TabItemGetPath());
        }

        /// <summary>Compiles the script file at path against the loaded and external assemblies.</summary>
        public CSharpCompilation CompileScript(string path)
        {
            // Builds a DLL compilation of the file's text, named after the file, without compiling
            // it yet; for example, demo.cs gives the assembly name demo. Each external DLL is
            // referenced, and any loaded assembly with the same full name is dropped so the
            // external file wins. The remaining loaded assemblies with a file location are
            // referenced too. Errors only appear when the caller emits.
            string assemblyName = Path.GetFileNameWithoutExtension(path);
            string code = File.ReadAllText(path);

            var assemblies = loadedAssemblies;
            var references = new List<MetadataReference>();

            foreach (var assemblyFile in externalAssemblies)
            {
                //remove equivalent loaded assemblies in favor for external assemblies
                for(int i = (assemblies.Count - 1); i > -1; i--)
                {
                    if(Assembly.LoadFrom(assemblyFile).FullName == assemblies[i].FullName)
                    {
                        assemblies.Remove(assemblies[i]);
                    }
                }

                MetadataReference adding = MetadataReference.CreateFromFile(assemblyFile);
                references.Add(adding);
            }

            foreach (var assembly in assemblies)
            {
                // Assemblies without a file location cannot become file references and are
                // skipped.
                if (!string.IsNullOrEmpty(assembly.Location))
                {
                    MetadataReference adding = MetadataReference.CreateFromFile(assembly.Location);
                    references.Add(adding);
                }

            }

            //Compile ScriptEditor
            List<string> namespacesToEnable = new List<string> {                 
                 "System"
                ,"System.Collections.Generic"
                ,"System.Linq"
                ,"System.Text"
                ,"BeldeVia.Training.UI"
            };

            // Overflow checks make arithmetic in scripts checked by default, so an overflow throws
            // at run time and is reported by the fault path. The Debug level keeps the code
            // unoptimized.
            var crossPlatformOptions = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)
                .WithUsings(namespacesToEnable)
                .WithOverflowChecks(true)
                .WithOptimizationLevel(OptimizationLevel.Debug)
                .WithPlatform(Microsoft.CodeAnalysis.Platform.AnyCpu);

            SourceText sourceText = Microsoft.CodeAnalysis.Text.SourceText.From(code, System.Text.Encoding.UTF8);

            SyntaxTree tree = SyntaxFactory.ParseSyntaxTree(sourceText);

            CSharpCompilation cSharpCompilation = CSharpCompilation.Create(assemblyName, new[] { tree }, references, crossPlatformOptions);

            return cSharpCompilation;
        }



    }
}
