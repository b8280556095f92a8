/*
 * Exercises ApiClient against a real HttpListener on a free loopback port, with no mocks in
 * between. The constructor starts the listener and the background Serve loop before building the
 * client over the Device stub, so every test can send at once. Serve answers each request with one
 * "|"-joined line, which the tests compare field by field, while Device records each
 * OnNotAuthenticated call. Dispose closes the listener, which also ends Serve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// The hub client against a loopback listener that echoes what it received.
    /// </summary>
    public class ApiClientTests : IDisposable
    {
        /// <summary>
        /// Token can be changed by a test (it is set to null at 103), and NotAuthenticated keeps
        /// the remote flag of each OnNotAuthenticated call in call order, so tests can check both
        /// the number of logouts and their kind.
        /// </summary>
        private sealed class Device : ApiClient.Implementation
        {
            public string Token = "t0k";
            public readonly List<bool> NotAuthenticated = new List<bool>();
            public string GetProductName() { return "MobileEHS-Android"; }
            public string GetProductVersion() { return "2024.0501.1200"; }
            public HttpClient CreateHtpClient() { return new HttpClient(); }
            public string GetPartnerId() { return "demo"; }
            public string GetAuthenticationToken() { return Token; }
            public void OnNotAuthenticated(bool remote) { NotAuthenticated.Add(remote); }
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        private readonly Device device = new Device();
        private readonly ApiClient client;

        public ApiClientTests()
        {
            // Binding to port 0 makes the OS pick a free port; the probe is stopped so the
            // HttpListener can then take that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with "/", and the same URL is the client's base, so
            // relative names such as "feedback" arrive as /mobile/api/feedback.
            baseUrl = "http://127.0.0.1:" + port + "/mobile/api/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // Not awaited; the loop keeps running until Dispose closes the listener.
            Task.Run(Serve);
            client = new ApiClient(device, baseUrl);
        }

        /// <summary>
        /// Answers 401 to "accessverification"; otherwise 200 with the method, path, headers and body it got.
        /// </summary>
        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // After Close, GetContextAsync throws, and returning here is how the loop ends.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                var request = context.Request;
                string body = new StreamReader(request.InputStream).ReadToEnd();
                // Only the path decides the status, so the test that posts to "accessverification"
                // gets a 401 whatever it sends.
                context.Response.StatusCode = request.Url.AbsolutePath.EndsWith("/accessverification") ? 401 : 200;
                // A missing header or content type is an empty field. For example, the
                // unauthenticated post gives "2024.0501.1200||{", where the Authorization field
                // between the two bars is blank.
                var echo = string.Join("|", request.HttpMethod, request.Url.AbsolutePath, request.ContentType,
                    request.Headers["X-Partner-Id"], request.Headers["X-Product-Name"], request.Headers["X-Product-Version"],
                    request.Headers["Authorization"], body);
                var bytes = System.Text.Encoding.UTF8.GetBytes(echo);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        [Fact]
        public async Task AuthenticatedPostsSendJsonWithPartnerProductAndToken()
        {
            var result = await client.PostJsonAsync("feedback", new MobileEndpointRequest { PartnerId = "demo" });

            Assert.Equal(HttpStatusCode.OK, result.StatusCode);
            Assert.Equal("POST|/mobile/api/feedback|application/json; charset=utf-8|demo|MobileEHS-Android|2024.0501.1200|Token t0k|{\"PartnerId\":\"demo\"}", result.Result);
            Assert.Empty(device.NotAuthenticated);
        }

        [Fact]
        public async Task UnauthenticatedPostsLeaveTheTokenOff()
        {
            var result = await client.PostJsonAsyncUnauthenticated("formsauth", new FormsAuthRequest { Username = "jdoe" });

            Assert.StartsWith("POST|/mobile/api/formsauth|application/json; charset=utf-8|demo|MobileEHS-Android|2024.0501.1200||{", result.Result);
            Assert.Empty(device.NotAuthenticated);
        }

        [Fact]
        public async Task A401LogsOutAndAMissingTokenIsReported()
        {
            // The 401 makes the client call OnNotAuthenticated(true), the remote case.
            var result = await client.PostJsonAsync("accessverification", new AccessVerification { Username = "jdoe" });
            Assert.Equal(HttpStatusCode.Unauthorized, result.StatusCode);
            Assert.Equal(new[] { true }, device.NotAuthenticated);

            // With no token, the client reports false (a local logout) before the GET, yet the
            // request still goes out, just without an Authorization header.
            device.Token = null;
            var get = await client.GetAsync("syncinformation");
            Assert.Equal(new[] { true, false }, device.NotAuthenticated);
            Assert.StartsWith("GET|/mobile/api/syncinformation|", get.Result);
            Assert.DoesNotContain("Token", get.Result);
        }

        [Fact]
        public async Task PartialPostsHandBackTheBodyStreamAtTheUpdatedEndpoint()
        {
            // UpdateEndpoint replaces the base, so "modeldata" resolves under /partner/; the
            // partial post returns the raw response stream instead of a string.
            client.UpdateEndpoint(baseUrl + "partner/");

            var result = await client.PostJsonPartialAsync("modeldata", new ModelDataRequest());
            using (var reader = new StreamReader(result.Content))
                Assert.StartsWith("POST|/mobile/api/partner/modeldata|", reader.ReadToEnd());
        }
    }
}
