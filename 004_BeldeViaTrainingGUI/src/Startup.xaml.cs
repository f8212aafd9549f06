/*
 * Startup window where the user picks between a local run and a service address, and sets the
 * workspace folder and debug logging, all backed by the application's Settings. The window is its
 * own DataContext and raises PropertyChanged so its bindings follow changes. Continue parses the
 * CServers text into uriBuilder, stores it as ConnectUri, adds it to the address history and saves
 * the settings. For a local run, or on Quit, CorrectUriBuilder points the builder at
 * localhost:46892 when the address box has validation errors. Callers read the result through
 * ConnectUriBuilder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using BeldeVia;
using BeldeVia.Training.Local;
using BeldeVia.Training.GUI.Properties;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for Startup.xaml
    /// </summary>
    public partial class Startup : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the Continue handler or through ConnectUriBuilder; CorrectUriBuilder creates it
        /// when the address box has errors and none was set.
        /// </summary>
        UriBuilder uriBuilder;

        public Startup()
        {
            // Created before InitializeComponent so HistoryUris has a list to read even if no
            // caller assigns one.
            DefaultCloudAddresses = new List<string>();
            InitializeComponent();

            // An empty stored workspace path falls back to WorkspaceDirectory.DefaultPath; the
            // change stays in memory until a later Settings.Save.
            if (Training.GUI.Properties.Settings.Default.WorkspacePath.Length == 0)
            {
                Training.GUI.Properties.Settings.Default.WorkspacePath = WorkspaceDirectory.DefaultPath;
            }

            CServers.Text = ConvertUriForDisplay(Training.GUI.Properties.Settings.Default.ConnectUri.ToString());
            // Set after InitializeComponent; the XAML bindings resolve against this window's own
            // properties.
            DataContext = this;

            ContinueButton.Click += (o, e) =>
            {
                try
                {
                    if (!RunLocally)
                    {
                        // Starts from a blank builder, so a box holding one character or none
                        // still yields a URI.
                        uriBuilder = new UriBuilder();
                        if (CServers.Text.Count() > 1)
                        {
                            uriBuilder = new UriBuilder(CServers.Text);

                            // The typed prefix, compared case-insensitively, decides the scheme;
                            // text starting with tcp becomes a tcp URI.
                            if (CServers.Text.ToLower().StartsWith("http:"))
                            {
                                uriBuilder.Scheme = "http";
                            }
                            else if (CServers.Text.ToLower().StartsWith("https:"))
                            {
                                uriBuilder.Scheme = "https";
                            }
                            else if (CServers.Text.ToLower().StartsWith("tcp"))
                            {
                                uriBuilder.Scheme = "tcp";
                            }

                            // Addresses without any colon, or where the builder reports port -1,
                            // get port 46892; e.g. typing server1 ends up on port 46892.
                            if (!CServers.Text.Contains(":") || uriBuilder.Port == -1)
                            {
                                uriBuilder.Port = 46892;
                            }
                        }

                        // Stored as ConnectUri before the history check, so it is kept even when
                        // the address is already listed.
                        Training.GUI.Properties.Settings.Default.ConnectUri = uriBuilder.Uri;
                        if (!Training.GUI.Properties.Settings.Default.HistoryUris.Contains(uriBuilder.ToString())
                            && !Training.GUI.Properties.Settings.Default.HistoryUris.Contains(uriBuilder.ToString().Substring(0, uriBuilder.ToString().Length - 1)))
                        {
                            // New addresses go to the front of the history, and HistoryUris is
                            // re-raised so bound lists rebuild.
                            Training.GUI.Properties.Settings.Default.HistoryUris.Insert(0, uriBuilder.ToString());
                            RaisePropertyChanged("HistoryUris");
                        }
                        Training.GUI.Properties.Settings.Default.Save();
                    }
                    else
                    {
                        // For a local run only the fallback from CorrectUriBuilder applies, and no
                        // settings are saved here.
                        CorrectUriBuilder();
                    }
                }
                catch (Exception ex)
                {
                    // Parsing errors, such as a malformed address, are reported to the user in a
                    // message box.
                    MessageBox.Show(ex.Message);
                }
            };
            QuitButton.Click += (o, e) =>
            {
                // The fallback is applied before closing, so a caller reading ConnectUriBuilder
                // after Quit sees localhost:46892 whenever the address box had errors.
                CorrectUriBuilder();
                Close();
            };
        }

        #region Properties
        public string InitializingMessage
        {
            get { return initializingMessage; }
            // Notifies on each assignment so a bound status text shows every new message.
            set { initializingMessage = value; RaisePropertyChanged("InitializingMessage"); }
        }

        public string UserName { get; set; }

        public bool RunLocally
        {
            get
            {
                return !ConnectToService;
            }
            set
            {
                // Mirror of ConnectToService: setting RunLocally to true stores false as the
                // ConnectToService setting.
                ConnectToService = !value;
            }
        }

        public bool ConnectToService
        {
            // True only when the service option is shown; if the local option is hidden the stored
            // choice is ignored, e.g. ShowService true and ShowLocal false gives true even with
            // the setting false.
            get { return ShowService && (!ShowLocal || Training.GUI.Properties.Settings.Default.ConnectToService); }
            set
            {
                Training.GUI.Properties.Settings.Default.ConnectToService = value;
                RaisePropertyChanged("ConnectToService");
            }
        }

        /// <summary>
        /// Exposes the builder filled by Continue or CorrectUriBuilder; it stays null if neither
        /// ran or CorrectUriBuilder found no errors.
        /// </summary>
        public UriBuilder ConnectUriBuilder
        {
            get { return uriBuilder; }
            set { uriBuilder = value; }
        }

        public bool CanContinue
        {
            get
            {
                // Reads ConnectToService, so a hidden local option counts as the service choice.
                if (!ConnectToService)
                {
                    // A local run needs no address, so it can always continue.
                    return true;
                }
                else
                {
                    // Continuing to the service requires the address box to have no validation
                    // errors.
                    var numErrors = Validation.GetErrors(CServers).Count + Validation.GetErrors(CServers).Count;
                    return numErrors == 0;
                }
            }
        }

        public bool LogDebug
        {
            get
            {
                // Reads and writes the setting directly, without a change notification.
                return Training.GUI.Properties.Settings.Default.LogDebug;
            }
            set
            {
                Training.GUI.Properties.Settings.Default.LogDebug = value;
            }
        }

        public bool ShowService { get; set; }
        public bool ShowCloudOnly { get; set; }

        public List<string> DefaultCloudAddresses { get; set; }

        public bool ShowLocal { get; set; }
        public bool IsExpertMode
        {
            get
            {
                return Training.GUI.Properties.Settings.Default.IsExpertMode;
            }
        }

        public string Path
        {
            get
            {
                return Training.GUI.Properties.Settings.Default.WorkspacePath;
            }
            set
            {
                // Writes straight into the settings and notifies, so bindings pick up the browse
                // result.
                Training.GUI.Properties.Settings.Default.WorkspacePath = value;
                RaisePropertyChanged("Path");
            }
        }

        string ConvertUriForDisplay(string s)
        {
            // Drops a single trailing slash; an empty string returns unchanged because
            // LastOrDefault yields '\0'.
            if (s.LastOrDefault() == '/') s = s.Substring(0, s.Length - 1);

            return s;
        }

        public List<string> HistoryUris
        {
            get
            {
                // A fresh list is built on each read, so bindings only see new entries after a
                // HistoryUris change notification.
                List<string> hist = new List<string>();
                // Cloud defaults come first only when ShowCloudOnly is set; the saved history
                // always follows, every entry shown without its trailing slash.
                if (ShowCloudOnly)
                {
                    foreach (string cloudAdr in DefaultCloudAddresses)
                        hist.Add(ConvertUriForDisplay(cloudAdr));
                }
                foreach (string savedAdr in Training.GUI.Properties.Settings.Default.HistoryUris)
                    hist.Add(ConvertUriForDisplay(savedAdr));
                return hist;
            }
        }
        #endregion


        #region Events
        private void BrowseWorkspacePath(object sender, RoutedEventArgs e)
        {
            // The WinForms folder dialog opens at the current workspace path and lets the user
            // create new folders.
            var dialog = new FolderBrowserDialog();
            dialog.ShowNewFolderButton = true;
            dialog.SelectedPath = Path;
            dialog.Description = Training.GUI.Properties.Resources.PleaseSelectALocationWhichContainsTheWorkspaces;

            var result = dialog.ShowDialog();
            // Only OK changes Path; cancelling keeps the old folder.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                Path = dialog.SelectedPath;
            }
        }

        private void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private string initializingMessage;

        private void Validate(object sender, object e)
        {
            // Only re-raises CanContinue, so controls bound to it re-read the validation state of
            // the address box.
            RaisePropertyChanged("CanContinue");
        }

        private void CorrectUriBuilder()
        {
            // With no validation errors the builder is left as it is, possibly null.
            var numErrors = Validation.GetErrors(CServers).Count;
            if (numErrors != 0)
            {
                // Creates a builder when none exists, then forces host localhost and port 46892,
                // keeping any scheme already set.
                if (ConnectUriBuilder == null)
                    ConnectUriBuilder = new UriBuilder();
                ConnectUriBuilder.Host = "localhost";
                ConnectUriBuilder.Port = 46892;
            }
        }

        private void CreateUser_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion


    }
}
