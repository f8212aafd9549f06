/*
 * Exposes the blue tool's settings as typed properties over a string-keyed parameter store.
 * Booleans are stored as "true"/"false", and numbers and intervals as invariant-culture text. The
 * setters fall into three groups by what they trigger. The four feature flags and FeatureDetail
 * clear marking views, refresh labels, and signal the database and the tool's Status. Threshold,
 * Precision and the three ranges only store the value and raise their own event. The
 * post-processing settings restart the watchdog process, and FeatureFilter first updates the
 * database. Every setter writes the store before raising events, so listeners that read the
 * property back get the new value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BeldeVia;

namespace BeldeVia.Training
{
    /// <summary>
    /// Parameter-strongly-typed convenience class.
    /// This class has a property for every parameter
    /// that can be set for this blue tool.
    /// </summary>
    [SuppressMessage("ReSharper", "ConvertPropertyToExpressionBody")]
    internal class BlueToolParameters : ToolParameters, IBlueToolParameters
    {
        /// <summary>
        /// Only hands the tool to the base; the setters below reach the database and the tool's
        /// events through tool.
        /// </summary>
        internal BlueToolParameters(Tool tool) : base(tool) { }

        [ParameterType(1, "", "[0, 1]")]
        public bool LegacyMode
        {
            // Only the exact lowercase text "true" reads as true; any other stored text reads as
            // false.
            get { return this["blue/legacy_mode"] == "true"; }
            set
            {
                this["blue/legacy_mode"] = value ? "true" : "false";
                // The four feature flags and FeatureDetail all follow this order: store the value,
                // clear marking views, update labels, raise property events, then signal the
                // database and the tool's Status.
                tool.Database.ClearViews("", ClearViewMode.Marking);

                // Update label data.
                tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

                // Events.
                RaisePropertyChanged("LegacyMode");
                // NonUniformlyScaledFeatures is also notified so that anything bound to it
                // re-reads it, although its stored value is not changed here.
                RaisePropertyChanged("NonUniformlyScaledFeatures");

                tool.Database.SignalChanged(null, true);
                tool.RaisePropertyChanged("Status");
            }
        }

        [ParameterType(1, "", "[0, 1]")]
        public bool OrientedFeatures
        {
            get { return this["blue/oriented_features"] == "true"; }
            set
            {
                this["blue/oriented_features"] = value ? "true" : "false";
                tool.Database.ClearViews("", ClearViewMode.Marking);

                // Update label data.
                tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

                // Events.
                RaisePropertyChanged("OrientedFeatures");

                tool.Database.SignalChanged(null, true);
                tool.RaisePropertyChanged("Status");
            }
        }

        [ParameterType(1, "", "[0, 1]")]
        public bool ScaledFeatures
        {
            get { return this["blue/scaled_features"] == "true"; }
            set
            {
                this["blue/scaled_features"] = value ? "true" : "false";
                tool.Database.ClearViews("", ClearViewMode.Marking);

                // Update label data.
                tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

                // Events.
                RaisePropertyChanged("ScaledFeatures");
                // SizeRange is notified alongside, while its stored key stays as it was.
                RaisePropertyChanged("SizeRange");

                tool.Database.SignalChanged(null, true);
                tool.RaisePropertyChanged("Status");
            }
        }

        [ParameterType(1, "", "[0, 1]")]
        public bool NonUniformlyScaledFeatures
        {
            // The key is "blue/aspected_features", whose wording differs from the property name;
            // the getter and setter must keep using the same key.
            get { return this["blue/aspected_features"] == "true"; }
            set
            {
                this["blue/aspected_features"] = value ? "true" : "false";
                tool.Database.ClearViews("", ClearViewMode.Marking);

                // Update label data.
                tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

                // Events.
                RaisePropertyChanged("NonUniformlyScaledFeatures");

                tool.Database.SignalChanged(null, true);
                tool.RaisePropertyChanged("Status");
            }
        }

        [ParameterType(1, "", "")]
        public double FeatureDetail
        {
            get
            {
                // Invariant culture fixes the dot as the decimal separator, so stored "0.25" reads
                // as 0.25 whatever the machine locale; non-numeric text makes Parse throw.
                return double.Parse(this["sampling/feature_detail"], CultureInfo.InvariantCulture);
            }
            set
            {
                // Written with the same invariant culture the getter parses with, so a value
                // round-trips unchanged.
                this["sampling/feature_detail"] = value.ToString(CultureInfo.InvariantCulture);
                tool.Database.ClearViews("", ClearViewMode.Marking);
                tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

                // Events.
                RaisePropertyChanged("FeatureDetail");

                tool.Database.SignalChanged(null, true);
                tool.RaisePropertyChanged("Status");
            }
        }

        [ParameterType(100, "%", "[0,1]")]
        public double Threshold
        {
            get { return double.Parse(this["processing/blue/threshold"], CultureInfo.InvariantCulture); }
            set
            {
                // Unlike the feature flags, these processing values trigger no view clearing, no
                // label update and no Status change; only this property's own event is raised.
                this["processing/blue/threshold"] = value.ToString(CultureInfo.InvariantCulture);

                // Event.
                RaisePropertyChanged("Threshold");
            }
        }

        [ParameterType(100, "%", "[0,1]")]
        public double Precision
        {
            get { return double.Parse(this["processing/blue/precision"], CultureInfo.InvariantCulture); }
            set
            {
                this["processing/blue/precision"] = value.ToString(CultureInfo.InvariantCulture);

                // Event.
                RaisePropertyChanged("Precision");
            }
        }

        [ParameterType(1, "", "")]
        public Interval AngleRange
        {
            // Interval.Parse and Interval.ToString both use invariant culture, so the stored text
            // round-trips independent of locale.
            get { return Interval.Parse(this["processing/blue/angle_range"], CultureInfo.InvariantCulture); }
            set
            {
                this["processing/blue/angle_range"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("AngleRange");
            }
        }

        [ParameterType(1, "", "")]
        public Interval SizeRange
        {
            get { return Interval.Parse(this["processing/blue/size_range"], CultureInfo.InvariantCulture); }
            set
            {
                this["processing/blue/size_range"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("SizeRange");
            }
        }

        [ParameterType(1, "", "")]
        public Interval AspectRatioRange
        {
            get { return Interval.Parse(this["processing/blue/aspect_ratio_range"], CultureInfo.InvariantCulture); }
            set
            {
                this["processing/blue/aspect_ratio_range"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("AspectRatioRange");
            }
        }

        [ParameterType(1, "", "")]
        public string FeatureFilter
        {
            get { return this["post_processing/blue/feature_filter"]; }
            set
            {
                this["post_processing/blue/feature_filter"] = value;
                // The filter is the only setter here that updates the database before restarting
                // the watchdog process; the display setters below restart the watchdog alone.
                tool.Database.Update("", true, true);
                tool.StartWatchDogProcess(null, false);

                // Event.
                RaisePropertyChanged("FeatureFilter");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public bool ShowFeatureChiclets
        {
            get { return this["post_processing/display/blue/show_feature_chiclets"] == "true"; }
            set
            {
                this["post_processing/display/blue/show_feature_chiclets"] = value ? "true" : "false";
                // Only the watchdog process is restarted; database and labels are left as they
                // are.
                tool.StartWatchDogProcess(null, false);

                // Event.
                RaisePropertyChanged("ShowFeatureChiclets");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public bool ShowRectangularFeatures
        {
            get { return this["post_processing/display/blue/show_rectangular_features"] == "true"; }
            set
            {
                this["post_processing/display/blue/show_rectangular_features"] = value ? "true" : "false";
                // Same handling as ShowFeatureChiclets: store, restart the watchdog, then raise
                // the property event.
                tool.StartWatchDogProcess(null, false);

                // Event.
                RaisePropertyChanged("ShowRectangularFeatures");
            }
        }
    }
}
