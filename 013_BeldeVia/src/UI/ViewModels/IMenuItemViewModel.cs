/*
 * A menu entry for binding: header, command, shortcut text, visibility, check state, nested
 * children and an optional automation id.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace BeldeVia.UI.ViewModels
{
    public interface IMenuItemViewModel
    {
        bool IsVisible { get; set; }
        bool IsChecked { get; set; }
        string Header { get; }
        ICommand Command { get; }
        string InputGestureText { get; set; }
        IList<IMenuItemViewModel> Children { get; }
        string AutomationId { get; set; }
        bool HasAutomationId { get; }
    }
}
