using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace BeldeVia.Training.UI
{
	/// <summary>
	/// Enables the mouse wheel in a training overlay view.
	/// Pass the mouse wheel event on to scrollviewer in the training view.
	/// </summary>
	public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
	{
		/// <summary>
		/// Event Handler for when the behavior is attached.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
		}

		/// <summary>
		/// Event Handler for when the behavior is detached.
		/// </summary>
		protected override void OnDetaching()
		{
			// Unhooking before the base detach keeps AssociatedObject valid for the removal.
			AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
			base.OnDetaching();
		}

		/// <summary>
		/// Event Handler for when the mouse wheel is scrolled in the training view.
		/// </summary>
		private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// The original wheel event is swallowed and re-raised as the bubbling MouseWheel event
			// from the same element, so the handlers inside the overlay that use the preview event
			// never see it and an outer scroll viewer can scroll.
			e.Handled = true;

			var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
			               	{
			               		RoutedEvent = UIElement.MouseWheelEvent
			               	};

			AssociatedObject.RaiseEvent(eventArg);
		}
	}
}
