/*
 * Base view model that raises PropertyChanged for a named property, but only when handlers are
 * attached.
 */
using System.ComponentModel;

namespace BeldeVia.UI.ViewModels
{
	public class BaseViewModel : INotifyPropertyChanged
	{
		internal void RaisePropertyChanged(string prop)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
