namespace BeldeVia.UI.ViewModels
{
    /// <summary>
    /// Dialog data asking for a name, with the prompt shown above it.
    /// </summary>
    public interface IQueryNameData
    {
        string Prompt { get; set; }
        string Name { get; set; }
    }
}
