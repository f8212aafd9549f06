/*
 * This view model backs a viewer for one image. It holds the current view key, loads the marking
 * and image from the database on demand, and offers reset-zoom, rename, remove and add-to-set
 * commands along with a context menu built from them. The constructor subscribes to the database's
 * ChangedAsync event and to the stream's property changes, and Cleanup removes both handlers.
 * Setting ViewKey clamps the view index to the marking's views and raises change notifications for
 * every dependent property; the first assignment also resets zoom. A database change either clears
 * the key when its image is gone or drops the cached marking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using System.Windows.Media;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI.ViewModels.DatabaseExplorer;

namespace BeldeVia.Training.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using BeldeVia.Training.UI;
    using BeldeVia.Training.UI.Properties;
    using BeldeVia.Training.UI.ViewModels;
    using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
    using BeldeVia.UI;
    using BeldeVia.UI.ViewModels;
    using BeldeVia.UI.ViewModels.DatabaseExplorer;

    public class ViewerViewModel : ViewModelBase, IViewerViewModel, IViewSetsViewModel
    {
        private ViewKey viewKey;
        protected IMarking marking;
        private double _zoom;
        /// <summary>
        /// The display channel format starts empty and is passed to GetImage as is until it is set.
        /// </summary>
        private string displayChannelFormat = "";


        public ViewerViewModel(IDatabase database)
            : base(false)
        {
            Database = database;
            Database.ChangedAsync += DatabaseChangedHandler;
            (Database.Stream as INotifyPropertyChanged).PropertyChanged += StreamPropertyChangedHandler;
            // Every command needs a current key, and Rename and Remove also need the stream to be
            // idle. Their CanExecute is raised again when the stream's IsBusy changes.
            ResetZoom = new RelayCommand(() => UIView.ResetZoom(), () => ViewKey != null);
            Rename = new RelayCommand(() => {
                var vm = new QueryNameData() { Prompt = string.Format(Resources.New0Name, ImageOrSampleText), Name = ViewKey.SampleName };
                var dlg = new Dialog()
                {
                    Title = string.Format(Resources.ViewCommand_Rename0, ImageOrSampleText),
                    DataContext = vm
                };
                // If the dialog is cancelled, nothing is renamed.
                if (!dlg.ShowDialog().Value)
                {
                    return;
                }

                using (Database.DeferChangedSignal())
                {
                    Database.RenameImages(ViewKey.ToFilterString(), vm.Name, RenameMode.SampleAndImage);

                    // The key moves to the new name with frame 0 and keeps its view index, which
                    // is read from the old key before the assignment replaces it.
                    this.ViewKey = new ViewKey(new FrameKey(vm.Name, 0), ViewKey.Index);
                }
            }, () => ViewKey != null && !IsStreamBusy);

            Remove = new RelayCommand(() =>
            {
                if (UIView.ShowMessageBox(string.Format(Resources.ViewCommand_Remove0Confirm, ImageOrSampleText), string.Format(Resources.ViewCommand_Remove0, ImageOrSampleText), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning) == System.Windows.MessageBoxResult.Yes)
                {
                    Database.RemoveImages(ViewKey.ToFilterString());
                    // The workspace is saved right after removal; the change handler then clears
                    // ViewKey if the image can no longer be listed.
                    WorkspaceCommands.Save.Execute(null, null);
                }
            }, () => ViewKey != null && !IsStreamBusy);


            AddSampleToSet = new RelayCommand(() =>
            {
                var vm = new Dialog()
                {
                    Title = Resources.ViewerCommand_AddSampleToSet,
                    DataContext = new AddSamplesToSetViewModel(Database, viewKey.ToFilterString())
                    {
                        Prompt = Resources.ViewerCommand_AddSampleToSetPrompt
                    }
                };
                vm.ShowDialog();
            }, () => ViewKey != null);
        }

        public string ImageOrSampleText
        {
            // The pattern "(.*)" takes the whole name as the sample name, so each image is its own
            // sample and the UI says Image; any other pattern gives Sample.
            get { return (Database.Stream.SampleNameRegex == "(.*)") ? Resources.Generic_Image : Resources.Generic_Sample; }
        }
        public override void Cleanup()
        {
            base.Cleanup();

            Database.ChangedAsync -= DatabaseChangedHandler;
            (Database.Stream as INotifyPropertyChanged).PropertyChanged -= StreamPropertyChangedHandler;
        }

        private void StreamPropertyChangedHandler(object o, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsBusy")
            {
                Remove.RaiseCanExecuteChanged(true);
                Rename.RaiseCanExecuteChanged(true);
            }
            else if (e.PropertyName == "SampleNameRegex")
            {
                RaisePropertyChanged("ImageOrSampleText");
            }
        }

        public IViewerView UIView { get; set; }
        public IDatabase Database { get; }

        /// <summary>
        /// The marking is cleared first, so the clamp checks the new key's views. With 3 views,
        /// Index 5 becomes 2 and Index -1 becomes 0. With no views, Index -1 stays -1 and Index 0
        /// becomes -1.
        /// </summary>
        protected virtual void SetViewKey(ViewKey value)
        {
            viewKey = value;
            marking = null;
            // Make sure index is never out of range
            if (ViewKey != null && Marking != null)
            {
                if (ViewKey.Index >= Marking.Views.Count)
                {
                    viewKey = new ViewKey(viewKey, Marking.Views.Count - 1);
                }
                else if (ViewKey.Index < 0 && Marking.Views.Count > 0)
                {
                    viewKey = new ViewKey(viewKey, 0);
                }
            }
            RaisePropertyChanged("ViewKey");
            RaisePropertyChanged("ViewKeyString");
            RaisePropertyChanged("ViewInfo");
            RaisePropertyChanged("Sets");
            RaisePropertyChanged("Marking");
            RaisePropertyChanged("Image");
        }

        public ViewKey ViewKey
        {
            get { return viewKey; }
            set 
            {
                // This is checked before the key is assigned, so only the first key taken from a
                // null state resets the zoom.
                bool firstTime = ViewKey == null;
                SetViewKey(value);
                if (firstTime)
                {
                    ResetZoom.Execute(null);
                }
            }
        }

        public virtual string ViewInfo
        {
            get
            {
                if (Marking == null)
                {
                    return "";
                }

                // Channels are summed over all image infos: a 640x480 image with infos of 3 and 1
                // channels at 8 bits shows "640x480 (4x 8-bit)".
                return string.Format("{0}x{1} ({2}x {3}-bit)", Marking.ImageInfo.Width, Marking.ImageInfo.Height, Marking.ImageInfos.Sum(ii => ii.Channels), Marking.ImageInfo.BitsPerChannel);
            }
        }

        public virtual bool ViewFocused { get { return false; } }

        public List<SetInfoViewModel> Sets { get { return SetInfoViewModel.Create(this); } }
        public string ViewKeyString { get { return ViewKey?.ToString() ?? string.Empty; } }

        /// <summary>
        /// Returns the identity here; overrides supply a real inverse pose.
        /// </summary>
        public virtual Matrix InvViewPose { get { return Matrix.Identity; } }

        public IMarking Marking
        {
            get
            {
                if (marking == null && ViewKey != null)
                {
                    marking = Database.GetMarking(ViewKey);
                }
                return marking;
            }
        }

        public double Zoom
        {
            get { return _zoom; }
            set
            {
                _zoom = value;
                RaisePropertyChanged("Zoom");
            }
        }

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
                RaisePropertyChanged("Image");
            }
        }

        public virtual BitmapSource Image
        {
            get
            {
                if (Marking == null)
                {
                    return null;
                }
                // A new bitmap is built on every read and the native image is disposed right after
                // conversion; nothing is cached.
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
                var menu = new List<IMenuItemViewModel>();

                var subMenu = new List<MenuItemViewModel>();
                // The sets submenu has one checkable toggle per set, then a separator shown only
                // when sets exist, then the add-to-set command.
                subMenu.AddRange(from sivm in Sets select new MenuItemViewModel(sivm.Name, sivm.Toggle) { IsChecked = sivm.IsMember });
                subMenu.AddRange(new List<MenuItemViewModel>()
                {
                    new SeparatorMenuItemViewModel() { IsVisible = Sets.Count > 0 },
                    new MenuItemViewModel(string.Format(Resources.DatabaseCommands_Add0ToSet, ImageOrSampleText), AddSampleToSet)
                });
                menu.Add(new MenuItemViewModel(Resources.Generic_Sets, subMenu.ToList<IMenuItemViewModel>()) { AutomationId = "ViewerContextMenu_Sets" });

                menu.Add(new SeparatorMenuItemViewModel());
                menu.Add(new MenuItemViewModel(string.Format(Resources.ViewCommand_Rename0, ImageOrSampleText), Rename) { AutomationId = "ViewerContextMenu_Rename" });
                menu.Add(new MenuItemViewModel(string.Format(Resources.ViewCommand_Remove0, ImageOrSampleText), Remove) { AutomationId = "ViewerContextMenu_Remove" });

                return menu;
            }
        }

        private bool IsStreamBusy { get { return Database.Stream.IsBusy; } }

        public IRelayCommand ResetZoom { get; }
        public IRelayCommand Rename { get; }
        public IRelayCommand Remove { get; }
        public IRelayCommand AddSampleToSet { get; }

        protected virtual void DatabaseChangedHandler(ICollection<ViewKey> vks)
        {
            if (ViewKey == null)
            {
                return;
            }

            // A null collection means the changed keys are not given. If listing the current key's
            // filter then finds nothing, the key is cleared through the setter. Otherwise, when
            // the current key is affected or the keys are unknown, the marking is dropped so the
            // next read fetches it again.
            if (vks == null && Database.List(ViewKey.ToFilterString(), "", true).Count == 0)
            {
                // the viewed image was removed
                ViewKey = null;
            }
            else if (vks == null || vks.Any(k => k.Equals(ViewKey)))
            {
                marking = null;
                RaisePropertyChanged("Marking");
                RaisePropertyChanged("Sets");
            }
        }
    }
}
