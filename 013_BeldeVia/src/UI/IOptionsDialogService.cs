namespace BeldeVia.UI
{
    /// <summary>
    /// A modal dialog showing the view model given as DataContext.
    /// </summary>
    public interface IOptionsDialogService
    {
        object DataContext { get; set; }
        string Title { get; set; }
        bool? ShowDialog();
    }
}
