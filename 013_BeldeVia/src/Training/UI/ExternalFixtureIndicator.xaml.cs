/*
 * A user control exposing two dependency properties, the available external fixture type and a
 * dirty flag, for its markup and callers to bind against. The code-behind only registers them and
 * loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ExternalFixtureIndicator.xaml
    /// </summary>
    public partial class ExternalFixtureIndicator : UserControl
    {
        public ExternalFixtureIndicator()
        {
            this.InitializeComponent();
        }
        public ManualRegionOfInterestMode AvailableExternalFixtureType
        {
            get
            {
                return (ManualRegionOfInterestMode)GetValue(AvailableExternalFixtureTypeProperty);
            }
            set
            {
                SetValue(AvailableExternalFixtureTypeProperty, value);
            }
        }

        public bool IsDirty
        {
            get
            {
                return (bool)GetValue(IsDirtyProperty);
            }
            set
            {
                SetValue(IsDirtyProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so the defaults are the type defaults, the enum's zero
        /// value and false, and changes trigger no callbacks.
        /// </summary>
        public static DependencyProperty AvailableExternalFixtureTypeProperty = DependencyProperty.Register("AvailableExternalFixtureType", typeof(ManualRegionOfInterestMode), typeof(ExternalFixtureIndicator));
        public static DependencyProperty IsDirtyProperty = DependencyProperty.Register("IsDirty", typeof(bool), typeof(ExternalFixtureIndicator));
    }
}
