using System;
using System.Collections.Generic;
using System.Net;
using AzureAD;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using RalteFen.Cloud.Common.Properties;
using RalteFen.Cloud.Common.UserManagement;
using Xunit;

namespace Remote.Tests
{
    /// <summary>
    /// 003's AzureActiveDirectoryTokenRequester asks the Azure AD stand-in (stubs/AzureAD), at which its own setting
    /// TokenAuthority points, for a token by client credentials. The test reaches the stand-in through its loopback
    /// proxy and trusts its certificate only (process-wide settings, hence the "service" collection).
    /// </summary>
    [Collection("service")]
    public class TokenTests : IDisposable
    {
        const string Resource = "https://service.example/";
        readonly TokenAuthority authority = new TokenAuthority("stand-in-tenant", new Dictionary<string, string> { ["service-client"] = "secret" });
        readonly string previousAuthority = Settings.Default.TokenAuthority;
        readonly IWebProxy previousProxy = WebRequest.DefaultWebProxy;
        readonly string previousProxyVariable = Environment.GetEnvironmentVariable("https_proxy");

        public TokenTests()
        {
            Settings.Default["TokenAuthority"] = authority.Authority;
            // .NET Framework's HttpClient takes the default proxy, Mono's the environment.
            WebRequest.DefaultWebProxy = new WebProxy(authority.Proxy);
            Environment.SetEnvironmentVariable("https_proxy", authority.Proxy.ToString());
            ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, errors) => certificate.GetCertHashString() == authority.Certificate.GetCertHashString();
            // Mono's HttpClient consults that callback only when its TLS settings say so (.NET Framework always does).
            var settings = Type.GetType("Mono.Security.Interface.MonoTlsSettings, Mono.Security");
            settings?.GetProperty("UseServicePointManagerCallback").SetValue(settings.GetProperty("DefaultSettings").GetValue(null), true);
        }

        public void Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
            Environment.SetEnvironmentVariable("https_proxy", previousProxyVariable);
            WebRequest.DefaultWebProxy = previousProxy;
            Settings.Default["TokenAuthority"] = previousAuthority;
            authority.Dispose();
        }

        [Fact]
        public void TokenRequest_ReturnsTheTokenTheAuthorityIssued()
        {
            var token = new AzureActiveDirectoryTokenRequester().RequestToken(Resource, new ClientCredential("service-client", "secret"));
            Assert.Equal(Resource, authority.IssuedTokens[token.Token]);
            Assert.True(token.IsTokenNew);
        }

        [Fact]
        public void RefusedTokenRequest_ThrowsTheAuthorityError_TryRequestGivesFalse()
        {
            var requester = new AzureActiveDirectoryTokenRequester();
            var e = Assert.Throws<AggregateException>(() => requester.RequestToken(Resource, new ClientCredential("service-client", "wrong")));
            Assert.Equal("invalid_client", Assert.IsType<AdalServiceException>(e.InnerException).ErrorCode);
            Assert.False(requester.TryRequestToken(Resource, new ClientCredential("service-client", "wrong"), out var token));
            Assert.Null(token);
        }
    }
}
