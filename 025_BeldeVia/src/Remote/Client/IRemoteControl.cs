namespace BeldeVia.Remote.Client
{
    /// <summary>A control that works against a remote service.</summary>
    public interface IRemoteControl
    {
        /// <summary>Connects to the service at uri (e.g. "tcp://host:46892").</summary>
        void Connect(string uri);

        Connection.IConnectionMonitor ConnectionMonitor { get; }
    }
}
