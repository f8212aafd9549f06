/*
 * Keeps the editor's region previews in step with the model and the current view: adding a region
 * creates its preview and selects it, while a change of View discards every preview and builds one
 * per model region again. Each preview stays subscribed to the tool parameters' ChangedAsync event
 * from creation until it is discarded.
 */
using System.Collections.Generic;
using System.Linq;

namespace BeldeVia.Training.UI.ViewModels
{
    public partial class LayoutModelEditorViewModel
    {
        /// <summary>
        /// Adds a region named "Region N" (the first number not in use) to the model, shows it on the
        /// current view and selects it.
        /// </summary>
        public void ExecuteAddRegion()
        {
            // The lowest free number is used; with "Region 1" and "Region 3" present, the new
            // region becomes "Region 2".
            var names = new HashSet<string>(Model.Regions.Select(r => r.Name));
            var number = 1;
            while (names.Contains("Region " + number))
                number++;
            var region = Model.Regions.Add("Region " + number);
            AddRegionPreview(region);
            RegionSelection = new LayoutModelRegionSelection { ModelItems = new List<ILayoutModelRegion> { region } };
            // The region count and selection have changed, so the remove and ordering commands
            // must re-check whether they can run.
            RemoveRegionCommand.RaiseCanExecuteChanged();
            MoveBackCommand.RaiseCanExecuteChanged();
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new view brings its image and one preview per model region.
        /// </summary>
        public override void RaisePropertyChanged(string propertyName = null)
        {
            base.RaisePropertyChanged(propertyName);
            if (propertyName != nameof(View))
                return;

            RegionSelection = null;
            foreach (var preview in RegionPreviews)
            {
                // Unsubscribe before cleanup so discarded previews stop reacting to parameter
                // changes.
                Tool.Parameters.ChangedAsync -= preview.ParametersOnChanged;
                preview.Cleanup();
            }
            RegionPreviews.Clear();
            Image = View == null ? null : Tool.Database.GetViewImage(ViewKey, "", 0);
            if (View == null)
                return;
            foreach (var region in Model.Regions)
                AddRegionPreview(region);
        }

        private LayoutModelRegionViewModel AddRegionPreview(ILayoutModelRegion region)
        {
            var preview = new LayoutModelRegionViewModel(View, region, () => Tool.Parameters.DeferChangedSignal());
            Tool.Parameters.ChangedAsync += preview.ParametersOnChanged;
            RegionPreviews.Add(preview);
            return preview;
        }
    }
}
