/*
 * Base for dialog view models: Apply closes the window with a true result whenever CanApply
 * allows.
 */
using System.ComponentModel;
using BeldeVia.UI.Properties;

namespace BeldeVia.UI.ViewModels
{
	public class DialogViewModel : ViewModelBase, IDialogViewModel
	{
		private IRelayCommand _Apply;
		private bool _CanApply = true;

		public DialogViewModel()
		{
			Apply = new RelayCommand(() => Window.DialogResult = true, () => CanApply);
			// Any property change re-queries Apply's availability, so subclasses whose CanApply
			// depends on other properties stay in sync; Cleanup removes this subscription.
			PropertyChanged += PropertyChangedHandler;
		}

		public override void Cleanup()
		{
			base.Cleanup();
			PropertyChanged -= PropertyChangedHandler;
		}

		private void PropertyChangedHandler(object o, PropertyChangedEventArgs e) => Apply.RaiseCanExecuteChanged();


		public IWindow Window { get; set; }

		public IRelayCommand Apply
		{
			get => _Apply;
			set => Set(ref _Apply, value);
		}

		public virtual bool CanApply
		{
			get => _CanApply;
			set
			{
				// Set returns true only when the value actually changed.
				if (Set(ref _CanApply, value))
				{
					Apply.RaiseCanExecuteChanged();
				}
			}
		}

		public IRelayCommand Cancel { get; set; }

		public virtual string ApplyText => Resources.Generic_Ok;

		public virtual string CancelText => Resources.Generic_Cancel;
	}
}
