namespace BeldeVia.Training.UI
{
    /// <summary>
    /// The training program's UI theme for the views that ask (the database overview's class
    /// tables, the viewer's feature icon): the default theme, the only one the program shows.
    /// </summary>
    public class SelectUIStateService : ISelectUIStateService
    {
        public bool IsSelectUI => false;
    }
}
