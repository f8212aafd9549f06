namespace BeldeVia.UI
{
    /// <summary>
    /// The window a dialog view model closes.
    /// </summary>
    public interface IWindow
    {
        bool? DialogResult { get; set; }
        string Title { get; set; }
        void Close();
    }
}
