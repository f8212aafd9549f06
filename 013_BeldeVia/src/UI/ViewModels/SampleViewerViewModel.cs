using GalaSoft.MvvmLight.CommandWpf;
using System.Linq;

namespace BeldeVia.UI.ViewModels
{
    public class SampleViewerViewModel : ViewModelBase, ISampleViewerViewModel
        {
            public ISample Sample
            {
                get => sample;
                set
                {
                    // Captured before assignment, so zoom resets only when the previous sample was
                    // null.
                    var first = sample == null;
                    sample = value;

                    // Auto-selection runs when AutoSelectTool is on, or when the current tool has
                    // no marking on the new sample.
                    if (sample != null && (AutoSelectTool || !sample.Markings.ContainsKey(ToolName)))
                    {
                        var elligibles = new System.Collections.Generic.List<ITool>();

                        System.Action<ITool> build_elligibles = null;

                        // The lambda is declared null first so it can call itself. It descends
                        // into children whose marking has at least one view; a tool without such
                        // children is a leaf candidate.
                        build_elligibles = tool =>
                        {
                            var has_childrens = false;

                            if (tool.Children != null && tool.Children.Count > 0)
                            {
                                foreach (var child in tool.Children)
                                {
                                    if (sample.Markings.ContainsKey(child.Name) && sample.Markings[child.Name].Views.Count > 0)
                                    {
                                        has_childrens = true;
                                        build_elligibles(child);
                                    }
                                }
                            }

                            if (!has_childrens)
                            {
                                elligibles.Add(tool);
                            }
                        };

                        // Candidates are collected depth-first in the order of the sample's tools.
                        foreach (var tool in sample.Tools)
                        {
                            build_elligibles(tool);
                        }

                        // Nothing is selected when the sample has no tools. Otherwise the first
                        // depth-first leaf wins.
                        var elligible = elligibles.FirstOrDefault();

                        if (elligible != null && toolName != elligible.Name)
                        {
                            // Writing the field bypasses the setter, so AutoSelectTool stays on
                            // and ViewIndex is not reset.
                            toolName = elligible.Name;
                            SignalToolSelected(elligible);
                        }
                    }

                    if (Marking != null && viewIndex >= Marking.Views.Count) { viewIndex = -1; RaisePropertyChanged(nameof(ViewIndex)); }

                    RaisePropertyChanged(nameof(Sample));
                    RaisePropertyChanged(nameof(BitmapSource));
                    RaisePropertyChanged(nameof(Marking));
                    RaisePropertyChanged(nameof(MarkingModel));
                    RaisePropertyChanged(nameof(ViewWidth));
                    RaisePropertyChanged(nameof(ViewHeight));
                    RaisePropertyChanged(nameof(ViewPose));

                    // Needs View to be set before the first non-null sample arrives.
                    if (first) ResetZoom();
                }
        }

        public string ToolName
            {
                get => toolName;
                set
                {
                    // Null and unchanged names are ignored. A manual choice turns auto-selection
                    // off and returns to the whole image.
                    if (toolName != value && value != null)
                    {
                        toolName = value;
                        if (AutoSelectTool)
                            AutoSelectTool = false;
                        RaisePropertyChanged(nameof(ToolName));
                        RaisePropertyChanged(nameof(Marking));
                        RaisePropertyChanged(nameof(MarkingModel));
                        // The ViewIndex setter also resets zoom.
                        ViewIndex = -1;
                    }
                }
            }

            /// <summary>
            /// -1 means the whole image. Any other value must be a valid index into Marking.Views,
            /// since the getters below index it unchecked.
            /// </summary>
            public int ViewIndex
            {
                get => viewIndex;
                set
                {
                    viewIndex = value;

                    RaisePropertyChanged(nameof(ViewIndex));
                    RaisePropertyChanged(nameof(ViewWidth));
                    RaisePropertyChanged(nameof(ViewHeight));
                    RaisePropertyChanged(nameof(ViewPose));

                    ResetZoom();
                }
            }

            public double ViewWidth
            {
                // With no marking the size is 1. Otherwise it is the image size for -1 or the
                // selected view's size.
                get => Marking != null ? (ViewIndex < 0 ? Marking.ImageInfo.Width : Marking.Views[ViewIndex].Size.Width) : 1;
            }

            public double ViewHeight
            {
                get => Marking != null ? (ViewIndex < 0 ? Marking.ImageInfo.Height : Marking.Views[ViewIndex].Size.Height) : 1;
            }

            public System.Windows.Media.Effects.Effect ImageEffect
            {
                get;
                set;
            }

            public ISampleViewerView View
            {
                get;
                set;
            }

            /// <summary>
            /// View must be non-null here.
            /// </summary>
            public void ResetZoom()
            {
                View.ResetZoom();
            }

            public bool IsZoomPanFrozen
            {
                get;
                set;
            }

            public bool AutoSelectTool
            {
                get => autoSelectTool;
                set
                {
                    autoSelectTool = value;
                    RaisePropertyChanged(nameof(AutoSelectTool));
                }
            }

            public bool HideOverlay
            {
                get => hideOverlay;
                set
                {
                    hideOverlay = value;
                    RaisePropertyChanged(nameof(HideOverlay));
                }
            }

            public bool HideView
            {
                get => hideView;
                set
                {
                    hideView = value;
                    RaisePropertyChanged(nameof(HideView));
                }
            }

            public bool HidePanel
            {
                get => hidePanel;
                set
                {
                    hidePanel = value;
                    RaisePropertyChanged(nameof(HidePanel));
                }
            }

            public System.Windows.Media.Imaging.BitmapSource BitmapSource
            {
                // A new BitmapSource is produced on every read.
                get => Sample?.Image.BitmapSource();
        }

        public IMarking Marking
            {
                // Null when there is no sample, no markings, or no marking for the current tool.
                get => (Sample != null && Sample.Markings != null && Sample.Markings.ContainsKey(ToolName)) ? Sample.Markings[ToolName] : null;
        }

        public virtual IMarkingOverlayViewModel MarkingModel
        {
            get
            {
                if (sample != null)
                {
                    // Each read builds a new overlay model with its own drawing context and no
                    // parent.
                    var context = new DrawingContext() { PreferSimpleGraphics = false };
                    return new MarkingOverlayViewModel(null) { Marking = Marking, Context = context };
                }
                else
                {
                    return null;
                }
            }
        }

        public System.Windows.Media.Matrix ViewPose
            {
                get
                {
                    // The whole image uses the identity, so no transform applies.
                    if (Marking == null || ViewIndex < 0) return System.Windows.Media.Matrix.Identity;

                    var pose = Marking.Views[ViewIndex].Pose.wpf();

                    // The view's pose is inverted for display. Matrix.Invert throws
                    // InvalidOperationException for a non-invertible pose.
                    pose.Invert();

                    return pose;
                }
        }

        public bool ShowHeatmap
        {
            get => _ShowHeatmap;
            set
            {
                _ShowHeatmap = value;
                RaisePropertyChanged(nameof(ShowHeatmap));
            }
        }


        private string toolName = "";
        private int viewIndex = -1;
        ISample sample;
        bool autoSelectTool;
        bool hideOverlay = false;
        bool hideView = false;
        bool hidePanel = false;
        bool _ShowHeatmap = false;

        void SignalToolSelected(ITool tool)
            {
                ToolSelected?.Invoke(tool);
            }

            public event ToolSelectedHandler ToolSelected;

            /// <summary>
            /// Empty override; base cleanup is not run for this view model.
            /// </summary>
            public override void Cleanup()
            {
            }
        }
}
