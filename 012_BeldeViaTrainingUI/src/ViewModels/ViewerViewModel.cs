/*
 * Backs the main image viewer. It holds the current ViewKey, lazily loads that key's marking from
 * the database and renders its image in the chosen channel format. It also offers rename, remove,
 * add-to-set and reset-zoom commands, plus a context menu built from them. Setting ViewKey goes
 * through SetViewKey, which clamps the index to the marking's views and notifies every dependent
 * property. Database and stream events keep the view in sync, a RenameViewKeyChanged message jumps
 * to the first listed key, and Cleanup removes all three subscriptions.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

using BeldeVia;
using BeldeVia.UI;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using BeldeVia.UI.ViewModels;

using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ViewerViewModel : ViewModelBase, IViewerViewModel, IViewSetsViewModel
    {
        #region Constructor
        public ViewerViewModel(IDatabase database)
            : base(false)
        {
            // assigned in constructor
            Database = database;

            // callbacks
            Database.ChangedAsync += DatabaseChangedHandler;
            // The stream's busy state gates Rename and Remove, and its SampleNameRegex decides
            // whether labels say image or sample.
            Database.Stream.PropertyChanged += StreamPropertyChangedHandler;
            // event bus
            Messenger.Default.Register<RenameViewKeyChanged>(this, (m) => ViewKey = Database.List("", "", true).First());
            // clients
            ResetZoom = new RelayCommand(() => { UIView.ResetZoom(); }, () => (ViewKey != null));
            Rename = new RelayCommand(() =>
            {
                var data = new BeldeVia.UI.ViewModels.QueryNameData { Prompt = String.Format(BeldeVia.UI.Properties.Resources.New0Name, ImageOrSampleText), Name = ViewKey.SampleName };
                var dialog = new Dialog() { Title = String.Format(BeldeVia.UI.Properties.Resources.ViewCommand_Rename0, ImageOrSampleText), DataContext = data };
                // Closing or cancelling the name dialog leaves the database untouched.
                if (!dialog.ShowDialog().Value)
                {
                    return;
                }
                // The index is captured before renaming, because the key is rebuilt from the new
                // name together with this saved index.
                var origPosition = ViewKey.Index;
                Database.RenameImages(ViewKey.ToFilterString(), data.Name, RenameMode.Index);
                ServiceLocator.Instance.GetNewInstance<BeldeVia.Common.Utilities.IBusyService>().PrepareForLongRunningOperation(true);
                Database.Stream.Workspace.Save(false);
                ViewKey = new ViewKey(new FrameKey(data.Name, 0), origPosition);
            }, () => (ViewKey != null && !IsStreamBusy));
            Remove = new RelayCommand(() =>
            {
                // Only a Yes answer removes the matched images and saves the workspace.
                if (UIView.ShowMessageBox(String.Format(BeldeVia.UI.Properties.Resources.ViewCommand_Remove0Confirm, ImageOrSampleText), String.Format(BeldeVia.UI.Properties.Resources.ViewCommand_Remove0, ImageOrSampleText), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    Database.RemoveImages(ViewKey.ToFilterString());
                    ServiceLocator.Instance.GetNewInstance<BeldeVia.Common.Utilities.IBusyService>().PrepareForLongRunningOperation(true);
                    Database.Stream.Workspace.Save(false);
                }
            }, () => (ViewKey != null && !IsStreamBusy));
            AddSampleToSet = new RelayCommand(() =>
            {
                // The filter comes from the current key, so the dialog adds just the sample on
                // display to the chosen set.
                var dialog = new Dialog() { Title = BeldeVia.UI.Properties.Resources.ViewerCommand_AddSampleToSet, DataContext = new AddSamplesToSetViewModel(Database, viewKey.ToFilterString()) { Prompt = BeldeVia.UI.Properties.Resources.ViewerCommand_AddSampleToSetPrompt } };
                dialog.ShowDialog();
            }, () => (ViewKey != null));
        }
        #endregion Constructor

        #region Callback
        void StreamPropertyChangedHandler(object o, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsBusy")
            {
                // The CanExecute of Rename and Remove reads IsStreamBusy, so both must be queried
                // again whenever the stream's IsBusy changes.
                Remove.RaiseCanExecuteChanged();
                Rename.RaiseCanExecuteChanged();
            }
            if (e.PropertyName == "SampleNameRegex")
            {
                // The wording depends on SampleNameRegex, so its bindings must read it again.
                RaisePropertyChanged("ImageOrSampleText");
            }
        }
        #endregion Callback

        #region Properties
        public string ImageOrSampleText
        {
            get
            {
                // Only the exact string "(.*)" selects the image wording; any other regex, even an
                // equivalent one, selects sample.
                return Database.Stream.SampleNameRegex == "(.*)" ? BeldeVia.UI.Properties.Resources.Generic_Image : BeldeVia.UI.Properties.Resources.Generic_Sample;
            }
        }

        // assigned in constructor
        public IViewerView UIView { get; set; }
        public IDatabase Database { get; }

        ViewKey viewKey;
        public ViewKey ViewKey
        {
            get
            {
                return viewKey;
            }
            set
            {
                // initial is read before the new key is stored, so zoom resets only when moving
                // from no key to a key; UIView must be assigned by then, since the reset calls
                // into it.
                bool initial = ViewKey == null;
                //
                SetViewKey(value);
                //
                if (initial)
                {
                    ResetZoom.Execute(null);
                }
            }
        }
        public virtual string ViewInfo
        {
            get
            {
                if (this.Marking == null)
                {
                    return "";
                }
                // Width and height use up to two decimals, channels are summed over all image
                // infos, and bit depth comes from ImageInfo; for example "640x480 (3x 8-bit)".
                return String.Format("{0:#.##}x{1:#.##} ({2}x {3}-bit)", Marking.ImageInfo.Width, Marking.ImageInfo.Height, Marking.ImageInfos.Sum(ii => ii.Channels), Marking.ImageInfo.BitsPerChannel);
            }
        }
        public virtual bool ViewFocused { get { return false; } }
        public List<SetInfoViewModel> Sets
        {
            get
            {
                // A new list is built on every read, so each Sets notification hands bindings
                // fresh view models.
                return SetInfoViewModel.Create(this);
            }
        }
        public string ViewKeyString
        {
            get
            {
                return ViewKey?.ToString() ?? string.Empty;
            }
        }
        public virtual System.Windows.Media.Matrix InvViewPose { get { return System.Windows.Media.Matrix.Identity; } }

        // updated on ViewKey update
        protected IMarking marking;
        public IMarking Marking
        {
            get
            {
                // The marking loads on the first read after SetViewKey or a database change
                // cleared the cache, and stays null while ViewKey is null.
                if (marking == null && ViewKey != null)
                {
                    marking = Database.GetMarking(ViewKey);
                }
                return marking;
            }
        }

        // assigned on controller
        double _zoom;
        public double Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                _zoom = value;
                RaisePropertyChanged("Zoom");
            }
        }

        string displayChannelFormat = "";
        public virtual string DisplayChannelFormat
        {
            get
            {
                return displayChannelFormat;
            }
            set
            {
                displayChannelFormat = value;
                RaisePropertyChanged("DisplayChannelFormat");
                // Image is rendered from the channel format, so its binding must be read again.
                RaisePropertyChanged("Image");
            }
        }

        // updated on ViewKey update, SettingsChanged and DisplayChannels change
        public virtual BitmapSource Image
        {
            get
            {
                if (Marking == null)
                {
                    return null;
                }
                // Each read fetches and converts a new image from the database; the fetched image
                // is disposed right after conversion.
                using (var image = Database.GetImage(ViewKey, DisplayChannelFormat, 0))
                {
                    return image.BitmapSource();
                }
            }
        }

        public virtual IList<IMenuItemViewModel> ContextMenuViewModel
        {
            get
            {
                var list = new List<IMenuItemViewModel>();
                // The Sets submenu lists one checkable toggle per set, then a separator shown only
                // when sets exist, then the add-to-set command.
                list.Add(new MenuItemViewModel(BeldeVia.UI.Properties.Resources.Generic_Sets, Sets.Select(sivm => new MenuItemViewModel(sivm.Name, sivm.Toggle) { IsChecked = sivm.IsMember }).Concat(new List<MenuItemViewModel> { new SeparatorMenuItemViewModel { IsVisible = Sets.Count > 0 }, new MenuItemViewModel(string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Add0ToSet, ImageOrSampleText), AddSampleToSet) }).ToList<IMenuItemViewModel>()) { AutomationId = "ViewerContextMenu_Sets" });
                list.Add(new SeparatorMenuItemViewModel());
                list.Add(new MenuItemViewModel(String.Format(BeldeVia.UI.Properties.Resources.ViewCommand_Rename0, ImageOrSampleText), Rename) { AutomationId = "ViewerContextMenu_Rename" });
                list.Add(new MenuItemViewModel(String.Format(BeldeVia.UI.Properties.Resources.ViewCommand_Remove0, ImageOrSampleText), Remove) { AutomationId = "ViewerContextMenu_Remove" });
                return list;
            }
        }

        bool IsStreamBusy
        {
            get
            {
                return Database.Stream.IsBusy;
            }
        }
        #endregion Properties

        #region Commands
        public IRelayCommand ResetZoom { get; }
        public IRelayCommand Rename { get; }
        public IRelayCommand Remove { get; }
        public IRelayCommand AddSampleToSet { get; }
        #endregion Commands

        #region ViewModelBase
        public override void Cleanup()
        {
            base.Cleanup();
            //
            Database.ChangedAsync -= DatabaseChangedHandler;
            Database.Stream.PropertyChanged -= StreamPropertyChangedHandler;
            //
            Messenger.Default.Unregister<RenameViewKeyChanged>(this);
        }
        #endregion ViewModelBase

        #region Database Events
        protected virtual void DatabaseChangedHandler(ICollection<ViewKey> vks)
        {
            if (ViewKey == null)
            {
                return;
            }
            // With a null collection, the change is not narrowed to keys. The view is cleared if
            // its key no longer lists, and otherwise the marking is reloaded. With a collection,
            // only a change that includes the current key refreshes it.
            if (vks == null && Database.List(ViewKey.ToFilterString(), "", true).Count == 0)
            {
                // diplay image got deleted
                ViewKey = null;
            }
            else if (vks == null || vks.Any(k => k.Equals(ViewKey)))
            {
                // display image changed
                marking = null;
                RaisePropertyChanged("Marking");
                RaisePropertyChanged("Sets");
            }
        }
        #endregion Database Events

        protected virtual void SetViewKey(ViewKey value)
        {
            viewKey = value;
            marking = null;
            // Reading Marking here reloads it for the new key, because the cache was just cleared.
            if (ViewKey != null && Marking != null)
            {
                // The index is clamped into the marking's views. With 3 views, index 5 becomes 2
                // and -1 becomes 0. With no views, a high index becomes -1 and a negative one is
                // kept.
                if (this.ViewKey.Index >= Marking.Views.Count)
                {
                    viewKey = new ViewKey(viewKey, Marking.Views.Count - 1);
                }
                else if (this.ViewKey.Index < 0 && Marking.Views.Count > 0)
                {
                    viewKey = new ViewKey(viewKey, 0);
                }
            }
            // Notifications are raised after the clamp, so bindings see the final key.
            RaisePropertyChanged("ViewKey");
            RaisePropertyChanged("ViewKeyString");  // for drag'n drop
            RaisePropertyChanged("ViewInfo");
            RaisePropertyChanged("Sets");
            RaisePropertyChanged("Marking");
            RaisePropertyChanged("Image");
        }
    }
}
