/*
 * Builds the choices for the viewer's displayed channel format. These are a Formats entry with an
 * empty format plus one SingleImages entry per image info of the viewer's marking. Format reads
 * and writes the viewer's DisplayChannelFormat directly, so this model keeps no selection of its
 * own.
 */
using System.Collections.Generic;
using BeldeVia.Training.UI.Windows;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ChannelFormatSelectorViewModel : ViewModelBase, IChannelFormatSelectorViewModel
    {
        /// <summary>
        /// Held weakly so this selector does not keep the viewer alive.
        /// </summary>
        private System.WeakReference viewerViewModel;
        
        public List<ChannelFormatItemViewModel> Formats { get; } = new List<ChannelFormatItemViewModel>();

        public List<ChannelFormatItemViewModel> SingleImages { get; } = new List<ChannelFormatItemViewModel>();

        public ChannelFormatSelectorViewModel(IToolViewerViewModel viewerViewModel) : base(false)
        {
            this.viewerViewModel = new System.WeakReference(viewerViewModel);
            if (Formats.Count == 0)
            {
                // Adds the single Formats entry.
                Formats.Add(new ChannelFormatItemViewModel(ViewerViewModel) { Format = "" });
            }

            foreach (var info in Marking.ImageInfos)
            {
                // Each entry's format is its position, taken as the count before adding, so the
                // first image is "0" and the second "1".
                SingleImages.Add(new ChannelFormatItemViewModel(ViewerViewModel) { Format = SingleImages.Count.ToString(), View = ViewerViewModel.View, Info = info });
            }
        }

        public IToolViewerViewModel ViewerViewModel
        {
            get
            {
                return viewerViewModel.Target as IToolViewerViewModel;
            }
        }

        public string Format
        {
            get { return ViewerViewModel.DisplayChannelFormat; }
            set { ViewerViewModel.DisplayChannelFormat = value; }
        }
        
        public ViewKey ViewKey
        {
            get { return ViewerViewModel.ViewKey; }
        }

        private IMarking Marking
        {
            get { return ViewerViewModel.Marking; }
        }
    }
}
