/*
 * Turns a reflected ILibraryAccess call into one HTTP request and the response back into a value.
 * MakeRequest puts workspace, stream and tool names in the path and an image or stream in a POST
 * body. Every other argument is formatted by Format into the query. Next it renews the bearer
 * token when authentication is configured, sends with the chosen time limit and decodes the answer
 * by its media type. HttpServiceInfosRequester reads serverinfos/ for the service's informations
 * and its ServerID header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using BeldeVia.Remote.Http;
using BeldeVia.Remote.Requester;
using RalteFen.Cloud.Client.Http;

namespace BeldeVia.Remote.Client.Http.Requester
{
	using Stream = System.IO.Stream;

	/// <summary>
	/// Sends an ILibraryAccess call as libraryaccess/{training|runtime}/&lt;workspace&gt;/&lt;stream&gt;/&lt;tool&gt;/?command=&lt;method&gt;&amp;&lt;parameter&gt;=&lt;value&gt;:
	/// the names in the path, the other values in the query, an image (PNG) or a stream as the body of a POST. The
	/// answer is JSON (LibraryAccessJsonResult), an image, a stream or nothing; an error comes back as ExceptionData.
	/// </summary>
	internal class HttpLibraryAccessRequester : Client.Requester.ILibraryAccessRequester
	{
		private readonly IHttpRequester requester;
		private readonly IImageFactory imageFactory;
		/// <summary>
		/// Stays null until ConfigureAuthentication, and while null no token renewal happens.
		/// </summary>
		private HttpAuthenticationRequester authentication;
		private string resourceId;

		public HttpLibraryAccessRequester(IHttpRequester requester, IImageFactory imageFactory)
		{
			this.requester = requester;
			this.imageFactory = imageFactory;
		}

		/// <summary>From now on each call first renews the user's token for resourceId when it has changed.</summary>
		public void ConfigureAuthentication(HttpAuthenticationRequester authentication, string resourceId)
		{
			this.authentication = authentication;
			this.resourceId = resourceId;
		}

		public dynamic MakeRequest(bool isTraining, MethodBase method, object[] data, TimeSpan? overriddenTimespan = null)
		{
			// The parameter names in the query are taken from the interface method rather than the
			// calling method.
			var interfaceMethod = Client.Requester.LibraryAccessRequester.InterfaceMethod(method);
			var parameters = interfaceMethod.GetParameters();
			// Slots: 0 workspace, 1 stream, 2 tool.
			string[] names = new string[3];
			var query = new StringBuilder("?command=").Append(interfaceMethod.Name);
			HttpContent body = null;
			// Stops at the shorter of parameters and data; null data sends only the command.
			for (int i = 0; i < parameters.Length && data != null && i < data.Length; i++)
			{
				object value = data[i];
				// Null arguments are left out entirely, and a context is never sent.
				if (value == null || value is ILibraryAccessContext)
					continue;
				// A workspace name fills the path only as the first argument; elsewhere it goes to
				// the query through Format. With several images or streams the last one becomes
				// the body.
				if (value is WorkspaceName && i == 0)
					names[0] = ((WorkspaceName)value).Name;
				else if (value is StreamName || value is ToolName)
					names[value is StreamName ? 1 : 2] = ((EntityName)value).Name;
				else if (value is IImage image)
					body = ImageContent(image);
				else if (value is Stream stream)
					body = new StreamContent(stream) { Headers = { ContentType = new MediaTypeHeaderValue("application/octet-stream") } };
				else
					query.Append('&').Append(parameters[i].Name).Append('=').Append(Uri.EscapeDataString(Format(value)));
			}
			// The path keeps slots up to the last one filled. For example, a tool name alone gives
			// count 3 and "libraryaccess/runtime///Tool/?command=…" with empty workspace and
			// stream segments.
			int count = names[2] != null ? 3 : names[1] != null ? 2 : names[0] != null ? 1 : 0;
			var path = "libraryaccess/" + (isTraining ? "training/" : "runtime/") + string.Concat(names.Take(count).Select(n => Uri.EscapeDataString(n ?? "") + "/")) + query;

			// The token is renewed before sending, and a failed renewal is ignored; the request
			// goes out with whatever header is already set.
			authentication?.Authenticate(resourceId);
			// TimeSpan.Zero means no limit and null means the default; any other value is used as
			// given.
			var timeout = overriddenTimespan == TimeSpan.Zero ? System.Threading.Timeout.InfiniteTimeSpan : overriddenTimespan ?? Client.Requester.LibraryAccessRequester.DefaultTimeout;
			using (var response = (body == null ? requester.GetAndTimeout(path, timeout) : requester.PostAndTimeout(path, body, timeout)).ExceptionParser())
			{
				var type = response.Content?.Headers.ContentType?.MediaType;
				// A 204, or a response without a content type, returns null.
				if (response.StatusCode == HttpStatusCode.NoContent || type == null)
					return null;
				var content = response.Content.ReadAsStreamAsync().Result;
				// A JSON answer is unwrapped to its Result.
				if (type == "text/json")
					return ((LibraryAccessJsonResult)new DataContractJsonSerializer(typeof(LibraryAccessJsonResult)).ReadObject(content)).Result;
				// For "image/png", Substring(6) gives "png", parsed case-insensitively; an unknown
				// format falls back to PNG.
				if (type.StartsWith("image/"))
					return imageFactory.Load(content, Enum.TryParse(type.Substring(6), true, out ImageFormat format) ? format : ImageFormat.PNG);
				// Anything else is copied into a MemoryStream rewound to 0, so it stays readable
				// after the response is disposed.
				var result = new MemoryStream();
				content.CopyTo(result);
				result.Position = 0;
				return result;
			}
		}

		private static HttpContent ImageContent(IImage image)
		{
			var stream = new MemoryStream();
			// The image is always encoded as PNG, matching the image/png header below.
			image.Save(stream, ImageFormat.PNG);
			stream.Position = 0;
			return new StreamContent(stream) { Headers = { ContentType = new MediaTypeHeaderValue("image/png") } };
		}

		/// <summary>Values as the service parses them: invariant numbers, points "x,y" joined by ';', contours by '|'.</summary>
		private static string Format(object value)
		{
			switch (value)
			{
				case EntityName name: return name.Name;
				// "R" keeps full round-trip precision, and the invariant culture writes 0.1 as
				// "0.1", never "0,1".
				case double d: return d.ToString("R", CultureInfo.InvariantCulture);
				// The point case is tested before contours; a List<Point> matches it.
				case IEnumerable<Point> points: return string.Join(";", points.Select(p => p.ToString(CultureInfo.InvariantCulture)));
				// Each contour is formatted recursively through the point case, so two contours
				// come out as "p;p|p;p".
				case IEnumerable<List<Point>> contours: return string.Join("|", contours.Select(Format));
				// Enums and other numbers also land here, in invariant culture.
				case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
				default: return value.ToString();
			}
		}
	}

	/// <summary>Asks serverinfos/ for the service's informations; its ServerID header tells which service answers.</summary>
	internal class HttpServiceInfosRequester : IServerIdRequester
	{
		/// <summary>
		/// serverinfos/ requests wait at most 5 seconds unless ServerId is given another limit.
		/// </summary>
		private static readonly TimeSpan timeout = TimeSpan.FromSeconds(5);
		private readonly IHttpRequester requester;

		public HttpServiceInfosRequester(IHttpRequester requester)
		{
			this.requester = requester;
		}

		public IServiceInfos ServiceInfos
		{
			get
			{
				HttpResponseMessage response;
				try
				{
					// Only an AggregateException wrapping HttpRequestException or
					// OperationCanceledException becomes a TimeoutException; other exceptions pass
					// through.
					response = requester.GetAndTimeout("serverinfos/", timeout);
				}
				catch (AggregateException e) when (e.InnerException is HttpRequestException || e.InnerException is OperationCanceledException)
				{
					throw new TimeoutException(RalteFen.NET.Remote.Properties.Resources.AConnectionCouldNotBeEstablishedWithTheHostPlease, e.InnerException);
				}
				using (response.ExceptionParser())
				{
					// The body gives the informations, while ServerID comes from the header.
					var infos = (Message.ServiceInfos)new DataContractJsonSerializer(typeof(Message.ServiceInfos)).ReadObject(response.Content.ReadAsStreamAsync().Result);
					infos.ServerID = response.Headers.ReadGuid("ServerID");
					return infos;
				}
			}
		}

		public Guid? ServerId(TimeSpan? timeout = null)
		{
			// A non-success status gives null instead of an exception, but exceptions from the
			// send itself are not caught.
			using (var response = requester.GetAndTimeout("serverinfos/", timeout ?? HttpServiceInfosRequester.timeout))
				return response.IsSuccessStatusCode ? response.Headers.ReadGuid("ServerID") : (Guid?)null;
		}
	}
}
