namespace BeldeVia.UI.ViewModels
{
    /// <summary>
    /// Outcome shown for a red view: not run (or nothing above threshold) or passed.
    /// </summary>
    public enum RedViewState
    {
        NotProcessed,
        Pass
    }
}
