namespace BeldeVia.Remote.Message
{
    /// <summary>
    /// Library type that RalteFen Suite is running in.
    /// </summary>
    public enum LibraryTypeEnum
    {
        /// <summary>
        /// RalteFenLib.
        /// </summary>
        Runtime,
        /// <summary>
        /// RalteFenLt.
        /// </summary>
        Training,
        /// <summary>
        /// Only used to query supported by both libraries. Not a valid value to use as a library type.
        /// </summary>
        Both
    };
}
