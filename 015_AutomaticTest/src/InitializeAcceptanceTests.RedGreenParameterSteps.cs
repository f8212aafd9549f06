/*
 * Builds StepSample objects that each describe one automated test step, pairing a Content label
 * that names the step with a StepParam carrying its settings. Most methods set one field of a
 * parameter group (Red Focus, Red HDM, Green Focus, Green HDM, label views, resize, Blue model and
 * locate) and return `param.Clone()`, taken after the change. Parameter-panel methods accept an
 * optional `existedParam`. When it is supplied, that object is modified in place instead of a new
 * one, so a caller can thread one StepParam through several calls to build up settings. Without
 * it, a fresh StepParam is used and only the one field is set on top of its defaults. Some steps
 * carry no settings at all and return a null Parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AutomaticTest.Interface;
using AutomaticTest.Model;

namespace AutomaticTest
{
    public partial class InitializeAcceptanceTests
    {
        /// <summary>
        /// Template for every `existedParam` setter below: pick the caller's object or a fresh one,
        /// write the value, then label and clone. Example: calling
        /// `ParameterPanel_ColorCh_RedFocus(3, p)` then `ParameterPanel_Epoch_RedFocus(50, p)`
        /// leaves p holding ColorCh 3 and Epoch 50. The second sample is cloned with both values;
        /// the first was cloned before Epoch was set.
        /// </summary>
        public StepSample ParameterPanel_ColorCh_RedFocus(int colorCh, StepParam existedParam = null)
        {
            // The fresh instance is used only when no `existedParam` is given. Otherwise the local
            // reference is replaced, so the assignment below changes the caller's object and the
            // change stays visible to later calls sharing it.
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.ColorCh = colorCh;

            // Clone() runs after the assignment, so the sample includes colorCh. Every Red Focus
            // setter uses the same Content string, so that label identifies the panel, not which
            // field changed.
            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Writes only the Red Focus epoch. Any int, including zero or negative, is stored without
        /// a range check.
        /// </summary>
        public StepSample ParameterPanel_Epoch_RedFocus(int epoch, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Epoch = epoch;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Capacity is a string here and is stored as given, without parsing.
        /// </summary>
        public StepSample ParameterPanel_Capacity_RedFocus(string capacity, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Capacity = capacity;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The training pass count is stored unchecked, exactly as passed.
        /// </summary>
        public StepSample ParameterPanel_TrainingPasses_RedFocus(int trainingPasses, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.TrainingPasses = trainingPasses;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// False is written as well as true, so this can switch off a flag that an earlier call set
        /// on a shared `existedParam`.
        /// </summary>
        public StepSample ParameterPanel_LowPrecision_RedFocus(bool isLow, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.IsLowPrecision = isLow;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Both rotation axes are written in one call. To change one axis, the caller must pass the
        /// other again or it is overwritten.
        /// </summary>
        public StepSample ParameterPanel_Rotation_RedFocus(int x, int y, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.RotationX = x;
            param.RedFocusParamTest.RotationY = y;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The scale value is stored unchanged; no bounds are enforced here.
        /// </summary>
        public StepSample ParameterPanel_Scale_RedFocus(double scale, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Scale = scale;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The aspect ratio double is stored exactly as passed.
        /// </summary>
        public StepSample ParameterPanel_AspectRatio_RedFocus(double ratio, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.AspectRatio = ratio;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The shear value is written into the Red Focus group only.
        /// </summary>
        public StepSample ParameterPanel_Shear_RedFocus(double shear, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Shear = shear;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Flip is a free-form string and is passed through untouched.
        /// </summary>
        public StepSample ParameterPanel_Flip_RedFocus(string flip, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Flip = flip;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The luminance double is stored without clamping.
        /// </summary>
        public StepSample ParameterPanel_Luminance_RedFocus(double luminance, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Luminance = luminance;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Red Focus density is an int, while the Green Focus setter further down takes a double.
        /// </summary>
        public StepSample ParameterPanel_Density_RedFocus(int density, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Density = density;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The contrast value is stored as given.
        /// </summary>
        public StepSample ParameterPanel_Contrast_RedFocus(double contrast, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.Contrast = contrast;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Like the other bool setters, false is written too, so an earlier true on a shared object
        /// is overwritten.
        /// </summary>
        public StepSample ParameterPanel_IsSimpleRegion_RedFocus(bool region, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedFocusParamTest.IsSimpleRegion = region;

            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// First Red HDM setter. It follows the same pattern but writes RedHDMParamTest and labels
        /// the step "Tool Parameter(Red HDM)". One shared StepParam can therefore yield samples
        /// labelled for different panels while carrying every group set so far.
        /// </summary>
        public StepSample ParameterPanel_NetworkModel_RedHDM(string networkModel, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.NetworkModel = networkModel;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Patch size is a string and is stored unparsed.
        /// </summary>
        public StepSample ParameterPanel_PatchSize_RedHDM(string patchSize, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }

            param.RedHDMParamTest.PatchSize = patchSize;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Writes the Red HDM epoch, which is separate from the Red Focus epoch on the same
        /// StepParam.
        /// </summary>
        public StepSample ParameterPanel_Epoch_RedHDM(int epoch, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.Epoch = epoch;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The minimum epoch is stored as given; nothing compares it with Epoch.
        /// </summary>
        public StepSample ParameterPanel_MinEpoch_RedHDM(int minEpoch, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.MinEpoch = minEpoch;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The patience int is stored unchecked.
        /// </summary>
        public StepSample ParameterPanel_Patience_RedHDM(int patience, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.Patience = patience;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The int argument goes into the Ratio field as is; for example, 20 is stored as 20 with
        /// no scaling.
        /// </summary>
        public StepSample ParameterPanel_ValidationSetRatio_RedHDM(int ratio, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.Ratio = ratio;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The stride value is written without validation.
        /// </summary>
        public StepSample ParameterPanel_Stride_RedHDM(int stride, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.Stride = stride;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Marks perturbation entries as checked in the Red HDM augmentation list, which uses the
        /// GreenHDMAug and GreenHDMPerturbation types. With `isAllClear` it returns before applying
        /// `augs`.
        /// </summary>
        public StepSample ParameterPanel_Augmentation_RedHDM(List<GreenHDMPerturbation> augs, StepParam existedParam = null, bool isAllClear = false)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }

            // Builds the list lazily, with one unchecked entry per name in GreenHDMPerturbation
            // and each value made by casting the index i. This relies on the enum values running
            // 0, 1, 2… without gaps; with three names, for example, the entries hold values 0, 1
            // and 2. A list that already exists is kept along with its earlier checks.
            if (param.RedHDMParamTest.Augs == null)
            {
                param.RedHDMParamTest.Augs = new System.Collections.ObjectModel.ObservableCollection<GreenHDMAug>();
                for (int i = 0; i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
                {
                    param.RedHDMParamTest.Augs.Add(new GreenHDMAug { IsChecked = false, Name = (GreenHDMPerturbation)i });
                }
            }

            // `isAllClear` ignores `augs`. A freshly built list is all unchecked, but a list
            // already on `existedParam` is returned as it stands, checks included.
            if (isAllClear)
            {
                return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
            }
            
            if (param.RedHDMParamTest.Augs == null)
            {
                param.RedHDMParamTest.Augs = new System.Collections.ObjectModel.ObservableCollection<GreenHDMAug>();
            }

            // A null `augs` checks nothing and falls through to the same return.
            if (augs != null)
            {
                augs.ForEach(element =>
                {
                    // Each requested value sets IsChecked on the first entry with that Name.
                    // Entries are only ever set to true here, and duplicates in `augs` do no harm.
                    // If the list has no entry for a value, FirstOrDefault yields null and setting
                    // IsChecked throws NullReferenceException.
                    param.RedHDMParamTest.Augs.FirstOrDefault(item => item.Name == element).IsChecked = true;
                });
            }

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Low and high thresholds are set together. Nothing checks that low ≤ high, and both
        /// values are stored as passed.
        /// </summary>
        public StepSample ParameterPanel_Threshold_RedHDM(double low, double high, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.LowThreshold = low;
            param.RedHDMParamTest.HighThreshold = high;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The region filter string is stored without interpretation.
        /// </summary>
        public StepSample ParameterPanel_RegionFilter_RedHDM(string regionFilter, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.RedHDMParamTest.RegionFilter = regionFilter;

            return new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Label-view steps take no `existedParam` and always start from a fresh StepParam. This
        /// flag combination (list mode, not tag, not selected, regular expression on) marks the
        /// regex variant. TagName is left unset.
        /// </summary>
        public StepSample Add_Tag_UsingRegularExpression(string regularExpression)
        {
            StepParam param = new StepParam();
            param.LabelViewTest.IsList = true;
            param.LabelViewTest.IsTag = false;
            param.LabelViewTest.IsSelected = false;
            param.LabelViewTest.IsRegularExpression = true;
            param.LabelViewTest.RegularExpression = regularExpression;

            return new StepSample { Content = "Label Views", Parameter = param.Clone() };
        }

        /// <summary>
        /// List mode with IsTag true and IsSelected false; `isCancel` is passed straight through.
        /// IsRegularExpression is not touched, so it keeps the StepParam default.
        /// </summary>
        public StepSample Add_Tag(string tagName, bool isCancel = false)
        {
            StepParam param = new StepParam();
            param.LabelViewTest.IsList = true;
            param.LabelViewTest.IsTag = true;
            param.LabelViewTest.IsSelected = false;
            param.LabelViewTest.TagName = tagName;
            param.LabelViewTest.IsCancel = isCancel;

            return new StepSample { Content = "Label Views", Parameter = param.Clone() };
        }

        /// <summary>
        /// Differs from Add_Tag only in IsList false and IsSelected true. IsCancel is forced to
        /// false, with no option to cancel.
        /// </summary>
        public StepSample Add_Tag_Selected(string tagName)
        {
            StepParam param = new StepParam();
            param.LabelViewTest.IsList = false;
            param.LabelViewTest.IsTag = true;
            param.LabelViewTest.IsSelected = true;
            param.LabelViewTest.TagName = tagName;
            param.LabelViewTest.IsCancel = false;

            return new StepSample { Content = "Label Views", Parameter = param.Clone() };
        }

        /// <summary>
        /// No fields are set; only the Content string distinguishes the modes. True gives "Change
        /// to Green HDM" and false gives "Change to Green Focus".
        /// </summary>
        public StepSample ChangeTrainingMode_Green(bool isHighDetail)
        {
            StepParam param = new StepParam();

            return isHighDetail  ? new StepSample { Content = "Change to Green HDM", Parameter = param.Clone() } : new StepSample { Content = "Change to Green Focus", Parameter = param.Clone() };
        }

        /// <summary>
        /// First Green Focus setter, using the same pattern on GreenFocusParamTest with its own
        /// Content label.
        /// </summary>
        public StepSample ParameterPanel_NetworkModel_GreenFocus(string networkModel, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.NetworkModel = networkModel;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The exclusivity flag is written whether true or false.
        /// </summary>
        public StepSample ParameterPanel_Exclusive_GreenFocus(bool isExclusive, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }

            param.GreenFocusParamTest.IsExclusive = isExclusive;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The feature size int is stored without bounds checks.
        /// </summary>
        public StepSample ParameterPanel_FeatureSize_GreenFocus(int size, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }

            param.GreenFocusParamTest.FeatureSize = size;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The Green Focus colour channel is independent of the Red Focus one on the same
        /// StepParam.
        /// </summary>
        public StepSample ParameterPanel_ColorCh_GreenFocus(int ch, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }

            param.GreenFocusParamTest.ColorCh = ch;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The epoch is stored in the Green Focus group only.
        /// </summary>
        public StepSample ParameterPanel_Epoch_GreenFocus(int epoch, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Epoch = epoch;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The precision flag is overwritten in both directions.
        /// </summary>
        public StepSample ParameterPanel_LowPrecision_GreenFocus(bool lowMode, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.IsLowPrecision = lowMode;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// As with the Red Focus version, both axes are replaced in one call.
        /// </summary>
        public StepSample ParameterPanel_Rotation_GreenFocus(int x, int y, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.RotationX = x;
            param.GreenFocusParamTest.RotationY = y;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The scale value is stored as passed.
        /// </summary>
        public StepSample ParameterPanel_Scale_GreenFocus(double scale, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Scale = scale;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The aspect ratio is written without validation.
        /// </summary>
        public StepSample ParameterPanel_AspectRatio_GreenFocus(double ratio, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }

            param.GreenFocusParamTest.AspectRatio = ratio;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The shear double is stored unchanged.
        /// </summary>
        public StepSample ParameterPanel_Shear_GreenFocus(double shear, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Shear = shear;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The flip string is passed through as is.
        /// </summary>
        public StepSample ParameterPanel_Flip_GreenFocus(string flip, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Flip = flip;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The luminance value is not clamped.
        /// </summary>
        public StepSample ParameterPanel_Luminance_GreenFocus(double luminance, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Luminance = luminance;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The contrast value is stored as given.
        /// </summary>
        public StepSample ParameterPanel_Contrast_GreenFocus(double contrast, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Contrast = contrast;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Green Focus density is a double, unlike the int density used for Red Focus.
        /// </summary>
        public StepSample ParameterPanel_Density_GreenFocus(double density, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Density = density;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }
        
        /// <summary>
        /// A single threshold value, unlike the low/high pair that Red HDM uses.
        /// </summary>
        public StepSample ParameterPanel_Threshold_GreenFocus(double threshold, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenFocusParamTest.Threshold = threshold;

            return new StepSample { Content = "Tool Parameter(Green Focus)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Starts from a fresh StepParam every time.
        /// </summary>
        public StepSample Resize(bool isManual, int width = 0, int height = 0)
        {
            StepParam param = new StepParam();
            param.ResizeTest.IsManual = isManual;

            // Width and height are copied only in manual mode. For example, `Resize(false, 640,
            // 480)` stores neither value, and ResizeTest keeps its defaults.
            if (isManual)
            {
                param.ResizeTest.Width = width;
                param.ResizeTest.Height = height;
            }

            return new StepSample { Content = "Resize", Parameter = param.Clone() };
        }

        /// <summary>
        /// Carries no settings; the consumer of the sample must accept a null Parameter.
        /// </summary>
        public StepSample ViewInspector()
        {

            return new StepSample { Content = "View Inspector", Parameter = null };
        }

        /// <summary>
        /// First Green HDM setter, using the same pattern on GreenHDMParamTest labelled "Tool
        /// Parameter(Green HDM)".
        /// </summary>
        public StepSample ParameterPanel_NetworkModel_GreenHDM(string networkModel, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenHDMParamTest.NetworkModel = networkModel;

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }


        /// <summary>
        /// Writes the Green HDM epoch only.
        /// </summary>
        public StepSample ParameterPanel_Epoch_GreenHDM(int epoch, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenHDMParamTest.Epoch = epoch;

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The minimum epoch is stored without comparison to Epoch.
        /// </summary>
        public StepSample ParameterPanel_MinEpoch_GreenHDM(int minEpoch, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenHDMParamTest.MinEpoch = minEpoch;

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The patience int is stored unchecked.
        /// </summary>
        public StepSample ParameterPanel_Patience_GreenHDM(int patience, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenHDMParamTest.Patience = patience;

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The int is assigned to Ratio unchanged.
        /// </summary>
        public StepSample ParameterPanel_ValidationSetRatio_GreenHDM(int ratio, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenHDMParamTest.Ratio = ratio;

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// Green HDM counterpart of the Red HDM augmentation setter, with the same rules: lazy list
        /// building, early return on `isAllClear`, and check-only updates.
        /// </summary>
        public StepSample ParameterPanel_Augmentation_GreenHDM(List<GreenHDMPerturbation> augs, StepParam existedParam = null, bool isAllClear = false)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }

            // Fills one unchecked entry per GreenHDMPerturbation name by casting each index, which
            // assumes contiguous enum values from zero. A list already on `existedParam` is left
            // as is.
            if (param.GreenHDMParamTest.Augs == null)
            {
                param.GreenHDMParamTest.Augs = new System.Collections.ObjectModel.ObservableCollection<GreenHDMAug>();
                for (int i = 0; i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
                {
                    param.GreenHDMParamTest.Augs.Add(new GreenHDMAug { IsChecked = false, Name = (GreenHDMPerturbation)i });
                }
            }

            // Returns with the list untouched by `augs`; earlier checks on a shared object remain.
            if (isAllClear)
            {
                return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
            }

            if (param.GreenHDMParamTest.Augs == null)
            {
                param.GreenHDMParamTest.Augs = new System.Collections.ObjectModel.ObservableCollection<GreenHDMAug>();
            }

            if (augs != null)
            {
                augs.ForEach(element =>
                {
                    // Checks the first entry matching each requested value, never unchecking any.
                    // A value with no matching entry makes FirstOrDefault return null, and the
                    // assignment throws NullReferenceException.
                    param.GreenHDMParamTest.Augs.FirstOrDefault(item => item.Name == element).IsChecked = true;
                });
            }

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The Green HDM threshold is an int, while the Green Focus threshold is a double.
        /// </summary>
        public StepSample ParameterPanel_Threshold_GreenHDM(int threshold, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenHDMParamTest.Threshold = threshold;

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }

        /// <summary>
        /// The heat-map flag is written for both true and false.
        /// </summary>
        public StepSample ParameterPanel_HeatMap_GreenHDM(bool isShow, StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.GreenHDMParamTest.HeatMap = isShow;

            return new StepSample { Content = "Tool Parameter(Green HDM)", Parameter = param.Clone() };
        }
        /// <summary>
        /// Always uses a fresh StepParam. The folder name is stored as ExportPath without checks.
        /// </summary>
        public StepSample Blue_ExportModel(string folderName)
        {
            StepParam param = new StepParam();
            param.BlueModelParamTest.ExportPath = folderName;

            return new StepSample { Content = "Export Model For Blue", Parameter = param.Clone() };
        }

        /// <summary>
        /// The import path is stored as given, from a fresh StepParam.
        /// </summary>
        public StepSample Blue_ImportModel(string path)
        {
            StepParam param = new StepParam();
            param.BlueModelParamTest.ImportPath = path;

            return new StepSample { Content = "Import Model For Blue", Parameter = param.Clone() };
        }

        /// <summary>
        /// Carries no settings, so Parameter is null.
        /// </summary>
        public StepSample BlueLocate_CreateFeature()
        {
            return new StepSample { Content = "Create Blue Feature", Parameter = null };
        }

        /// <summary>
        /// Switches the locate step to node mode by setting IsNode and clearing IsLayout.
        /// </summary>
        public StepSample BlueLocate_EditNodeModels(StepParam existedParam = null)
        {
            StepParam param = new StepParam();
            if (existedParam != null)
            {
                param = existedParam;
            }
            param.BlueLocateTest.IsNode = true;
            param.BlueLocateTest.IsLayout = false;

            // Nodes are replaced on every call, discarding any list already on `existedParam`. The
            // result is always the same three nodes: Node1 at (0,0), Node2 at (1,1) and Node3 at
            // (2,2).
            param.BlueLocateTest.Nodes = new System.Collections.ObjectModel.ObservableCollection<BlueLocateModel>();
            param.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Node1", PosX = 0, PosY = 0 });
            param.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Node2", PosX = 1, PosY = 1 });
            param.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Node3", PosX = 2, PosY = 2 });

            return new StepSample { Content = "Blue Locate Models", Parameter = param.Clone() };
        }
    }
}
