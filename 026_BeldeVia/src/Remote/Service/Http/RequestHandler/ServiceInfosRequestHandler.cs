/*
 * Answers requests on the serverinfos/ route with a JSON description of the running service: its
 * OS version string, its configured service type, a fixed false for user authentication and an
 * empty resource ID.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using BeldeVia.Remote.Message;

namespace BeldeVia.Remote.Service.Http.RequestHandler
{

    using ServiceInfosHttp = BeldeVia.Remote.Message.ServiceInfos;

    internal class ServiceInfosRequestHandler : BaseRequestHandler
    {
        /// <summary>
        /// baseAddress and listener go to the base handler unchanged, and listener may be omitted.
        /// </summary>
        public ServiceInfosRequestHandler(LibraryTypeEnum serviceType, IHttpClientManager clientManager, string[] baseAddress, IHttpListener listener = null) : base("serverinfos/", clientManager, baseAddress, listener)
        {
            ServiceType = serviceType;
        }

        public ServiceInfosRequestHandler(LibraryTypeEnum serviceType, IHttpClientManager clientManager) : this(serviceType, clientManager, null)
        {
        }

		internal LibraryTypeEnum ServiceType { get; set; }
		/// <summary>
		/// A new object is built on each read, so the OS string and ServiceType reflect their
		/// values when the response is made; subclasses may override it.
		/// </summary>
		protected virtual ServiceInfosHttp CurrentServiceInfos => new ServiceInfosHttp
		{
			OS = System.Environment.OSVersion.ToString(),
			ServiceType = ServiceType,
			ServiceRequiresUserAuthentication = false,
			ServiceResourceID = "",
		};

        protected override HttpContent SendResponse(IHttpListenerContext ctx, System.Guid clientID)
        {
            var request = ctx.Request;
            var memoryStream = new System.IO.MemoryStream();
            var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ServiceInfosHttp));
            serializer.WriteObject(memoryStream, CurrentServiceInfos);
            // WriteObject leaves the position at the end and StreamContent reads from the current
            // position, so without the rewind the body would be empty.
            memoryStream.Position = 0;
            return new StreamContent(memoryStream) { Headers = { ContentType = new MediaTypeHeaderValue("text/json") } };
        }
        
        private void Dispose()
        {
            base.Dispose();
        }
    }
}
