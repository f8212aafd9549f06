using System;

namespace BeldeVia.Remote
{
    /// <summary>
    /// ServiceInfos provides general informations about the services the client is working with.
    /// </summary>
    public interface IServiceInfos
    {
        /// <summary>
        /// Returns the operating system hosting the service
        /// </summary>
        string OS { get; }

        /// <summary>
        /// Returns the type of service (runtime, training or both)
        /// </summary>
        LibraryTypeEnum ServiceType { get; }

        /// <summary>
        /// Indicates whether user authentication is required or not
        /// </summary>
        bool ServiceRequiresUserAuthentication { get; }

        /// <summary>
        /// Indicates if the service is located in the cloud
        /// </summary>
        bool ServiceRunsInTheCloud { get; }

        /// <summary>
        /// Provides the cloud hosted service resource id
        /// All cloud hosted services must use this code to connect and request resource id from cloud agent
        /// </summary>
        /// <remarks>Null or empty if the service is not running on a cloud</remarks>
        string ServiceResourceID { get; }

        /// <summary>
        /// Returns a guid of to check if two IServiceInfos are pointing to the same RalteFen service.
        /// </summary>
        Guid ServerID { get; }
    }

    /// <summary>
    /// Defines the 3 kind of RalteFen Service
    /// </summary>
    public enum LibraryTypeEnum
    {
        /// <summary>
        /// Runtime service
        /// </summary>
        Runtime,

        /// <summary>
        /// Training service
        /// </summary>
        Training,

        /// <summary>
        /// Runtime and Training service
        /// </summary>
        Both
    }
}
