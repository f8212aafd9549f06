using System;

namespace BeldeVia.Remote.Service.Requester
{
    /// <summary>Tells the connected clients what changed on the service side (e.g. locks of a client that left).</summary>
    internal interface IServiceNotifier : IDisposable
    {
    }
}
