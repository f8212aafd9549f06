/*
 * Carries a remote service's operating system text and library type, read-only to callers through
 * IServiceInfos.
 */
using System.Windows;

namespace BeldeVia.Remote.Client
{
    internal class ServiceInfos : IServiceInfos
    {
        public string OS
        {
            // Only code in this assembly can assign it.
            get; internal set;
        }
        public Remote.Message.LibraryTypeEnum ServiceType
        {
            get; internal set;
        }
    }

    public interface IServiceInfos
    {
        string OS
        {
            get;
        }
        Remote.Message.LibraryTypeEnum ServiceType
        {
            get;
        }
    }
}
