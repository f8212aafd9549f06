namespace BeldeVia.Training.UI
{
    /// <summary>
    /// How the program reaches the engine, set once at start-up.
    /// </summary>
    public static class ControlProtocolType
    {
        public static ControlProtocol Value { get; private set; } = ControlProtocol.Local;

        public static void Initialize(ControlProtocol protocol)
        {
            Value = protocol;
        }
    }
}
