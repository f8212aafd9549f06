/*
 * Declares interfaces whose members match those of System.Net's HttpListener, its prefix
 * collection, context, request and response, so listener code can work against these abstractions.
 * A context pairs one request with one response, and the response adds a TestStream next to
 * OutputStream.
 */
using System.Net;

namespace BeldeVia.Remote.Service.Http
{
	 internal interface IHttpListener
	 {
		  IHttpListenerPrefixCollection Prefixes { get; }
		  bool IsListening { get; }
		  void Start();
		  IHttpListenerContext GetContext();
		  void Stop();
		  void Close();
	 }

	 public interface IHttpListenerContext
	 {
		  IHttpListenerRequest Request { get; }
		  IHttpListenerResponse Response { get; }
	 }

	 /// <summary>
	 /// Prefixes are added one at a time and can be enumerated as strings.
	 /// </summary>
	 internal interface IHttpListenerPrefixCollection : System.Collections.Generic.IEnumerable<string>
	 {
		  void Add(string uriPrefix);
	 }

	public interface IHttpListenerRequest
	 {
		  CookieCollection Cookies { get; }
		  System.Uri Url { get; }
		  System.Collections.Specialized.NameValueCollection QueryString { get; }
		  System.IO.Stream InputStream { get; }
		  string ContentType { get; }
	 }

	 public interface IHttpListenerResponse
	 {
		  HttpStatusCode StatusCode { get; set; }

		  System.Text.Encoding ContentEncoding { get; set; }

		  bool KeepAlive { get; set; }

		  WebHeaderCollection Headers { get; }

		  System.IO.Stream OutputStream { get; }
		  System.IO.Stream TestStream { get; }

		  string ContentType { get; set; }

		  long ContentLength64 { get; set; }

		  void Close();
	 }
}
