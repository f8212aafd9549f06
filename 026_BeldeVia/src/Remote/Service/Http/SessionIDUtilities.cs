/*
 * Extension methods that write a binary session ID as a Base64 cookie on a response and read it
 * back from a request's cookies.
 */
using System;
using System.Linq;
using System.Text;

namespace BeldeVia.Remote.Service.Http
{
    public static class SessionIDUtilities
    {
        static readonly string SessionIDCookieName = "SessionID";

        public static void SetSessionIDCookie(this IHttpListenerResponse response, byte[] sessionID)
        {
            if (response == null)
                throw new ArgumentNullException(nameof(response));

            // Builds a raw Set-Cookie header; bytes {1,2,3} give "SessionID=AQID; Secure;
            // HttpOnly; SameSite=Strict", with no path or expiry, so the browser treats it as a
            // session cookie.
            var sb = new StringBuilder();

            sb.Append(SessionIDCookieName);
            sb.Append("=");
            sb.Append(Convert.ToBase64String(sessionID));
            sb.Append("; ");
            sb.Append("Secure");
            sb.Append("; ");
            sb.Append("HttpOnly");

            sb.Append("; ");
            sb.Append("SameSite=Strict");

            response.Headers.Add(System.Net.HttpResponseHeader.SetCookie, sb.ToString());
        }

        public static byte[] GetSessionIDFromCookie(this IHttpListenerRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var cookie = request.Cookies[SessionIDCookieName];

            if (cookie == null)
                return null;

            // A malformed Base64 value makes FromBase64String throw FormatException rather than
            // return null.
            return System.Convert.FromBase64String(cookie.Value);
        }
    }
}
