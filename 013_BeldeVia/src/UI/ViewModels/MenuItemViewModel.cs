/*
 * Builds menu item view models and inserts items in front of the item bound to a given command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace BeldeVia.UI.ViewModels
{
	public static class MenuItemViewModelExtensions
	{
		public static IList<IMenuItemViewModel> InsertAtCommand(this IList<IMenuItemViewModel> list, ICommand command, IMenuItemViewModel menuItemViewModel)
		{
			// First throws when no item has the command; the new item is inserted in place,
			// shifting the found one down.
			var index = list.IndexOf(list.First(mivm => mivm.Command == command));
			list.Insert(index, menuItemViewModel);
			return list;
		}

		public static IList<IMenuItemViewModel> InsertAtCommand(this IList<IMenuItemViewModel> list, ICommand command, IList<IMenuItemViewModel> listToAdd)
		{
			// Builds and returns a new list of the items before the found one, then listToAdd,
			// then the rest; the list passed in is left unchanged, so callers must use the return
			// value.
			var listBeforeInsert = list.Take(list.IndexOf(list.First(mivm => mivm.Command == command))).ToList();
			var listAfterInsert = list.Except(listBeforeInsert);
			var newList = listBeforeInsert.Concat(listToAdd).Concat(listAfterInsert).ToList();
			list = newList;
			return list;
		}
	}

	public class MenuItemViewModel : IMenuItemViewModel
	{
		public bool IsVisible { get; set; } = true;
		public bool IsChecked { get; set; } = false;

		protected MenuItemViewModel(string header)
		{
			Header = header;
		}

		public MenuItemViewModel(string header, ICommand command) : this(header)
		{
			Command = command;
		}

		public MenuItemViewModel(string header, IList<IMenuItemViewModel> children) : this(header)
		{
			Children = children;
		}

		public string Header { get; }

		public ICommand Command { get; }

		public string InputGestureText { get; set; }

		public IList<IMenuItemViewModel> Children { get; }

		public string AutomationId { get; set; }

		public bool HasAutomationId => AutomationId != null;
	}

	public class SeparatorMenuItemViewModel : MenuItemViewModel
	{
		/// <summary>
		/// A separator has a null header and neither command nor children.
		/// </summary>
		public SeparatorMenuItemViewModel() : base(null)
		{
		}
	}
}
