namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Message that is send when the RenameVievModel View Key has changed
    /// </summary>
    public class RenameViewKeyChanged 
    {
    }
}
