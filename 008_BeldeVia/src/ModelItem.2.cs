namespace BeldeVia
{
    /// <summary>
    /// Holds a position index that only this assembly can set.
    /// </summary>
    internal class ModelItem
    {
        public int Index { get; internal set; }
    }
}
