// Stand-in for the Azure AD sign-in service (not rebuilt): own code written from this repo's callers (003's
// AzureActiveDirectoryTokenRequester through ADAL). ADAL reaches an authority only over HTTPS and asks the Azure AD
// host for instance discovery first, so the stand-in is the Azure AD host itself, reached through its loopback proxy
// (CONNECT, then TLS with its own self-signed certificate): it answers the instance discovery for its host and
// POST /<tenant>/oauth2/token for the client credentials grant: a registered client with its secret gets a new random
// access token for the requested resource, a wrong client or secret the OAuth2 error invalid_client (401).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace AzureAD
{
    public class TokenAuthority : IDisposable
    {
        public const string Host = "login.microsoftonline.com";
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string tenant;
        private readonly Dictionary<string, string> clients;

        /// <param name="tenant">the tenant of the authority</param>
        /// <param name="clients">client id to client secret</param>
        public TokenAuthority(string tenant, IDictionary<string, string> clients)
        {
            this.tenant = tenant;
            this.clients = new Dictionary<string, string>(clients);
            Certificate = SelfSignedCertificate.Create(Host);
            listener.Start();
            Proxy = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(Run) { IsBackground = true }.Start();
        }

        /// <summary>The authority to set as TokenAuthority.</summary>
        public string Authority => "https://" + Host + "/" + tenant;

        /// <summary>The proxy through which the client reaches the authority.</summary>
        public Uri Proxy { get; }

        /// <summary>The self-signed server certificate (its client must trust it).</summary>
        public X509Certificate2 Certificate { get; }

        /// <summary>Access tokens issued so far, with the resource each is for.</summary>
        public IDictionary<string, string> IssuedTokens { get; } = new ConcurrentDictionary<string, string>();

        private void Run()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    if (!ReadRequest(stream).Item1.StartsWith("CONNECT " + Host + ":443 "))
                    {
                        Write(stream, "403 Forbidden", Error("invalid_request", "only " + Host + " is served"));
                        return;
                    }
                    var established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                    stream.Write(established, 0, established.Length);
                    using (var ssl = new SslStream(stream))
                    {
                        ssl.AuthenticateAsServer(Certificate);
                        var (requestLine, body) = ReadRequest(ssl);
                        var (status, json) = Answer(requestLine, HttpUtility.ParseQueryString(body));
                        Write(ssl, status, json);
                    }
                }
                catch (IOException) { }
                catch (System.Security.Authentication.AuthenticationException) { }
            }
        }

        private (string, string) Answer(string requestLine, System.Collections.Specialized.NameValueCollection form)
        {
            var target = requestLine.Split(' ')[1];
            if (requestLine.StartsWith("GET /common/discovery/instance?"))
            {
                var endpoint = HttpUtility.ParseQueryString(target.Substring(target.IndexOf('?')))["authorization_endpoint"];
                if (endpoint == null || new Uri(endpoint).Host != Host)
                    return ("400 Bad Request", Error("invalid_instance", "unknown authorization endpoint " + endpoint));
                return ("200 OK", $"{{\"tenant_discovery_endpoint\":\"https://{Host}/{tenant}/.well-known/openid-configuration\",\"api-version\":\"1.1\",\"metadata\":[{{\"preferred_network\":\"{Host}\",\"preferred_cache\":\"{Host}\",\"aliases\":[\"{Host}\"]}}]}}");
            }
            if (!requestLine.StartsWith("POST /" + tenant + "/oauth2/token "))
                return ("400 Bad Request", Error("invalid_request", "unknown endpoint or tenant " + target));
            if (form["grant_type"] != "client_credentials")
                return ("400 Bad Request", Error("unsupported_grant_type", "only client_credentials is served"));
            if (form["client_id"] == null || !clients.TryGetValue(form["client_id"], out var secret) || secret != form["client_secret"])
                return ("401 Unauthorized", Error("invalid_client", "client authentication failed"));
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            var token = Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            IssuedTokens[token] = form["resource"];
            return ("200 OK", $"{{\"token_type\":\"Bearer\",\"access_token\":\"{token}\",\"expires_in\":\"3600\",\"resource\":\"{form["resource"]}\"}}");
        }

        private static string Error(string error, string description) => $"{{\"error\":\"{error}\",\"error_description\":\"{description}\"}}";

        private static void Write(Stream stream, string status, string json)
        {
            var content = Encoding.UTF8.GetBytes(json);
            var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        /// <summary>The request line and the body (by Content-Length) of one HTTP/1.1 request.</summary>
        private static (string, string) ReadRequest(Stream stream)
        {
            var head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 1] != '\n' || head[head.Count - 3] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new IOException("request ended early");
                head.Add((byte)b);
            }
            var lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            var length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(l => int.Parse(l.Substring(15).Trim())).FirstOrDefault();
            var body = new byte[length];
            for (int read = 0; read < length;)
                read += stream.Read(body, read, length - read);
            return (lines[0], Encoding.UTF8.GetString(body));
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }

    /// <summary>A self-signed X.509 v3 certificate (RSA 2048, SHA-256) with its private key, encoded here in DER.</summary>
    internal static class SelfSignedCertificate
    {
        public static X509Certificate2 Create(string commonName)
        {
            var rsa = new RSACryptoServiceProvider(2048);
            var key = rsa.ExportParameters(false);
            var algorithm = Der(0x30, Oid("1.2.840.113549.1.1.11"), Der(0x05));
            var name = Der(0x30, Der(0x31, Der(0x30, Oid("2.5.4.3"), Der(0x0C, Encoding.UTF8.GetBytes(commonName)))));
            var publicKey = Der(0x30, Der(0x30, Oid("1.2.840.113549.1.1.1"), Der(0x05)), BitString(Der(0x30, Integer(key.Modulus), Integer(key.Exponent))));
            var tbs = Der(0x30, Der(0xA0, Integer(new byte[] { 2 })), Integer(Guid.NewGuid().ToByteArray()), algorithm, name,
                Der(0x30, Time(DateTime.UtcNow.AddDays(-1)), Time(DateTime.UtcNow.AddDays(30))), name, publicKey);
            var signature = rsa.SignData(tbs, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return new X509Certificate2(Der(0x30, tbs, algorithm, BitString(signature))).CopyWithPrivateKey(rsa);
        }

        private static byte[] Der(byte tag, params byte[][] parts)
        {
            var content = parts.SelectMany(p => p).ToArray();
            var length = content.Length < 0x80 ? new[] { (byte)content.Length }
                : content.Length < 0x100 ? new byte[] { 0x81, (byte)content.Length } : new byte[] { 0x82, (byte)(content.Length >> 8), (byte)content.Length };
            return new[] { tag }.Concat(length).Concat(content).ToArray();
        }

        private static byte[] Integer(byte[] bigEndian)
        {
            var value = bigEndian.SkipWhile(b => b == 0).DefaultIfEmpty().ToArray();
            return Der(0x02, value[0] >= 0x80 ? new byte[] { 0 }.Concat(value).ToArray() : value);
        }

        private static byte[] BitString(byte[] bytes) => Der(0x03, new byte[] { 0 }, bytes);

        private static byte[] Time(DateTime utc) => Der(0x17, Encoding.ASCII.GetBytes(utc.ToString("yyMMddHHmmss") + "Z"));

        private static byte[] Oid(string oid)
        {
            var parts = oid.Split('.').Select(long.Parse).ToArray();
            var bytes = new List<byte> { (byte)(parts[0] * 40 + parts[1]) };
            foreach (var part in parts.Skip(2))
            {
                var chunk = new Stack<byte>();
                for (long v = part; chunk.Count == 0 || v > 0; v >>= 7)
                    chunk.Push((byte)((v & 0x7F) | (chunk.Count == 0 ? 0 : 0x80)));
                bytes.AddRange(chunk);
            }
            return Der(0x06, bytes.ToArray());
        }
    }
}
