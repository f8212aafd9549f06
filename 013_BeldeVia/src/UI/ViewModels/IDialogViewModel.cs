namespace BeldeVia.UI.ViewModels
{
    /// <summary>
    /// The view model of a modal dialog: the dialog hands itself over as Window and tells whether
    /// its inputs allow applying.
    /// </summary>
    public interface IDialogViewModel
    {
        IWindow Window { get; set; }
        bool CanApply { get; set; }
    }
}
