/*
 * Backs a tool's parameter page by exposing training settings as bindable properties that write
 * straight into the tool's parameter object, clamping numeric input and raising change
 * notifications. The resize setting has two modes: auto mode stores a 0x0 size, and manual mode
 * stores a size clamped to 96 and to the max bounds, then rounded up to a multiple of 4, with the
 * last manual size kept in a field so it can be restored on a mode switch. The max bounds come
 * from a resize service, are recomputed when the network model or database changes, and feed the
 * resize preview. Three cache overrides keep parameters and a name-keyed cache in step: one
 * snapshots every ParameterType-tagged property, one compares the cache against live values to
 * report Dirty or Synced, and one writes differing cached values back. The constructor registers
 * for selected-view and expert-mode messages when the tool has a database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.SuaResize;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Implements IDataErrorInfo so bound editors can query per-column errors through the indexer
    /// below.
    /// </summary>
    public class ToolParametersQuickHighDetailGreenViewModel : ToolParametersHighDetailViewModel, IDataErrorInfo
    {
        /// <summary>
        /// The setter of SelectedToolParameterMode acts only on the GreenLegacy and GreenStandard
        /// entries, so picking the quick entry changes nothing there.
        /// </summary>
        public override ObservableCollection<ToolTypeNameValueModel> ToolParameterModes { get; protected set; } = new ObservableCollection<ToolTypeNameValueModel>()
        {
            new ToolTypeNameValueModel(BeldeVia.ToolType.GreenLegacy, Resources.ToolParameterGreenRedMode_Focused),
            new ToolTypeNameValueModel(BeldeVia.ToolType.GreenStandard, Resources.ToolParameterGreenRedMode_High_Detail),
            new ToolTypeNameValueModel(BeldeVia.ToolType.GreenHighDetailQuick, Resources.ToolParameterGreenRedMode_Quick_High_Detail),
        };

        /// <summary>
        /// Last size chosen in manual mode, used to restore it after switching back from auto. 0x0
        /// means no size has been remembered yet.
        /// </summary>
        private Size _resizeSize;
        /// <summary>
        /// The manual/auto flag is held here and not in the parameters, where auto mode shows up
        /// only as a 0x0 ResizeSize.
        /// </summary>
        private bool _IsResizeManualMode;
        /// <summary>
        /// Maps the labels offered to the UI to the boolean assigned to IsResizeManualMode.
        /// </summary>
        private Dictionary<string,bool> _resizeModes = new Dictionary<string, bool> { { "Auto",false}, { "Manual", true } };
        /// <summary>
        /// True when the largest dataset image fits within MaxWidth x MaxHeight, as set by
        /// UpdateResizeInfo. It selects which size the auto-mode preview uses.
        /// </summary>
        private bool _autoNotOverMaxSize;
        private int _maxWidth;
        private int _maxHeight;
        private Size _maxImageSize;
        private double _ratio = 1.0;

        public ToolParametersQuickHighDetailGreenViewModel(ITool tool) : base(tool)
        {
            // Assigns the backing field instead of the property because the overridden setter
            // ignores GreenHighDetailQuick and would leave the selection unset.
            this._SelectedToolParameterMode = ToolParameterModes.FirstOrDefault(a => a.Value == BeldeVia.ToolType.GreenHighDetailQuick);

            // The update command is built lazily and bound to this class's ExecuteUpdate override.
            _Update = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteUpdate, CanExecuteUpdate));
            // The preview command is enabled only while CanExecuteShowImage finds a selected view
            // that still exists in the database.
            ShowResizeImageCommand = new RelayCommand(ExecuteResizeView, CanExecuteShowImage);
            ShowMaxSizeCommand = new RelayCommand(ExecuteResizeDoc);
            // Setup that reads the database runs only when the tool has a stream with a database.
            // Otherwise the max bounds stay 0 and no messages are registered.
            if ( tool!= null&&tool.Stream!=null&&tool.Stream.Database != null)
            {
                // SetMaxSize runs first. UpdateResizeInfo then overwrites MaxWidth and MaxHeight
                // only for GreenStandard tools.
                SetMaxSize();
                UpdateResizeInfo();
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<BeldeVia.Training.UI.SelectedViewChangedMessage>(this, OnSelectedViewChanged);
                //这里不采用Setparameter时注册该消息来修改UI界面是为了保持和内存，分辨率，batchSize等其他参数保持相同的模式，只修改单独的设置，不全部修改所有值
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<IsExpertModeChangedMessage>(this, delegate (IsExpertModeChangedMessage m)
                {
                    // Leaving expert mode forces auto resize, and that setter writes 0x0 into
                    // Parameters.ResizeSize.
                    if (!m.IsExpertMode)
                    {
                        IsResizeManualMode = false;
                    }
                });

                // Outside expert mode the page starts in auto mode. In expert mode it starts in
                // manual mode only when the stored size has a positive width and height. For
                // example, 320x256 gives manual mode, while 320x0 leaves the flag at its default
                // of false.
                if (!IsExpertMode)
                {
                    IsResizeManualMode = false;
                }
                else if (Parameters.ResizeSize.Width>0)
                {
                    if (Parameters.ResizeSize.Height > 0)
                    {
                        // With _resizeSize still 0x0 and a nonzero stored size, the setter copies
                        // the stored size into _resizeSize and reassigns it through ResizeSize,
                        // which clamps and rounds it again.
                        IsResizeManualMode = true;
                    }
                }

            }
        }

        /// <summary>
        /// The cast yields null when ParametersBase is not an IGreenHighDetailParameters. The cache
        /// overrides check for this before using it.
        /// </summary>
        public IGreenHighDetailParameters Parameters
        {
            get { return Tool.ParametersBase as IGreenHighDetailParameters; }
        }

        public override ToolTypeNameValueModel SelectedToolParameterMode
        {
            get { return base.SelectedToolParameterMode; }
            set
            {
                // Only two modes are handled. A null value or the quick mode falls through, and
                // the current selection stays.
                switch (value?.Value)
                {
                    case BeldeVia.ToolType.GreenLegacy:
                        // The status check can veto the switch. Views are cleared only after it
                        // passes, so a vetoed switch leaves the database untouched.
                        if (!CheckToolStatusBeforeRaiseProperty("SelectedToolParameterMode"))
                            return;
                        Tool.Database.ClearViews("all", ClearViewMode.Both);
                        base.SelectedToolParameterMode = value;
                        // The tool type is updated to the library name of the newly selected mode
                        // after the base selection is stored.
                        this.ToolType = ToolTypeExt.ToLibraryName(BeldeVia.ToolType.GreenLegacy);
                        break;
                    case BeldeVia.ToolType.GreenStandard:
                        // The standard mode requires at least one compute device of type "cuda".
                        // With none, a warning is shown and the method returns before the status
                        // check, so no views are cleared.
                        int cudaCount = Tool.Stream.Workspace.Control.ComputeDevices.Count(c => c.Type == "cuda");
                        if (cudaCount == 0)
                        {
                            ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Resources.HighDetailNotSupport_Message, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        if (!CheckToolStatusBeforeRaiseProperty("SelectedToolParameterMode"))
                            return;
                        Tool.Database.ClearViews("all", ClearViewMode.Both);
                        base.SelectedToolParameterMode = value;
                        this.ToolType = ToolTypeExt.ToLibraryName(BeldeVia.ToolType.GreenStandard);
                        break;
                }
            }
        }

        /// <summary>
        /// Reports Dirty as soon as one ParameterType-tagged property differs from its cached
        /// value. An empty cache or missing parameters count as Synced.
        /// </summary>
        public override ToolParameters.RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null)
                return ToolParameters.RefreshStatus.Synced;
            // The resize bounds are refreshed before comparing, so the page reflects current
            // limits even when the result is Synced.
            UpdateResizeInfo();

            List<PropertyInfo> infos = Parameters.GetType().GetProperties().ToList();
            foreach (PropertyInfo element in infos)
            {
                // Only properties carrying the ParameterType attribute are compared. The same
                // filter is used when the cache is filled and when it is written back, so all
                // three methods work on one set of names.
                var id = (element.GetCustomAttribute(typeof(ParameterType)) as ParameterType);
                if (id == null)
                    continue;
                paramCaches.TryGetValue(element.Name, out object val);

                // Rotation lists are compared by their first interval only, using IsSame.
                if (element.Name == "Rotation")
                {
                    List<Interval> curVal = val as List<Interval>;
                    List<Interval> orgVal = element.GetValue(Parameters) as List<Interval>;
                    if (!curVal[0].IsSame(orgVal[0]))
                        return ToolParameters.RefreshStatus.Dirty;
                    continue;
                }

                // Class weights are compared regardless of order by sorting both sides by key. For
                // example, {b:1, a:2} and {a:2, b:1} match.
                if (element.Name == "ClassWeights")
                {
                    ReadOnlyDictionary<string, double> curVal = val as ReadOnlyDictionary<string, double>;
                    if (!curVal.OrderBy(kvp => kvp.Key).SequenceEqual(Parameters.ClassWeights.OrderBy(kvp => kvp.Key)))
                        return ToolParameters.RefreshStatus.Dirty;
                    continue;
                }

                // Other properties are compared by their ToString text, so two values with the
                // same text count as equal.
                if (element.GetValue(Parameters).ToString() != val.ToString())
                    return ToolParameters.RefreshStatus.Dirty;
            }
            return ToolParameters.RefreshStatus.Synced;
        }

        /// <summary>
        /// Fills the cache with a class-weight preview string and with each ParameterType-tagged
        /// property under its property name. Dictionary.Add throws on an existing key, so the cache
        /// must not already hold these keys.
        /// </summary>
        public override void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCaches)
        {
            if (Parameters == null)
                return;
            // Properties are found by reflection on the runtime type of Parameters, so properties
            // it adds beyond the interface are included if they carry the attribute.
            List<PropertyInfo> infos = Parameters.GetType().GetProperties().ToList();
            //Add extra parameter
            paramCaches.Add("ClassWeightPreview", GetClassWeightString(Parameters.ClassWeights));

            //Add readonly parameters，在currentProps中不存在的
            infos.ForEach(element =>
            {
                var id = (element.GetCustomAttribute(typeof(ParameterType)) as ParameterType);
                if (id == null)
                    return;
                // Values are stored as objects, and OnToolModified and OnPropertyRefreshed later
                // compare them against the live properties.
                paramCaches.Add(element.Name, element.GetValue(Parameters));
            });
        }

        /// <summary>
        /// Writes cached values back into Parameters, but only where they differ, and updates the
        /// resize mode when ResizeSize changes.
        /// </summary>
        public override void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0)
                return;
            if (Parameters == null)
                return;
            // The preview string is read from the key added by OnParameterCacheUpdated.
            paramCaches.TryGetValue("ClassWeightPreview", out object classWeigthPreviewValue);
            //相同就不更新，不然UI闪烁
            if (classWeigthPreviewValue.ToString() != ClassWeightPreview)
            {
                // The preview is assigned only when its text changed, which avoids a redundant
                // change notification.
                ClassWeightPreview = classWeigthPreviewValue.ToString();
            }

            //图像预处理支持批量，但是由于包含了ROI类型的参数，不能够采用同一修改，只能view by view来设置。

            List<PropertyInfo> infos = Parameters.GetType().GetProperties().ToList();
            // Each tagged property is handled the same way as in OnToolModified: Rotation by first
            // interval, ClassWeights by sorted keys, everything else by text.
            infos.ForEach(element =>
            {
                var id = (element.GetCustomAttribute(typeof(ParameterType)) as ParameterType);
                if (id == null)
                    return;
                paramCaches.TryGetValue(element.Name, out object val);

                if (element.Name == "Rotation")
                {
                    List<Interval> curVal = val as List<Interval>;
                    List<Interval> orgVal = element.GetValue(Parameters) as List<Interval>;
                    if (!curVal[0].IsSame(orgVal[0]))
                    {
                        // When the first intervals differ, the whole cached list replaces the
                        // current one.
                        element.SetValue(Parameters, curVal);
                    }
                    return;
                }

                if (element.Name == "ClassWeights")
                {
                    ReadOnlyDictionary<string, double> curVal = val as ReadOnlyDictionary<string, double>;
                    if (curVal.OrderBy(kvp => kvp.Key).SequenceEqual(Parameters.ClassWeights.OrderBy(kvp => kvp.Key)))
                        return;

                    // Class weights are assigned through the interface property instead of
                    // reflection, and only when the sorted contents differ.
                    Parameters.ClassWeights = curVal;
                    return;
                }

                // A differing value is written back as the cached object itself, not as its text
                // form.
                if (element.GetValue(Parameters).ToString() != val.ToString())
                {
                    element.SetValue(Parameters, val);
                    if (element.Name == "ResizeSize")
                    {
                        Size value = (Size)val;
                        PropertyInfo propInfo = this.GetType().GetProperties().FirstOrDefault((PropertyInfo item) => item.Name == nameof(IsResizeManualMode));
                        PropertyInfo propInfo2 = this.GetType().GetProperties().FirstOrDefault((PropertyInfo item) => item.Name == "ResizeSize");
                        // A cached 0x0 size means auto mode, and any other size means manual. The
                        // mode and size are set through reflection on this object so that their
                        // setters and change notifications run.
                        if (value.Width == 0 && value.Height == 0)
                        {
                            // Setting auto mode through the property also writes 0x0 into
                            // Parameters.ResizeSize again.
                            propInfo.SetValue(this, false);
                        }
                        else
                        {
                            propInfo.SetValue(this, true);
                            // The mode is set before the size, so the ResizeSize setter sees
                            // manual mode and remembers the size in _resizeSize. The setter also
                            // re-clamps and rounds: a cached 250x250 with 512x512 bounds becomes
                            // 252x252.
                            propInfo2.SetValue(this, value);
                        }
                    }
                }

            });
        }

        /// <summary>
        /// A database change can change the dataset image sizes, so the resize bounds and the
        /// auto-fit flag are recomputed.
        /// </summary>
        protected override void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys)
        {
            UpdateResizeInfo();
        }

        /// <summary>
        /// After the base update, change notifications for the network model and its list are
        /// raised so their bindings read the updated values.
        /// </summary>
        protected  override void ExecuteUpdate()
        {
            base.ExecuteUpdate();
            this.RaisePropertyChanged("NetworkModel");
            this.RaisePropertyChanged("AvailableNetworkModels");
        }

        /// <summary>
        /// No object-level error is reported. Validation goes only through the indexer.
        /// </summary>
        public string Error { get { return null; } }

        //验证那个编辑框添加到这里，编辑框那边用上面的语句，bind这个变量
        private bool _IsValid()
        {
            // Valid while the epoch count is at least the minimum epoch count.
            return CountEpochs >= MinimumEpochs;
        }
        /// <summary>
        /// Only the "MinimumEpochs" column is validated. Every other column name returns null,
        /// meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "MinimumEpochs":
                        if (!_IsValid())
                        {
                            result = "Error MinimumEpochs";
                        }
                        break;
                }
                return result;
            }
        }

        public int CountEpochs
        {
            get { return Parameters.CountEpochs; }
            set
            {
                // The count is clamped to 1..100000. Lowering it below the minimum pulls the
                // minimum down with it: count 50 with minimum 80 gives minimum 50. Together with
                // the MinimumEpochs clamp, this keeps the minimum at or below the count after
                // either setter.
                Parameters.CountEpochs = Clamp(value, 1, 100000);
                if (CountEpochs < MinimumEpochs)
                {
                    MinimumEpochs = CountEpochs;
                }
                this.RaisePropertyChanged("CountEpochs");
            }
        }

        public int MinimumEpochs
        {
            get { return Parameters.MinimumEpochs; }
            set
            {
                // The upper limit is the current epoch count, so the minimum can never be set
                // above it.
                Parameters.MinimumEpochs = Clamp(value, 0, CountEpochs);
                this.RaisePropertyChanged("MinimumEpochs");
            }
        }

        public int Patience
        {
            get { return Parameters.Patience; }
            set
            {
                // The patience value is clamped to 0..100000 before it is stored.
                Parameters.Patience = Clamp(value, 0, 100000);
                this.RaisePropertyChanged("Patience");
            }
        }

        public int ValidationSetRatio
        {
            get { return Parameters.ValidationSetRatio; }
            set
            {
                // The ratio is clamped to 1..50 before it is stored.
                Parameters.ValidationSetRatio = Clamp(value, 1, 50);
                this.RaisePropertyChanged("ValidationSetRatio");
            }
        }

        /// <summary>
        /// Gets or sets the resize size. The size has to be equal to or bigger than 96x96.  If smaller, 96x96 is automatically set.
        /// 为了方便UI去控制width or height相同直接赋值，但是会添加一些控制做到最近接的步长。
        /// </summary>
        /// <value>The size of the resize.</value>
        public Size ResizeSize
        {
            get
            {
                return Parameters.ResizeSize;
            }
            set
            {
                // Each side is clamped to 96..max, then rounded up to a multiple of 4 with (n + 3)
                // & ~3. For example, an input of 250x90 with 512x512 bounds clamps to 250x96, then
                // rounds to 252x96.
                int width = Clamp((int)value.Width, 96, MaxWidth);
                int height = Clamp((int)value.Height, 96, MaxHeight);
                width = width + 3 & ~3;
                height = height + 3 & ~3;
                Size size = new Size(width, height);
                // The rounded size is written to the parameters whether or not manual mode is on.
                Parameters.ResizeSize = size;
                //数据还是不起作用，所以需要保存上次的状态，然后在auto模式下再还原数据
                if (IsResizeManualMode)
                    _resizeSize = size;
                this.RaisePropertyChanged("ResizeSize");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the training is incremental.  Note: If this property is set after the initial (non-incremental) training has been performed, the tool is reset and bounding boxes are cleared as compared to the original training data set.
        /// </summary>
        /// <value><c>true</c> if incremental; otherwise, <c>false</c>.</value>
        public bool Incremental
        {
            get { return Parameters.Incremental; }
            set
            {
                // Turning incremental training on for a ready tool asks for confirmation. OK
                // resets the tool, and Cancel returns without changing anything.
                if (value && Tool.Status.IsReady)
                {
                    if (View.ShowMessageBox(Resources.ToolParameters_IncrementalOn, "", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        Tool.Reset();
                    }
                    else
                    {
                        return;
                    }
                }

                // Turning it off while a pre-trained model name is set asks for confirmation. OK
                // unsets incremental training and clears the name, and Cancel returns.
                if (!value && !string.IsNullOrEmpty(PreTrainedModelName))
                {
                    if (View.ShowMessageBox(Resources.ToolParameters_IncrementalOff, "", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        Tool.UnsetIncrementalTrain();
                        PreTrainedModelName = "";
                    }
                    else
                    {
                        return;
                    }
                }

                // This is reached only when no prompt was needed or the prompt was confirmed.
                Parameters.Incremental = value;
                this.RaisePropertyChanged("Incremental");
            }
        }

        /// <summary>
        /// Gets or sets the name of the pre trained model.
        /// </summary>
        /// <value>The name of the pre trained model.</value>
        public string PreTrainedModelName
        {
            get { return Parameters.PreTrainedModelName; }
            set
            {
                Parameters.PreTrainedModelName = value;
                this.RaisePropertyChanged("PreTrainedModelName");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether images are randomly changed in horizintal flip mode during training.
        /// </summary>
        /// <value><c>true</c> if use h flip; otherwise, <c>false</c>.</value>
        public bool UseHFlip
        {
            get { return Parameters.UseHFlip; }
            set
            {
                Parameters.UseHFlip = value;
                this.RaisePropertyChanged("UseHFlip");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use the vertical flip.
        /// </summary>
        /// <value><c>true</c> if use v flip; otherwise, <c>false</c>.</value>
        public bool UseVFlip
        {
            get { return Parameters.UseVFlip; }
            set
            {
                Parameters.UseVFlip = value;
                this.RaisePropertyChanged("UseVFlip");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use a 90 degree rotation.
        /// </summary>
        /// <value><c>true</c> if use rotation90; otherwise, <c>false</c>.</value>
        public bool UseRotation90
        {
            get { return Parameters.UseRotation90; }
            set
            {
                Parameters.UseRotation90 = value;
                this.RaisePropertyChanged("UseRotation90");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use rotation.
        /// </summary>
        /// <value><c>true</c> if use rotation; otherwise, <c>false</c>.</value>
        public bool UseRotation
        {
            get { return Parameters.UseRotation; }
            set
            {
                Parameters.UseRotation = value;
                this.RaisePropertyChanged("UseRotation");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use zoom in.
        /// </summary>
        /// <value><c>true</c> if use zoom in; otherwise, <c>false</c>.</value>
        public bool UseZoomIn
        {
            get { return Parameters.UseZoomIn; }
            set
            {
                Parameters.UseZoomIn = value;
                this.RaisePropertyChanged("UseZoomIn");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use colorwise.
        /// </summary>
        /// <value><c>true</c> if use colorwise; otherwise, <c>false</c>.</value>
        public bool UseColorwise
        {
            get { return Parameters.UseColorwise; }
            set
            {
                Parameters.UseColorwise = value;
                this.RaisePropertyChanged("UseColorwise");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use gradation.
        /// </summary>
        /// <value><c>true</c> if use gradation; otherwise, <c>false</c>.</value>
        public bool UseGradation
        {
            get { return Parameters.UseGradation; }
            set
            {
                Parameters.UseGradation = value;
                this.RaisePropertyChanged("UseGradation");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use distortion.
        /// </summary>
        /// <value><c>true</c> if use distortion; otherwise, <c>false</c>.</value>
        public bool UseDistortion
        {
            get { return Parameters.UseDistortion; }
            set
            {
                Parameters.UseDistortion = value;
                this.RaisePropertyChanged("UseDistortion");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use contrast.
        /// </summary>
        /// <value><c>true</c> if use contrast; otherwise, <c>false</c>.</value>
        public bool UseContrast
        {
            get { return Parameters.UseContrast; }
            set
            {
                Parameters.UseContrast = value;
                this.RaisePropertyChanged("UseContrast");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use luminance.
        /// </summary>
        /// <value><c>true</c> if use luminance; otherwise, <c>false</c>.</value>
        public bool UseLuminance
        {
            get { return Parameters.UseLuminance; }
            set
            {
                Parameters.UseLuminance = value;
                this.RaisePropertyChanged("UseLuminance");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use sharpen.
        /// </summary>
        /// <value><c>true</c> if use sharpen; otherwise, <c>false</c>.</value>
        public bool UseSharpen
        {
            get { return Parameters.UseSharpen; }
            set
            {
                Parameters.UseSharpen = value;
                this.RaisePropertyChanged("UseSharpen");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use blur.
        /// </summary>
        /// <value><c>true</c> if use blur; otherwise, <c>false</c>.</value>
        public bool UseBlur
        {
            get { return Parameters.UseBlur; }
            set
            {
                Parameters.UseBlur = value;
                this.RaisePropertyChanged("UseBlur");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use noise.
        /// </summary>
        /// <value><c>true</c> if use noise; otherwise, <c>false</c>.</value>
        public bool UseNoise
        {
            get { return Parameters.UseNoise; }
            set
            {
                Parameters.UseNoise = value;
                this.RaisePropertyChanged("UseNoise");
            }
        }

        public float ProbabilityThreshold
        {
            get { return Parameters.ProbabilityThreshold; }
            set
            {
                // The threshold is clamped to 0..1. When the tool is ready, the database is
                // reprocessed at once so results reflect the new threshold.
                Parameters.ProbabilityThreshold = Clamp(value, 0, 1f);
                this.RaisePropertyChanged("ProbabilityThreshold");
                if (Tool.Status.IsReady)
                {
                    // Reprocesses using the current filter's value, or an empty string when the
                    // filter service returns no filter.
                    Tool.Database.Process(Common.Utilities.ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().GetFilter(Tool)?.Value ?? "", true);
                    // Busy is announced before the background wait starts, so listeners see
                    // processing begin.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ToolStatusChangedMessage>(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, ToolStatusChangedMessage.TaskStatus.Busy), Tool);
                    // The wait runs off the UI thread, and any error is shown on the UI thread
                    // through the dispatcher helper. Because the catch does not rethrow, the
                    // Completed and ROI-changed messages are sent after both success and failure.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            Tool.Wait(ToolTask.Processing);
                        }
                        catch (Exception ex)
                        {
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                WindowService.ShowMessageBox(ex.Message, string.Format(Resources.ToolCommands_ProcessingError, Tool.Name), MessageBoxButton.OK, MessageBoxImage.Error);
                            });
                        }
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ToolStatusChangedMessage>(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, ToolStatusChangedMessage.TaskStatus.Completed), Tool);
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<SelectedViewROIChangedMessage>(new SelectedViewROIChangedMessage(), Tool);
                    });
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [heat map on].
        /// </summary>
        /// <value><c>true</c> if [heat map on]; otherwise, <c>false</c>.</value>
        public bool HeatMapOn
        {
            get
            {
                return Parameters.HeatMapOn;
            }
            set
            {
                Parameters.HeatMapOn = value;
                this.RaisePropertyChanged("HeatMapOn");
            }
        }

        public bool ProcessWithTrt
        {
            get
            {
                return Parameters.ProcessWithTrt;
            }
            set
            {
                Parameters.ProcessWithTrt = value;
                this.RaisePropertyChanged("ProcessWithTrt");
            }
        }
        public IRelayCommand ShowResizeImageCommand
        {
            get; private set;
        }
        public IRelayCommand ShowMaxSizeCommand
        {
            get; private set;
        }
        /// <summary>
        /// Each access creates a new service for the current tool, so no service state carries over
        /// between calls.
        /// </summary>
        private IGreenSuaResizeService ResizeService
        {
            get
            {
                return new GreenSuaResizeService(Tool);
            }
        }
        public string NetworkModel
        {
            get
            {
                return Parameters.NetworkModel;
            }

            set
            {
                // The status check can veto the change. After a new model is stored, the max
                // bounds are recomputed because they depend on it.
                if (!CheckToolStatusBeforeRaiseProperty("NetworkModel"))
                {
                    return;
                }
                Parameters.NetworkModel = value;
                SetMaxSize();
                UpdateResizeInfo();
                //如果原始尺寸比rebnet小就会保留原始尺寸的状态，因为有resize上限
                if (ResizeSize.Width > MaxWidth || ResizeSize.Height > MaxHeight)
                {
                    ResizeSize = new Size(MaxWidth,MaxHeight);
                }
            }
        }
        public bool IsResizeManualMode
        {
            get
            {
                return _IsResizeManualMode;
            }
            set
            {
                // Auto mode stores 0x0. Manual mode picks a size from the remembered and stored
                // sizes and assigns it through ResizeSize, so it is clamped, rounded and stored.
                _IsResizeManualMode = value;
                if (!_IsResizeManualMode)
                {
                    Parameters.ResizeSize = new Size(0, 0);
                }
                else
                {

                    //初始化状态，界面那边会直接设置回显值，没有保存，保存一下
                    if (_resizeSize.Width == 0 && _resizeSize.Height == 0 && Parameters.ResizeSize.Width == 0 && Parameters.ResizeSize.Height == 0)
                    {
                        // Neither size is set, so manual mode starts from the max bounds, for
                        // example 512x512.
                        _resizeSize = new Size(MaxWidth, MaxHeight);
                    }
                    else if (_resizeSize.Width != 0 && _resizeSize.Height != 0 && Parameters.ResizeSize.Width == 0 && Parameters.ResizeSize.Height == 0)
                    {
                        // A remembered size is restored when the parameters hold 0x0 from auto
                        // mode.
                        Parameters.ResizeSize = _resizeSize;
                    }
                    else if (_resizeSize.Width == 0 && _resizeSize.Height == 0 && Parameters.ResizeSize.Width != 0 && Parameters.ResizeSize.Height != 0)
                    {
                        // With nothing remembered, the size already stored in the parameters is
                        // adopted.
                        _resizeSize = Parameters.ResizeSize;
                    }
                    // When both sizes are nonzero, none of the branches match, and the remembered
                    // size overrides the stored one.
                    ResizeSize = _resizeSize;
                }

                this.RaisePropertyChanged("IsResizeManualMode");
            }
        }
        /// <summary>
        /// Written by UpdateResizeInfo and read by GetResizedSize to choose the auto-mode preview
        /// size.
        /// </summary>
        public bool AutoNotOverMaxSize
        {
            get
            {
                return _autoNotOverMaxSize;
            }

            set
            {
                _autoNotOverMaxSize = value;
                this.RaisePropertyChanged("AutoNotOverMaxSize");
            }
        }
        public Dictionary<string, bool> ResizeModes
        {
            get
            {
                return _resizeModes;
            }

            set
            {
                _resizeModes = value;
                this.RaisePropertyChanged("ResizeModes");
            }
        }
        /// <summary>
        /// Written by both SetMaxSize and UpdateResizeInfo, so the last one called decides the
        /// bound.
        /// </summary>
        public int MaxWidth
        {
            get
            {
                return _maxWidth;
            }

            set
            {
                _maxWidth = value;
                this.RaisePropertyChanged("MaxWidth");
            }
        }
        public int MaxHeight
        {
            get
            {
                return _maxHeight;
            }

            set
            {
                _maxHeight = value;
                this.RaisePropertyChanged("MaxHeight");
            }
        }
        /// <summary>
        /// Size of the largest dataset image, capped to the max bounds by UpdateResizeInfo when it
        /// exceeds them.
        /// </summary>
        public Size MaxImageSize
        {
            get
            {
                return _maxImageSize;
            }

            set
            {
                _maxImageSize = value;
                this.RaisePropertyChanged("MaxImageSize");
            }
        }
        /// <summary>
        /// VPRO中实现在训练软件中改变
        /// </summary>
        public void SetMaxSize()
        {

            // The service returns the maximum resize size for the tool, and both bounds are taken
            // from it.
            Size maxSize = ResizeService.SetMaxSize();
            MaxWidth = (int)maxSize.Width;
            MaxHeight = (int)maxSize.Height;
        }
        private void UpdateResizeInfo()
        {
            // Only GreenStandard tools recompute their bounds here. For other tool types, the
            // values from SetMaxSize stay.
            if (Tool.Type != BeldeVia.ToolType.GreenStandard)
            {
                return;
            }

            int maxWidth;
            int maxheight = 0;
            Size maxImageSize = new Size(0, 0);
            // The service fills in the bounds and the largest dataset image size through out
            // parameters.
            ResizeService.CheckImageSizeInvalid(out _ratio, out maxWidth, out maxheight, out maxImageSize);
            MaxImageSize = maxImageSize;
            MaxWidth = maxWidth;
            MaxHeight = maxheight;
            //数据集中存图像尺寸改变时通知
            if (MaxImageSize.Width > MaxWidth || MaxImageSize.Height > MaxHeight)
            {
                // An image larger than the bounds is capped to them, and the auto-fit flag is
                // cleared. For example, a 2000x1500 image with 1024x1024 bounds gives MaxImageSize
                // 1024x1024 and a flag of false.
                MaxImageSize = new Size(MaxWidth, MaxHeight);
                AutoNotOverMaxSize = false;
            }
            else
            {
                AutoNotOverMaxSize = true;
            }

            // The bounds changed, so the preview command re-evaluates whether it can run.
            ShowResizeImageCommand.RaiseCanExecuteChanged(true);
        }
        /// <summary>
        /// Returns the view image scaled to fit the target while keeping its aspect ratio, by
        /// requesting a width computed here.
        /// </summary>
        private BitmapSource GetResizedImage(ViewKey viewKey, Size currentImageInfo, Size targetSize)
        {
            var oriWidthRatio = (double)targetSize.Width / (double)currentImageInfo.Width;
            var oriHeightRatio = (double)targetSize.Height / (double)currentImageInfo.Height;
            var origRatio = (double)currentImageInfo.Width / (double)currentImageInfo.Height;//原始尺寸宽高比
            //如果目标尺寸大于等于原图，返回原图
            if (currentImageInfo.Width <= targetSize.Width && currentImageInfo.Height <= targetSize.Height)
            {
                // A target at least as large as the image in both dimensions returns the image
                // unscaled.
                return Tool.Database.GetViewImage(viewKey).BitmapSource();
            }
            // When width is the tighter constraint, the target width is requested. For example, a
            // 2000x1000 image with a 512x512 target gives ratios of 0.256 and 0.512, so width 512
            // is requested.
            if (oriWidthRatio <= oriHeightRatio)
            {
                return Tool.Database.GetViewImage(viewKey, "", (uint)targetSize.Width).BitmapSource();
            }
            else
            {
                // When height is the tighter constraint, the width is derived from the aspect
                // ratio. A 1000x2000 image with a 512x512 target gives 0.5 * 512 = 256.
                var finalWidth = origRatio * targetSize.Height;
                return Tool.Database.GetViewImage(viewKey, "", (uint)finalWidth).BitmapSource();
            }

        }

        /// <summary>
        /// Tracks the view selected elsewhere in the UI so the preview command can act on it.
        /// </summary>
        private void OnSelectedViewChanged(SelectedViewChangedMessage obj)
        {
            if (obj == null)
            {
                return;
            }

            SelectedView = obj.ViewKey;

            if (ShowResizeImageCommand != null)
            {
                // The preview command's enabled state depends on the selection, so it is
                // re-evaluated here.
                ShowResizeImageCommand.RaiseCanExecuteChanged(true);
            }
        }

        public ViewKey SelectedView { get; set; }


        /// <summary>
        /// Opens the help page for the current resize mode. It looks under the UI culture's
        /// two-letter language folder first, then under the language-neutral folder, and does
        /// nothing if neither file exists.
        /// </summary>
        public void ExecuteResizeDoc()
        {
            String resizeDoc = null;
            if (IsResizeManualMode)
            {
                resizeDoc = "green-classify-tool-parameters-high-detail-resize-manual.htm";
            }
            else
            {
                resizeDoc = "green-classify-tool-parameters-high-detail-resize-auto.htm";
            }

            string path = Path.Combine(Helper.GetRalteFenRootEnvironnementVariable(), "Docs", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "VisionPro DL", "Content", "deep-learning-Topics", "overview", resizeDoc);
            if (!File.Exists(path))
            {
                path = Path.Combine(Helper.GetRalteFenRootEnvironnementVariable(), "Docs", "VisionPro DL", "Content", "deep-learning-Topics", "overview", resizeDoc);
            }
            if (File.Exists(path))
            {
                // Process.Start with a file path opens it in the application associated with that
                // file type.
                Process.Start(path);
            }
        }
        /// <summary>
        /// The preview is allowed only when the selected view is still listed in the database and
        /// its marking has at least one view.
        /// </summary>
        private bool CanExecuteShowImage()
        {
            if (SelectedView == null)
                return false;
            //用于判断database加载的图像路径是否仍然存在，图像存在才可以显示原始图像和resize后的图像
            var keyList = Tool.Database.List("", "", true).ToList();
            if (keyList == null || keyList.Count == 0 || !keyList.Contains(SelectedView))
            {
                // A selection that is no longer in the database is dropped, so later checks return
                // false at the null test.
                SelectedView = null;
                return false;
            }
            var views = Tool.Database.GetMarking(SelectedView).Views;
            if (views == null || views.Count == 0)
            {
                return false;
            }

            return true;
        }
        public void ExecuteResizeView()
        {
            // Uses the size of the first view, which CanExecuteShowImage has confirmed exists.
            var currentImageInfo = Tool.Database.GetMarking(SelectedView).Views[0].Size;
            var resizedImageInfo = GetResizedSize();
            var resizedImage = GetResizedImage(SelectedView, currentImageInfo, resizedImageInfo);
            // The viewer receives the target dimensions, not the dimensions of the returned image.
            var viewModel = new ResizedImageViewerViewModel(resizedImage, (int)resizedImageInfo.Width, (int)resizedImageInfo.Height);
            viewModel.Title = string.Format(Resources.Generic_ResizePreviewTitle, Tool.Database.GetMarking(SelectedView).ImageInfo.Filename);
            ResizedImageViewer imageViewer = new ResizedImageViewer();
            imageViewer.Owner = Application.Current.MainWindow;
            imageViewer.DataContext = viewModel;
            // Shown as a modal dialog owned by the main window.
            imageViewer.ShowDialog();
        }
        /// <summary>
        /// Chooses the preview size. Manual mode uses ResizeSize. Auto mode uses the max bounds
        /// when every image fits, and otherwise uses MaxImageSize, which UpdateResizeInfo has
        /// already capped to those bounds.
        /// </summary>
        private Size GetResizedSize()
        {
            if (IsResizeManualMode)
            {
                return ResizeSize;
            }
            else
            {
                if (AutoNotOverMaxSize)
                {
                    return new Size(MaxWidth, MaxHeight);
                }
                else
                {
                    return MaxImageSize;
                }
            }
        }
    }
}
