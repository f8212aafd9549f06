/*
 * Maps the red tool's high-detail settings onto the string parameter indexer of
 * ToolParametersHighDetail, converting numbers, flags, an interval and an enum to and from text.
 * Several setters do more than store the value. Changing the network type or model resets the
 * tool, then clears marking views, relabels the database and signals a change. Threshold and
 * region filter changes trigger a database update, and setting a threshold by hand also switches
 * automatic thresholding off.
 */
using System;
using System.Globalization;
using BeldeVia.Data;

namespace BeldeVia.Training
{
    internal class RedHighDetailParameters : ToolParametersHighDetail, IRedHighDetailParameters
    {
        public RedHighDetailParameters(Tool tool)
            : base(tool)
        { }

        #region IRedHighDetailParameters implementation

        [ParameterType(1, "%", "[1,100]")]
        public Int32 Stride
        {
            get
            {
                return Int32.Parse(this["training_parameters/stride_ratio"]);
            }
            set
            {
                // Stored under the stride_ratio key and written with the invariant culture.
                this["training_parameters/stride_ratio"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("Stride");
            }
        }

        [ParameterType(1, "", "")]
        public string PatchSize
        {
            get
            {
                return this["training_parameters/patch_size"];
            }
            set
            {
                // A null patch size is ignored: nothing is written and no notification is raised.
                if (value == null)
                    return;
                this["training_parameters/patch_size"] = value;
                RaisePropertyChanged("PatchSize");
            }
        }

        public String NetworkType
        {
            get
            {
                return this["training_parameters/network_type"];
            }
            set
            {
                // The tool is reset before the new type is stored. After the notification, marking
                // views are cleared, labels are refreshed using the UpdateAsync and
                // UpdateCurrentView flags, and the database is signalled last.
                tool.Reset();
                this["training_parameters/network_type"] = value;
                RaisePropertyChanged("NetworkType");
                tool.Database.ClearViews("", ClearViewMode.Marking);
                tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);
                tool.Database.SignalChanged();
            }
        }

        /// <summary>
        /// Hides the base property with new rather than overriding it, so only callers holding this
        /// type get the notification and view refresh below. The base setter still resets the tool
        /// and writes the network_capacity key.
        /// </summary>
        public new String NetworkModel
        {
            get
            {
                return base.NetworkModel;
            }
            set
            {
                base.NetworkModel = value;
                RaisePropertyChanged("NetworkModel");
                tool.Database.ClearViews("", ClearViewMode.Marking);
                tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);
                tool.Database.SignalChanged();
            }
        }

        [ParameterType(1, "", "")]
        public Interval Threshold
        {
            get { return Interval.Parse(this["post_process_parameters/red/threshold"], CultureInfo.InvariantCulture); }
            set
            {
                // Storing the threshold also sets AutoThresholdOn to false, which writes "false"
                // and raises its own notification before the database update runs.
                this["post_process_parameters/red/threshold"] = value.ToString(CultureInfo.InvariantCulture);
                AutoThresholdOn = false;
                tool.Database.Update("", true, true);
                RaisePropertyChanged("Threshold");
            }
        }

        [ParameterType(1, "", "")]
        public string RegionFilter
        {
            get
            {
                return this["post_process_parameters/red/region_filter"];
            }
            set
            {
                this["post_process_parameters/red/region_filter"] = value;
                tool.Database.Update("", true, true);
                RaisePropertyChanged("RegionFilter");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean SimpleRegions
        {
            get { return this["post_process_parameters/red/simple_regions"] == "true"; }
            set
            {
                this["post_process_parameters/red/simple_regions"] = value ? "true" : "false";
                RaisePropertyChanged("SimpleRegions");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean OptimizedBatchSizeOn
        {
            get
            {
                int batchsize = int.Parse(this["runtime_parameters/max_batch_size"], CultureInfo.InvariantCulture);
                // The flag is derived from max_batch_size: 8192 reads as on, and any other number
                // reads as off.
                return (batchsize == 8192) ? true : false;
            }
            set
            {
                // Turning the flag off writes 32, so any other batch size stored earlier is
                // replaced.
                this["runtime_parameters/max_batch_size"] = value ? "8192" : "32";
                RaisePropertyChanged("OptimizedBatchSizeOn");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean RegionSmoothing
        {
            get { return this["post_process_parameters/red/region_smoothing"] == "true"; }
            set
            {
                this["post_process_parameters/red/region_smoothing"] = value ? "true" : "false";
                RaisePropertyChanged("RegionSmoothing");
            }
        }

        [ParameterType(1, "", "")]
        public int MaxDownSamplingSize
        {
            get
            {
                return Int32.Parse(this["runtime_parameters/max_downsampling_size"], CultureInfo.InvariantCulture);
            }
            set
            {
                this["runtime_parameters/max_downsampling_size"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("MaxDownSamplingSize");
            }
        }

        [ParameterType(1, "", "")]
        public AutoThresholdMode AutoThresholdMode
        {
            get
            {
                // Parsed case-insensitively while the setter stores the lowercase member name, so
                // a stored name round-trips whatever its case; text that names no member throws.
                return (AutoThresholdMode)Enum.Parse(typeof(AutoThresholdMode), this["post_process_parameters/red/auto_threshold_mode"], true);
            }
            set
            {
                this["post_process_parameters/red/auto_threshold_mode"] = value.ToString().ToLower();
                RaisePropertyChanged("AutoThresholdMode");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean AutoThresholdOn
        {
            get { return this["post_process_parameters/red/auto_threshold_on"] == "true"; }
            set
            {
                this["post_process_parameters/red/auto_threshold_on"] = value ? "true" : "false";
                RaisePropertyChanged("AutoThresholdOn");
            }
        }
        #endregion
    }
}
