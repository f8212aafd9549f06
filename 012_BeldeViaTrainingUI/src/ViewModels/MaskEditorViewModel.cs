/*
 * Bitmap editor for a view's mask, painted in orange-red. Assigning a view key loads the mask
 * stored for that view into the editor as an opacity-mask drawing. Apply renders the editor and
 * stores the result as that view's mask. ApplyAll does the same after a yes/no prompt and then
 * also sets the tool's region-of-interest mask from the viewer's current view.
 */
using BeldeVia.Training;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class MaskEditorViewModel : BitmapEditorViewModel
    {
        public MaskEditorViewModel(IToolViewerViewModel parent)
            : base(parent)
        {
            Color = System.Windows.Media.Colors.OrangeRed;
        }

        public override string Name => BeldeVia.UI.Properties.Resources.Mask;


        public override ViewKey ViewKey
        {
            get
            {
                return base.ViewKey;
            }
            set
            {
                base.ViewKey = value;
                if (ViewKey != null)
                {
                    // base.ViewKey is set first because this lookup reads the getter, which
                    // returns the base value; a null key loads nothing.
                    var viewMask = Tool.Database.GetViewMask(ViewKey);
                    if (viewMask != null)
                    {
                        this.Add(new System.Windows.Media.ImageDrawing(viewMask.BitmapSource().ToOpacityMask(), new System.Windows.Rect(ViewSize)));
                    }
                    else
                    {
                        this.Add(new System.Windows.Media.ImageDrawing());
                    }
                }
            }
        }

        /// <summary>
        /// A new command is built each time the property is read; like ApplyAll, it can run only
        /// while a view is selected and the tool is not busy.
        /// </summary>
        public override IRelayCommand Apply => new RelayCommand(() =>
        {
            Tool.Database.SetViewMask(ViewKey.ToFilterString(), Render());
        }, () => ViewKey != null && !Tool.Status.IsBusy);

        public IRelayCommand ApplyAll => new RelayCommand(() =>
        {
            var result = this.ToolViewerViewModel.UIView.ShowMessageBox(BeldeVia.UI.Properties.Resources.ApplyThisMaskAlsoToTheToolAndAllViews,
                BeldeVia.UI.Properties.Resources.ApplyMask, System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Question);
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                Tool.Database.SetViewMask(ViewKey.ToFilterString(), Render());
                // Runs only after the view mask has been stored, so the region of interest takes
                // its mask from the viewer's view after that write.
                Tool.RegionOfInterest.Mask = ToolViewerViewModel.View.Mask;
            }
        }, () => ViewKey != null && !Tool.Status.IsBusy);
    }
}
