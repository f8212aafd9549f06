/*
 * Binds the training and processing parameters of a green high-detail tool to WPF, with every
 * parameter property reading and writing straight through the tool's IGreenHighDetailParameters
 * object. A three-step cache protocol keeps the view model and the tool in step.
 * OnParameterCacheUpdated snapshots the attributed parameter properties, OnToolModified compares
 * that snapshot with the current values to report Dirty or Synced, and OnPropertyRefreshed writes
 * back the values that differ. Resize handling keeps a manual/auto mode in which a stored
 * ResizeSize of (0,0) means auto, takes size limits from a GreenSuaResizeService, and offers a
 * command that previews the selected view at the resulting size in a modal dialog. Messenger
 * handlers and the initial resize state are set up only when the tool has a stream and a database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using static BeldeVia.Training.UI.ToolParameters;
using BeldeVia.UI;
using BeldeVia.UI.SuaResize;

namespace BeldeVia.Training.UI.ViewModels
{
    using Properties = BeldeVia.UI.Properties.Resources;

    public class ToolParametersHighDetailGreenViewModel : ToolParametersHighDetailViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Remembers the last manual resize size, so that switching to auto (which writes (0,0)
        /// into Parameters) and back again can restore it. Only the IsResizeManualMode setter and
        /// the ResizeSize setter, while in manual mode, update it.
        /// </summary>
        private BeldeVia.Size _resizeSize;
        /// <summary>
        /// The manual/auto flag lives only in the view model; Parameters encodes the same choice by
        /// whether ResizeSize is (0,0).
        /// </summary>
        private bool _IsResizeManualMode;
        /// <summary>
        /// Set by UpdateResizeInfo to true when the image size fits within MaxWidth x MaxHeight;
        /// GetResizedSize uses it to pick the auto-mode preview size.
        /// </summary>
        private bool _autoNotOverMaxSize;
        private int _maxWidth;
        private int _maxHeight;
        /// <summary>
        /// Image size reported by the resize service, capped to the maximum by UpdateResizeInfo
        /// when it is larger in either dimension.
        /// </summary>
        private BeldeVia.Size _maxImageSize;
        /// <summary>
        /// Display keys mapped to the values IsResizeManualMode takes: "Auto" is false and "Manual"
        /// is true.
        /// </summary>
        private Dictionary<string, bool> _resizeModes = new Dictionary<string, bool> { { "Auto", false }, { "Manual", true } };
        /// <summary>
        /// Holds the ratio reported by the resize service on the last UpdateResizeInfo call.
        /// </summary>
        private double _ratio = 1d;

        #region Public

        #region Properties

        /// <summary>
        /// Three modes are offered. The constructor selects the GreenStandard entry, while the
        /// SelectedToolParameterMode setter acts only on the other two.
        /// </summary>
        public override ObservableCollection<ToolTypeNameValueModel> ToolParameterModes { get; protected set; }
            = new ObservableCollection<ToolTypeNameValueModel>
            {
                new ToolTypeNameValueModel(BeldeVia.ToolType.GreenLegacy, Properties.ToolParameterGreenRedMode_Focused),
                new ToolTypeNameValueModel(BeldeVia.ToolType.GreenStandard, Properties.ToolParameterGreenRedMode_High_Detail),
                new ToolTypeNameValueModel(BeldeVia.ToolType.GreenHighDetailQuick, Properties.ToolParameterGreenRedMode_Quick_High_Detail)
            };

        public ToolParametersHighDetailGreenViewModel(ITool tool)
            : base(tool)
        {
            // Assigns the backing field rather than the property, so the setter's side effects
            // (status check, clearing views, changing ToolType) do not run during construction.
            _SelectedToolParameterMode = ToolParameterModes.FirstOrDefault(a => a.Value == BeldeVia.ToolType.GreenStandard);
            _Update = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteUpdate, CanExecuteUpdate));

            ShowResizeImageCommand = new RelayCommand(ExecuteResizeView, CanExecuteShowImage);
            ShowMaxSizeCommand = new RelayCommand(ExecuteResizeDoc);
            // Without a stream and a database there are no size limits, no messenger
            // registrations, and manual mode stays at its default of false.
            if (tool != null && tool.Stream != null && tool.Stream.Database != null)
            {
                // SetMaxSize runs first because UpdateResizeInfo returns early for every tool type
                // except GreenStandard, so for the other types SetMaxSize alone provides MaxWidth
                // and MaxHeight.
                SetMaxSize();
                UpdateResizeInfo();
                Messenger.Default.Register<SelectedViewChangedMessage>(this, OnSelectedViewChanged);
                // Leaving expert mode forces auto resizing, which resets Parameters.ResizeSize to
                // (0,0).
                Messenger.Default.Register<IsExpertModeChangedMessage>(this, m =>
                {
                    if (!m.IsExpertMode)
                    {
                        IsResizeManualMode = false;
                    }
                });
                // Outside expert mode auto is always forced. In expert mode, a stored non-zero
                // width and height means a manual size was saved earlier.
                if (!IsExpertMode)
                {
                    IsResizeManualMode = false;
                }
                else
                {
                    // Detect resize mode manual
                    if (Parameters.ResizeSize.Width > 0 && Parameters.ResizeSize.Height > 0)
                    {
                        IsResizeManualMode = true;
                    }
                }
            }
        }

        /// <summary>
        /// Null when the tool's parameters are not IGreenHighDetailParameters. The cache methods
        /// check for this, but the parameter properties dereference it directly.
        /// </summary>
        public IGreenHighDetailParameters Parameters => Tool.ParametersBase as IGreenHighDetailParameters;

        /// <summary>
        ///     Gets or sets the the selected ToolParameterModes.
        /// </summary>
        public override ToolTypeNameValueModel SelectedToolParameterMode
        {
            get => base.SelectedToolParameterMode;
            set
            {
                // A null selection, or one without a value, is ignored.
                var toolParameter = value?.Value;
                if (toolParameter == null)
                    return;
                
                // Only GreenLegacy and GreenHighDetailQuick have cases, so choosing any other
                // mode, GreenStandard included, leaves the selection unchanged.
                switch (toolParameter)
                {
                    case BeldeVia.ToolType.GreenLegacy:
                        // A failed status check aborts before any views are cleared or the mode
                        // changes.
                        if (!CheckToolStatusBeforeRaiseProperty())
                            return;
                      
                        // All views are cleared in both modes before the tool type changes.
                        Tool.Database.ClearViews("all",ClearViewMode.Both);
                        base.SelectedToolParameterMode = value;
                        if (value?.Value == BeldeVia.ToolType.GreenLegacy)
                        {
                            ToolType = BeldeVia.ToolType.GreenLegacy.ToLibraryName();
                        }
                        break;
                    case BeldeVia.ToolType.GreenHighDetailQuick:
                        // Quick mode needs at least one compute device of type "cuda". The warning
                        // and return come before the status check, so with no device nothing is
                        // cleared.
                        var count = Tool.Stream.Workspace.Control.ComputeDevices.Count(c => c.Type == "cuda");
                        if (count ==0)
                        {
                            ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Properties.HighDetailNotSupport_Message,
                            "", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        if (!CheckToolStatusBeforeRaiseProperty())
                        {
                            return;
                        }
                        Tool.Database.ClearViews("all", ClearViewMode.Both);
                        base.SelectedToolParameterMode = value;
                        ToolType = BeldeVia.ToolType.GreenHighDetailQuick.ToLibraryName();
                        break;
                }
            }
        }

        /// <summary>
        /// Called when a new result came in on the operation thread.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="paramCaches">The parameter caches.</param>
        public override RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            // An empty cache or missing parameters count as in sync, with nothing to compare.
            if (paramCaches.Count == 0 || Parameters == null)
                return RefreshStatus.Synced;
            UpdateResizeInfo();
            // Reflection lists every public property of the runtime parameter type, but only those
            // carrying the ParameterType attribute are compared.
            var parameters = Parameters.GetType().GetProperties().ToList();
            foreach (var element in parameters)
            {
                //Skip property without paramater type attribute
                var att = element.GetCustomAttribute(typeof(BeldeVia.ParameterType));
                if (att != null)
                {
                    // When the name is missing from the cache, val stays null.
                    paramCaches.TryGetValue(element.Name, out object val);
                    // Rotation is compared by its first interval only, using IsSame.
                    if (element.Name == "Rotation")
                    {
                        var r = val as List<BeldeVia.Interval>;
                        var r1 = element.GetValue(Parameters) as List<BeldeVia.Interval>;
                        if (r[0].IsSame(r1[0]))
                        {
                            //skip
                        }
                        else
                        {
                            return RefreshStatus.Dirty;
                        }
                    }
                    else if (element.Name == nameof(BeldeVia.Training.IGreenHighDetailParameters.ClassWeights))
                    {
                        // Both dictionaries are sorted by key before comparing, so insertion order
                        // does not matter: {b:1, a:2} and {a:2, b:1} count as equal.
                        var cw = val as ReadOnlyDictionary<string, double>;
                        if (cw.OrderBy(kvp => kvp.Key).SequenceEqual(Parameters.ClassWeights.OrderBy(kvp => kvp.Key)))
                        {
                            //skip
                        }
                        else
                        {
                            return RefreshStatus.Dirty;
                        }
                    }
                    else if (element.GetValue(Parameters).ToString() != val.ToString())
                        return RefreshStatus.Dirty;
                }
            }

            return RefreshStatus.Synced;
        }

        /// <summary>
        /// Only the resize limits and image-size information are recomputed after the database
        /// changes.
        /// </summary>
        protected override void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys)
        {
            //Need to update ResizeInfo
            UpdateResizeInfo();
        }

        /// <summary>
        /// Called when the parameter cache is updated after tool changes or before the parameters are refreshed.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="paramCaches">The parameter caches.</param>
        public override void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCaches)
        {
            // With no parameters the cache is left untouched.
            if (Parameters == null)
                return;
            var parametersList = Parameters.GetType().GetProperties().ToList();
            // The class-weight preview text is computed at snapshot time and stored under its own
            // key, which OnPropertyRefreshed reads back.
            paramCaches.Add("ClassWeightPreview", GetClassWeightString(Parameters.ClassWeights));
            parametersList.ForEach(element =>
            {
                //Skip property without paramater type attribute
                var att = element.GetCustomAttribute(typeof(BeldeVia.ParameterType));
                if (att == null)
                    return;
                // Dictionary.Add throws if a key is already present, so the caller must pass a
                // cache that does not yet hold these names or "ClassWeightPreview".
                paramCaches.Add(element.Name, element.GetValue(Parameters));
            });
        }

        /// <summary>
        /// Mirrors OnToolModified, but instead of reporting a difference it writes the cached value
        /// back into Parameters, using the same skip rules.
        /// </summary>
        public override void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null)
                return;
            //Individualy set classweigth preview property
            paramCaches.TryGetValue("ClassWeightPreview", out object preview);
            // The preview is assigned only when its text differs, which avoids a needless change
            // notification.
            if (preview.ToString() != ClassWeightPreview)
                ClassWeightPreview = preview.ToString();
            var parameters = Parameters.GetType().GetProperties().ToList();
            parameters.ForEach(element =>
            {
                //Skip property without paramater type attribute
                var att = element.GetCustomAttribute(typeof(BeldeVia.ParameterType));
                if (att == null)
                    return;
                paramCaches.TryGetValue(element.Name, out object val);
                if (element.Name == "Rotation")
                {
                    var r = val as List<BeldeVia.Interval>;
                    var r1 = element.GetValue(Parameters) as List<BeldeVia.Interval>;
                    if (r[0].IsSame(r1[0]))
                    {
                        //skip
                    }
                    else
                    {
                        // When the first interval differs, the whole cached Rotation list replaces
                        // the current one.
                        element.SetValue(Parameters,r);
                    }
                }
                else if (element.Name == nameof(BeldeVia.Training.IGreenHighDetailParameters.ClassWeights))
                {
                    var cw = val as ReadOnlyDictionary<string, double>;
                    if (cw.OrderBy(kvp => kvp.Key).SequenceEqual(Parameters.ClassWeights.OrderBy(kvp => kvp.Key)))
                    {
                        //skip
                    }
                    else
                    {
                        // Class weights are assigned through the interface property rather than by
                        // reflection.
                        Parameters.ClassWeights = cw;
                    }
                }
                else if (element.GetValue(Parameters).ToString() != val.ToString())
                {
                    // A reflection write to Parameters raises no view-model change notification
                    // for that property here. ResizeSize is the one property that is also mirrored
                    // into the view model below.
                    element.SetValue(Parameters, val);
                    if (element.Name == nameof(BeldeVia.Training.IGreenHighDetailParameters.ResizeSize))
                    {
                        // For example, a cached (0,0) switches to auto. A cached (250,200) first
                        // turns manual mode on, whose setter may apply the remembered size, and is
                        // then overwritten with 250x200, which the ResizeSize setter clamps and
                        // rounds to 252x200.
                        var val2 = (BeldeVia.Size)val;
                        // The properties are found by name through reflection, so their setters
                        // and change notifications run.
                        var pMode = this.GetType().GetProperties().FirstOrDefault(item => item.Name == nameof(IsResizeManualMode));
                        var pSize = this.GetType().GetProperties().FirstOrDefault(item => item.Name == nameof(ResizeSize));
                        if (val2.Width == 0 && val2.Height == 0) //Set to Auto
                        {
                            pMode.SetValue(this, false);
                        }
                        else //Set to manual mode ,set resizesize now
                        {
                            pMode.SetValue(this, true);
                            pSize.SetValue(this, val2);
                        }
                    }
                }
            });
        }

        #region Parameters

       
        /// <summary>
        /// After the base update, bindings re-read the network model and the list of available
        /// models.
        /// </summary>
        protected override void ExecuteUpdate()
        {
            base.ExecuteUpdate();
            RaisePropertyChanged(nameof(NetworkModel));
            RaisePropertyChanged(nameof(AvailableNetworkModels));
        }

        #region Idataerrorinfo

        /// <summary>
        /// A null Error means no object-level error; validation is done per property through the
        /// indexer.
        /// </summary>
        public string Error => null;

        private bool _IsValid()
        {
            // Valid while CountEpochs is at least MinimumEpochs.
            return CountEpochs >= MinimumEpochs;
        }

        public string this[string columnName]
        {
            get
            {
                var ret = (string)null;


                // Only MinimumEpochs is validated; every other column name returns null.
                if (columnName == nameof(MinimumEpochs))
                {
                    if (!_IsValid())
                        ret = "Error MinimumEpochs";
                }

                return ret;
            }
        }

        #endregion

        #region Epoch

        public int CountEpochs
        {
            get => Parameters.CountEpochs;
            set
            {
                // Clamped to 1..100000, and MinimumEpochs is lowered when needed so it never
                // exceeds the count. For example, with a minimum of 50, setting 30 epochs also
                // sets the minimum to 30.
                Parameters.CountEpochs = Clamp(value, 1, 100000);
                if (CountEpochs < MinimumEpochs)
                    MinimumEpochs = CountEpochs;
                RaisePropertyChanged(() => CountEpochs);
            }
        }

        public int MinimumEpochs
        {
            get => Parameters.MinimumEpochs;
            set
            {
                // The upper bound is the current CountEpochs, so with 20 epochs a requested
                // minimum of 25 is stored as 20.
                Parameters.MinimumEpochs = Clamp(value, 0, CountEpochs);
                RaisePropertyChanged(() => MinimumEpochs);
            }
        }

        public int Patience
        {
            get => Parameters.Patience;
            set
            {
                // Clamped to 0..100000.
                Parameters.Patience = Clamp(value, 0, 100000);
                RaisePropertyChanged(() => Patience);
            }
        }

        public int ValidationSetRatio
        {
            get => Parameters.ValidationSetRatio;
            set
            {
                // Clamped to 1..50.
                Parameters.ValidationSetRatio = Clamp(value, 1, 50);
                RaisePropertyChanged(() => ValidationSetRatio);
            }
        }

        #endregion

        #region ResizeSize

        /// <summary>Called through reflection</summary>
        public BeldeVia.Size ResizeSize
        {
            get => Parameters.ResizeSize;
            set
            {
                // Each side is clamped to 96..Max and then rounded up to a multiple of 4 by adding
                // 3 and clearing the two low bits. For example, 250x97 with a large enough maximum
                // becomes 252x100.
                var width = Clamp((int)value.Width, 96, MaxWidth);
                var height = Clamp((int)value.Height, 96, MaxHeight);
                width = (width + 3) & ~0x3;
                height = (height + 3) & ~0x3;
                var newValue = new BeldeVia.Size(width, height);
                Parameters.ResizeSize = newValue;
                // The size is remembered only in manual mode, so that switching back from auto
                // restores it.
                if (IsResizeManualMode)
                    _resizeSize = newValue;
                RaisePropertyChanged(() => ResizeSize);
            }
        }

        #endregion

        #region Incremental

        public bool Incremental
        {
            get => Parameters.Incremental;
            set
            {
                // Enabling incremental mode on a ready tool needs confirmation, and OK resets the
                // tool. On Cancel the setter returns without storing the value or raising a
                // notification.
                if (value && Tool.Status.IsReady)
                {
                    if (View.ShowMessageBox(Properties.ToolParameters_IncrementalOn,"", MessageBoxButton.OKCancel, MessageBoxImage.Warning) ==
                        MessageBoxResult.OK)
                    {
                        Tool.Reset();
                    }
                    else
                    {
                        //will not enabled Incremental mode
                        return;
                    }
                }

                // Disabling it while a pre-trained model is named needs confirmation. OK unsets
                // incremental training and clears the name; Cancel keeps the current value.
                if (value == false && !string.IsNullOrEmpty(PreTrainedModelName))
                {
                    if (View.ShowMessageBox(Properties.ToolParameters_IncrementalOff,"", MessageBoxButton.OKCancel, MessageBoxImage.Warning) ==
                        MessageBoxResult.OK)
                    {
                        Tool.UnsetIncrementalTrain();
                        PreTrainedModelName = "";
                    }
                    else
                    {
                        //will not disabled Incremental mode
                        return;
                    }
                }

                Parameters.Incremental = value;
                RaisePropertyChanged(() => Incremental);
            }
        }

        #endregion

        #region PreTrainedModel

        public string PreTrainedModelName
        {
            get => Parameters.PreTrainedModelName;
            set
            {
                Parameters.PreTrainedModelName = value;
                RaisePropertyChanged(() => PreTrainedModelName);
            }
        }

        #endregion

        #region data augmentation ...

        public bool UseHFlip
        {
            get => Parameters.UseHFlip;
            set
            {
                Parameters.UseHFlip = value;
                RaisePropertyChanged(() => UseHFlip);
            }
        }

        public bool UseVFlip
        {
            get => Parameters.UseVFlip;
            set
            {
                Parameters.UseVFlip = value;
                RaisePropertyChanged(() => UseVFlip);
            }
        }

        public bool UseRotation90
        {
            get => Parameters.UseRotation90;
            set
            {
                Parameters.UseRotation90 = value;
                RaisePropertyChanged(() => UseRotation90);
            }
        }

        public bool UseRotation
        {
            get => Parameters.UseRotation;
            set
            {
                Parameters.UseRotation = value;
                RaisePropertyChanged(() => UseRotation);
            }
        }

        public bool UseZoomIn
        {
            get => Parameters.UseZoomIn;
            set
            {
                Parameters.UseZoomIn = value;
                RaisePropertyChanged(() => UseZoomIn);
            }
        }

        public bool UseColorwise
        {
            get => Parameters.UseColorwise;
            set
            {
                Parameters.UseColorwise = value;
                RaisePropertyChanged(() => UseColorwise);
            }
        }

        public bool UseGradation
        {
            get => Parameters.UseGradation;
            set
            {
                Parameters.UseGradation = value;
                RaisePropertyChanged(() => UseGradation);
            }
        }

        public bool UseDistortion
        {
            get => Parameters.UseDistortion;
            set
            {
                Parameters.UseDistortion = value;
                RaisePropertyChanged(() => UseDistortion);
            }
        }

        public bool UseContrast
        {
            get => Parameters.UseContrast;
            set
            {
                Parameters.UseContrast = value;
                RaisePropertyChanged(() => UseContrast);
            }
        }

        public bool UseLuminance
        {
            get => Parameters.UseLuminance;
            set
            {
                Parameters.UseLuminance = value;
                RaisePropertyChanged(() => UseLuminance);
            }
        }

        public bool UseSharpen
        {
            get => Parameters.UseSharpen;
            set
            {
                Parameters.UseSharpen = value;
                RaisePropertyChanged(() => UseSharpen);
            }
        }

        public bool UseBlur
        {
            get => Parameters.UseBlur;
            set
            {
                Parameters.UseBlur = value;
                RaisePropertyChanged(() => UseBlur);
            }
        }

        public bool UseNoise
        {
            get => Parameters.UseNoise;
            set
            {
                Parameters.UseNoise = value;
                RaisePropertyChanged(() => UseNoise);
            }
        }

        #endregion

        #region ProbabilityThreshold

        public float ProbabilityThreshold
        {
            get => Parameters.ProbabilityThreshold;
            set
            {
                // Clamped to 0..1. On a ready tool the change triggers reprocessing at once.
                Parameters.ProbabilityThreshold = Clamp(value, 0, 1);
                RaisePropertyChanged(() => ProbabilityThreshold);

                if (Tool.Status.IsReady)
                {
                    // Processing starts on the calling thread with the tool's current filter, or
                    // an empty string when the filter service returns none. A busy status is then
                    // broadcast to listeners registered for this tool.
                    Tool.Database.Process(ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().GetFilter(Tool)?.Value ?? "");
                    Messenger.Default.Send(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, ToolStatusChangedMessage.TaskStatus.Busy), Tool);
                    // Waiting runs on a background task so the UI thread is not blocked until
                    // processing ends.
                    var tasks = Task.Factory.StartNew(() =>
                    {

                        try
                        {
                            Tool.Wait(ToolTask.Processing);
                        }
                        catch (BeldeVia.Exception ex)
                        {
                            // Only BeldeVia.Exception is caught, and its message is shown through
                            // the dispatcher on the UI thread. The completed status and the
                            // ROI-changed message are sent afterwards whether or not processing
                            // failed.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                WindowService.ShowMessageBox(ex.Message, string.Format(Properties.ToolCommands_ProcessingError, Tool.Name), MessageBoxButton.OK, MessageBoxImage.Error);
                            });
                        }

                        Messenger.Default.Send(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, ToolStatusChangedMessage.TaskStatus.Completed), Tool);
                        Messenger.Default.Send(new SelectedViewROIChangedMessage(), Tool);
                    });
                }
            }
        }

        #endregion

        #region Heatmap

        public bool HeatMapOn
        {
            get => Parameters.HeatMapOn;
            set
            {
                Parameters.HeatMapOn = value;
                RaisePropertyChanged(() => HeatMapOn);
            }
        }

        #endregion

        #region Accuracy

        public bool ProcessWithTrt
        {
            get => Parameters.ProcessWithTrt;
            set
            {
                Parameters.ProcessWithTrt = value;
                RaisePropertyChanged(() => ProcessWithTrt);
            }
        }

        #endregion

        #region ResizeImage

        

        public BeldeVia.UI.IRelayCommand ShowResizeImageCommand { get; private set; }
        public BeldeVia.UI.IRelayCommand ShowMaxSizeCommand { get; private set; }

        /// <summary>
        /// A new service is built on every access, bound to the current Tool.
        /// </summary>
        private IGreenSuaResizeService ResizeService => new GreenSuaResizeService(Tool);


        #endregion

        #region NetworkModel
        /// <summary>
        /// Gets or sets the network model.
        /// </summary>
        /// <value>
        /// The network model.
        /// </value>
        public string NetworkModel
        {
            get => Parameters.NetworkModel;
            set
            {
                // A failed status check leaves the model unchanged. This setter raises no change
                // notification itself; ExecuteUpdate does that for NetworkModel.
                if (CheckToolStatusBeforeRaiseProperty())
                {
                    Parameters.NetworkModel = value;
                    SetMaxSize();
                    UpdateResizeInfo();
                    // The limits depend on the model, so a manual size above the new maximum is
                    // shrunk. For example, 512x512 with a new maximum of 384x384 becomes 384x384.
                    // In auto mode the stored size is (0,0), so this never triggers.
                    if (ResizeSize.Width > MaxWidth || ResizeSize.Height > MaxHeight)
                    {
                        ResizeSize = new BeldeVia.Size(MaxWidth, MaxHeight);
                    }
                }
            }
        }
        #endregion

        public bool IsResizeManualMode
        {
            get => _IsResizeManualMode;
            set
            {
                // Auto mode is encoded as a (0,0) ResizeSize in Parameters, the same encoding the
                // constructor and OnPropertyRefreshed test for.
                _IsResizeManualMode = value;
                if (!_IsResizeManualMode)
                {
                    //Set to auto
                    Parameters.ResizeSize = new BeldeVia.Size(0, 0);
                }
                else
                {
                    // There are three cases. When neither value holds a size, the maximum is used;
                    // when only the remembered size exists, it is restored into Parameters; when
                    // only Parameters holds a size, it is adopted. If both hold sizes, the
                    // remembered one is kept.
                    if (_resizeSize.Width == 0 && _resizeSize.Height == 0 && Parameters.ResizeSize.Width == 0 && Parameters.ResizeSize.Height == 0) //Initial manual
                        _resizeSize = new BeldeVia.Size(MaxWidth, MaxHeight);
                    else if (_resizeSize.Width != 0 && _resizeSize.Height != 0 && Parameters.ResizeSize.Width == 0 && Parameters.ResizeSize.Height == 0)
                    {
                        //Stream switch manual
                        Parameters.ResizeSize = _resizeSize;
                    }
                    else if (_resizeSize.Width == 0 && _resizeSize.Height == 0 && Parameters.ResizeSize.Width != 0 && Parameters.ResizeSize.Height != 0)
                    {
                        //enter expert re-switch manual
                        _resizeSize = Parameters.ResizeSize;
                    }

                    // Passing the size through the ResizeSize setter clamps and rounds it and
                    // stores it in both Parameters and _resizeSize. With limits of 512x384, a
                    // first switch to manual yields 512x384.
                    ResizeSize = _resizeSize;
                }

                RaisePropertyChanged(() => IsResizeManualMode);
            }
        }

        public bool AutoNotOverMaxSize
        {
            get => _autoNotOverMaxSize;
            set
            {
                _autoNotOverMaxSize = value;
                RaisePropertyChanged(() => AutoNotOverMaxSize);
            }
        }

        public Dictionary<string, bool> ResizeModes
        {
            get => _resizeModes;
            set
            {
                _resizeModes = value;
                RaisePropertyChanged(() => ResizeModes);
            }
        }

        public int MaxWidth
        {
            get => _maxWidth;
            set
            {
                _maxWidth = value;
                RaisePropertyChanged(() => MaxWidth);
            }
        }

        public int MaxHeight
        {
            get => _maxHeight;
            set
            {
                _maxHeight = value;
                RaisePropertyChanged(() => MaxHeight);
            }
        }

        public BeldeVia.Size MaxImageSize
        {
            get => _maxImageSize;
            set
            {
                _maxImageSize = value;
                RaisePropertyChanged(() => MaxImageSize);
            }
        }

        #endregion

        /// <summary>
        /// Asks the resize service for the limits and stores them as MaxWidth and MaxHeight, each
        /// raising its own change notification.
        /// </summary>
        public void SetMaxSize()
        {
            var sizes = ResizeService.SetMaxSize();
            MaxWidth = (int)sizes.Width;
            MaxHeight = (int)sizes.Height;
        }

        private void UpdateResizeInfo()
        {
            // Only GreenStandard tools refresh this information; other types keep the limits set
            // by SetMaxSize.
            if (Tool.Type != BeldeVia.ToolType.GreenStandard)
            {
                return;
            }

            int maxWidth, maxHeight;
            BeldeVia.Size imageSize;
            ResizeService.CheckImageSizeInvalid(out double ratio, out maxWidth, out maxHeight,out imageSize);
            _ratio = ratio;
            MaxImageSize = imageSize;
            MaxWidth = maxWidth;
            MaxHeight = maxHeight;
            // An image larger than the maximum in either dimension is capped to it. For example,
            // an image of 1000x600 with limits of 512x512 gives a MaxImageSize of 512x512 and
            // AutoNotOverMaxSize false; an image of 400x300 keeps its size and sets it to true.
            if (MaxImageSize.Width > maxWidth || MaxImageSize.Height > maxHeight)
            {
                MaxImageSize = new BeldeVia.Size(maxWidth, maxHeight);
                AutoNotOverMaxSize = false;
            }
            else
            {
                AutoNotOverMaxSize = true;
            }

            // Image or limit changes can change whether the preview is possible, so the command is
            // re-evaluated.
            ShowResizeImageCommand.RaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// Gets the resized image.
        /// </summary>
        /// <param name="viewKey">The view key.</param>
        /// <param name="currentImageInfo">Current image size</param>
        /// <param name="targetSize">The size to resize to</param>
        /// <returns></returns>
        private BitmapSource GetResizedImage(ViewKey viewKey, BeldeVia.Size currentImageInfo, BeldeVia.Size targetSize)
        {
            // When the image already fits, the view image is requested with 0 as the size
            // argument. Otherwise the width that keeps the aspect ratio within the target is
            // requested. For example, 1000x500 into 400x400 gives ratios 0.4 and 0.8, so 400 is
            // requested; 500x1000 into 400x400 gives 0.8 and 0.4, so 0.5 * 400 = 200 is requested.
            double widthRatio = targetSize.Width / currentImageInfo.Width;
            double heightRatio = targetSize.Height / currentImageInfo.Height;
            double imageTotalWidthHeightRatio = currentImageInfo.Width / currentImageInfo.Height;
            if (currentImageInfo.Width <= targetSize.Width && currentImageInfo.Height <= targetSize.Height)
            {
                return Tool.Database.GetViewImage(viewKey, "", 0).BitmapSource();
            }

            if (widthRatio <= heightRatio)
            {
                return Tool.Database.GetViewImage(viewKey, "", (uint)targetSize.Width).BitmapSource();
            }
            else
            {
                double resizedWidth = imageTotalWidthHeightRatio * targetSize.Height;
                return Tool.Database.GetViewImage(viewKey, "", (uint)resizedWidth).BitmapSource();
            }
        }

        /// <summary>
        /// A null message is ignored. Otherwise the selected view is stored and the preview command
        /// is re-evaluated for it.
        /// </summary>
        private void OnSelectedViewChanged(SelectedViewChangedMessage obj)
        {
            if (obj == null)
                return;
            SelectedView = obj.ViewKey;
            ShowResizeImageCommand.RaiseCanExecuteChanged(true);
        }

        public ViewKey SelectedView { get; set; }

        /// <summary>
        /// Opens the help page that matches the current resize mode. It looks first under a folder
        /// named for the two-letter UI language, then in the folder without a language. If neither
        /// file exists, nothing happens.
        /// </summary>
        public void ExecuteResizeDoc()
        {
            string fileName = null;
            if (IsResizeManualMode)
            {
                fileName = "green-classify-tool-parameters-high-detail-resize-manual.htm";
            }
            else
            {
                fileName = "green-classify-tool-parameters-high-detail-resize-auto.htm";
            }
            var file =  Path.Combine(BeldeVia.Helper.GetRalteFenRootEnvironnementVariable(), "Docs", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "VisionPro DL", "Content", "deep-learning-Topics", "overview", fileName);
            if (!File.Exists(file))
            {
                file = Path.Combine(BeldeVia.Helper.GetRalteFenRootEnvironnementVariable(), "Docs", "VisionPro DL", "Content", "deep-learning-Topics", "overview", fileName);
            }
            if (File.Exists(file))
            {
                System.Diagnostics.Process.Start(file);
            }
        }

        /// <summary>
        /// Besides answering whether the preview can run, this clears SelectedView when that key is
        /// no longer in the database list. It also returns false when the marking for the view has
        /// no views.
        /// </summary>
        private bool CanExecuteShowImage()
        {
            if (SelectedView == null)
            {
                return false;
            }

            var keys = Tool.Database.List().ToList();
            if (keys == null || keys.Count == 0 || !keys.Contains(SelectedView))
            {
                SelectedView = null;
                return false;
            }

            var viewKeys = Tool.Database.GetMarking(SelectedView).Views;
            if (viewKeys == null || viewKeys.Count == 0)
            {
                return false;
            }

            return true;
        }

        public void ExecuteResizeView()
        {
            // Uses the first view's size, which CanExecuteShowImage has checked to exist.
            var imageInfo = Tool.Database.GetMarking(SelectedView).Views[0].Size;
            var imageSize = GetResizedSize();
            var image = GetResizedImage(SelectedView, imageInfo, imageSize);
            // The preview opens as a modal dialog owned by the main window and titled with the
            // image's file name.
            var vm = new ResizedImageViewerViewModel(image, (int)imageSize.Width, (int)imageSize.Height);

            vm.Title = string.Format(Properties.Generic_ResizePreviewTitle, Tool.Database.GetMarking(SelectedView).ImageInfo.Filename);
            var view = new ResizedImageViewer();
            view.Owner = System.Windows.Application.Current.MainWindow;
            view.DataContext = vm;
            view.ShowDialog();
        }

        /// <summary>
        /// In manual mode the preview size is ResizeSize. In auto mode it is the limits when the
        /// image fits, and otherwise the image size already capped by UpdateResizeInfo.
        /// </summary>
        private BeldeVia.Size GetResizedSize()
        {
            if (IsResizeManualMode)
            {
                return ResizeSize;
            }

            if (AutoNotOverMaxSize)
            {
                return new BeldeVia.Size(MaxWidth, MaxHeight);  
            }
            return MaxImageSize;
        }

        #endregion

        #endregion
    }
}
