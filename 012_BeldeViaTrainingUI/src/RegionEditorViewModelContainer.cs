using System.Windows;

namespace BeldeVia.Training.UI
{
	/// <summary>
	/// A DependencyObject so that the view model can be bound in XAML and handed to the validation
	/// rule, which is not part of the visual tree.
	/// </summary>
	public class RegionEditorViewModelContainer : DependencyObject
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
			nameof(ViewModel),
			typeof(BeldeVia.Training.UI.ViewModels.RegionEditorViewModel),
			typeof(RegionEditorViewModelContainer),
			new PropertyMetadata());

		/// <summary>
		/// Gets or sets the region editor to which the <see cref="UniqueRegionClassNameValidationRule" />
		/// applies.
		/// </summary>
		/// <value>A region editor.</value>
		public BeldeVia.Training.UI.ViewModels.RegionEditorViewModel ViewModel
		{
			get => (BeldeVia.Training.UI.ViewModels.RegionEditorViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
	}
}
