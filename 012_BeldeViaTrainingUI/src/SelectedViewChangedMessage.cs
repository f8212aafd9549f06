using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
	/// <summary>
	/// This message indicates that the user changed which view is selected in the gallery.
	/// </summary>
	public class SelectedViewChangedMessage : MessageBase
	{
		public SelectedViewChangedMessage(ViewKey viewKey)
		{
			this.ViewKey = viewKey;
		}

		/// <summary>
		/// With the one-argument constructor, View stays null, so receivers must check it.
		/// </summary>
		public SelectedViewChangedMessage(ViewKey viewKey, IView view)
		{
			this.ViewKey = viewKey;
			this.View = view;
		}

		public ViewKey ViewKey { get; }

		public IView View { get; }
	}
}
