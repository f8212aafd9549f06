/*
 * Answers service-info requests with the library type fixed at construction and the operating
 * system version of the machine running the service.
 */
using System;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Logging;
using System.Threading;
using BeldeVia.Remote.Connection;

namespace BeldeVia.Remote.Service.RequestHandler
{
    internal class ServiceInfosRequestHandler : IRequestHandler
    {
        private LibraryTypeEnum serviceType;

        internal ServiceInfosRequestHandler(LibraryTypeEnum serviceType)
        {
            this.serviceType = serviceType;
        }
        #region IRequestHandler Members
        public virtual IReplyMessage Handle(IRequestMessage message, CancellationToken ct)
        {
            // If GenerateReply returns another reply type, the as-cast yields null and setting
            // LibraryType throws NullReferenceException.
            var replyMessage = message.GenerateReply() as ServiceInfosReplyMessage;
            replyMessage.LibraryType = serviceType;
            replyMessage.OsVersion = Environment.OSVersion;
            return replyMessage;
        }
        #endregion
    }
}
