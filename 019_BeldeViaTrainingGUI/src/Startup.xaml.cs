/*
 * Backs the startup window where the user chooses between running locally and connecting to a
 * server, sets the workspace folder and enters a server address. Most properties read and write
 * Properties.Settings.Default directly and raise PropertyChanged so bindings refresh. On Continue,
 * a remote choice turns the address text into a UriBuilder, fills in scheme and port, stores it as
 * ConnectUri, records it in the history and saves; a local choice or Quit only resets the builder
 * to localhost when the address has validation errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;

using BeldeVia.Training.UI;

using WPFRadioButton = System.Windows.Controls.RadioButton;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for Startup.xaml
    /// </summary>
    public partial class Startup: Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Null until Continue or CorrectUriBuilder creates it; exposed as ConnectUriBuilder.
        /// </summary>
        UriBuilder uriBuilder;
        String initializingMessage;

        public string InitializingMessage
        {
            get { return this.initializingMessage; }
            set
            {
                this.initializingMessage = value;
                this.RaisePropertyChanged("InitializingMessage");
            }
        }

        public string UserName { get; set; }

        public Startup()
        {
            InitializeComponent();

            // An empty stored path is replaced with the default workspace location before the
            // window binds to Path.
            if (Properties.Settings.Default.WorkspacePath.Length == 0)
                Properties.Settings.Default.WorkspacePath = Local.WorkspaceDirectory.DefaultPath;

            CServers.Text = ConvertUriForDisplay(Properties.Settings.Default.ConnectUri.ToString());

            DataContext = this;

            ContinueButton.Click += delegate(object o, RoutedEventArgs e)
            {
                try
                {
                    if (!this.RunLocally)
                    {
                        this.uriBuilder = new UriBuilder();
                        if (CServers.Text.Count() > 1)
                        {
                            this.uriBuilder = new UriBuilder(CServers.Text);

                            // Sets the scheme from the typed prefix, ignoring case; text with no
                            // known prefix keeps the scheme UriBuilder parsed.
                            if (CServers.Text.ToLower().StartsWith("http:"))
                                this.uriBuilder.Scheme = "http";
                            else if (CServers.Text.ToLower().StartsWith("https:"))
                                this.uriBuilder.Scheme = "https";
                            else if (CServers.Text.ToLower().StartsWith("tcp"))
                                this.uriBuilder.Scheme = "tcp";

                            if (!CServers.Text.Contains(":") || this.uriBuilder.Port == -1)
                                this.uriBuilder.Port = 46892;
                        }

                        Properties.Settings.Default.ConnectUri = uriBuilder.Uri;


                        // An address already in the history, with or without its final character
                        // (normally the trailing slash), is not added again; a new one goes to the
                        // front, most recent first.
                        if (!Properties.Settings.Default.HistoryUris.Contains(this.uriBuilder.ToString()) &&
                            !Properties.Settings.Default.HistoryUris.Contains(this.uriBuilder.ToString().Substring(0, this.uriBuilder.ToString().Length-1)))
                        {
                            Properties.Settings.Default.HistoryUris.Insert(0,this.uriBuilder.ToString());
                            RaisePropertyChanged("HistoryUris");
                        }

                        Properties.Settings.Default.Save();
                    }
                    else
                    {
                        // Running locally stores no address; only an address field with validation
                        // errors is replaced by the localhost defaults.
                        this.CorrectUriBuilder();
                    }
                }
                catch (System.Exception ee)
                {
                    MessageBox.Show(ee.Message);
                }
                
            };

            QuitButton.Click += delegate(object o, RoutedEventArgs e)
            {
                this.CorrectUriBuilder();

                Close();
            };
        }

        public bool ConnectToService
        {
            // A server connection needs ShowService; if local running is also offered, the stored
            // user choice decides, otherwise the server connection is forced.
            get { return ShowService && (!this.ShowLocal || Properties.Settings.Default.ConnectToService); }
            set
            {
                Properties.Settings.Default.ConnectToService = value;

                RaisePropertyChanged("ConnectToService");
            }
        }
        public bool RunLocally
        {
            // The inverse of ConnectToService, so setting it writes the same stored flag and
            // raises only ConnectToService's change.
            get { return !this.ConnectToService; }
            set { this.ConnectToService = !value; }
        }

        public UriBuilder ConnectUriBuilder
        {
            get { return uriBuilder; }
            set { uriBuilder = value; }
        }
        
        /// <summary>
        /// Because of limitations of the frame work the CanContinue Has to be evaluated by hand
        /// </summary>
        public bool CanContinue
        {
            // Local running can always continue; a server connection needs the address box to have
            // no validation errors.
            get { return (!this.ConnectToService) || Validation.GetErrors(CServers).Count + Validation.GetErrors(CServers).Count == 0; }
        }

        public bool LogDebug
        {
            get { return Properties.Settings.Default.LogDebug; }
            set { Properties.Settings.Default.LogDebug = value; }
        }

        /// <summary>
        /// Indication to show if the connection to a server should be allowed
        /// </summary>
        public bool ShowService { get; set; }

        /// <summary>
        /// Indication to show ifthe local execution of the gui is allowed
        /// </summary>
        public bool ShowLocal { get; set; }

        public bool IsExpertMode
        {
            get { return Properties.Settings.Default.IsExpertMode; }
        }

        #region Path

        /// <summary>
        /// Path to workspace
        /// </summary>
        public string Path
        {
            get { return Properties.Settings.Default.WorkspacePath; }
            set
            {
                Properties.Settings.Default.WorkspacePath = value;
                RaisePropertyChanged("Path");
            }
        }

        /// <summary>
        /// Removes at most one trailing slash; an empty string comes back unchanged because
        /// LastOrDefault then yields '\0'.
        /// </summary>
        string ConvertUriForDisplay(string s)
        {
            if (s.LastOrDefault() == '/') s = s.Substring(0, s.Length - 1);
            return s;
        }

        /// <summary>
        /// Built fresh on each read, so raising HistoryUris is what makes a bound list show new
        /// entries.
        /// </summary>
        public List<string> HistoryUris
        {
            get
            {
                var list = new List<string>();
                foreach (var s in Properties.Settings.Default.HistoryUris)
                {
                    list.Add(ConvertUriForDisplay(s));
                }
                return list;
            }
        }

        void BrowseWorkspacePath(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog browserDialog = new FolderBrowserDialog();
            browserDialog.ShowNewFolderButton = true;
            browserDialog.SelectedPath = this.Path;
            browserDialog.Description = Properties.Resources.PleaseSelectALocationWhichContainsTheWorkspaces;

            if (browserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Path = browserDialog.SelectedPath;
            }
        }
        #endregion


        void RaisePropertyChanged(string prop) {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        
        /// <summary>
        /// Only tells bindings to read CanContinue again, since its value depends on validation
        /// state that raises no change notice of its own.
        /// </summary>
        void Validate(object sender, object e)
        {
            RaisePropertyChanged("CanContinue");
        }

        /// <summary>
        /// Leaves the builder as it is when the address is valid; with validation errors it creates
        /// one if needed and points it at localhost on port 46892, keeping its scheme.
        /// </summary>
        void CorrectUriBuilder()
        {
            if (Validation.GetErrors(CServers).Count != 0)
            {
                if (ConnectUriBuilder == null)
                    ConnectUriBuilder = new UriBuilder();
                ConnectUriBuilder.Host = "localhost";
                ConnectUriBuilder.Port = 46892;
            }
        }

        void CreateUser_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
