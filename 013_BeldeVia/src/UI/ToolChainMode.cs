namespace BeldeVia.UI
{
    /// <summary>
    /// How the tool chain is shown: editable (the default) or view only, where it is passive.
    /// </summary>
    public enum ToolChainMode
    {
        Edit,
        View
    }
}
