/*
 * Code-behind for a user control that exposes a ManualRegionOfInterestMode value and a dirty flag
 * as dependency properties, so that XAML can bind them.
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
		/// <summary>
		/// Registered without metadata, so the property defaults to the enum's zero value and has
		/// no change callback.
		/// </summary>
		public static DependencyProperty AvailableExternalFixtureTypeProperty = DependencyProperty.Register(nameof(AvailableExternalFixtureType), typeof(ManualRegionOfInterestMode), typeof(ExternalFixtureIndicator));
		/// <summary>
		/// Registered without a default, so IsDirty starts as false.
		/// </summary>
		public static DependencyProperty IsDirtyProperty = DependencyProperty.Register(nameof(IsDirty), typeof(bool), typeof(ExternalFixtureIndicator));

		/// <summary>
		/// These CLR wrappers only forward to GetValue and SetValue, and WPF bindings bypass them,
		/// so logic added here would not run on binding updates.
		/// </summary>
		public ManualRegionOfInterestMode AvailableExternalFixtureType
		{
			get { return (ManualRegionOfInterestMode)GetValue(AvailableExternalFixtureTypeProperty); }
			set { SetValue(AvailableExternalFixtureTypeProperty, value); }
		}

		public bool IsDirty
		{
			get { return (bool)GetValue(IsDirtyProperty); }
			set { SetValue(IsDirtyProperty, value); }
		}

		public ExternalFixtureIndicator()
        {
            InitializeComponent();
        }
    }
}
