/*
 * Runs the web app in memory through a shared factory and checks the HTML it returns for parcel
 * lookups, the privacy page and the error page. Each test gets a fresh instance, whose constructor
 * opens an HttpListener at the configured WebApiUrl and serves it from a background loop that
 * answers by the last path segment. LookUp posts the form as a browser would, and Dispose closes
 * the listener so the loop ends.
 */
using System.Net;
using System.Text;
using LocationAddressApp.AppConfig;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LocationAddressApp.Tests
{
    /// <summary>
    /// Drives the app as Program.cs joins it, with the test's own listener at the configured
    /// WebApiUrl answering as the parcel service does: "found" gets a parcel, "missing" an empty
    /// date and "broken" an error status.
    /// </summary>
    public class HomeControllerTests : IClassFixture<WebApplicationFactory<Program>>, IDisposable
    {
        private readonly WebApplicationFactory<Program> _factory;
        private readonly HttpClient _client;
        private readonly HttpListener _service = new HttpListener();

        public HomeControllerTests(WebApplicationFactory<Program> factory)
        {
            _factory = factory;
            _client = factory.CreateClient();
            // HttpListener takes only prefixes ending in a slash, so WebApiUrl must end with one
            // for Start to succeed.
            _service.Prefixes.Add(new AppConfiguration().WebApiUrl);
            _service.Start();
            // Not awaited: the loop keeps serving until Stop or Close makes GetContextAsync throw
            // HttpListenerException, which ends it.
            _ = AnswerAsync();
        }

        private async Task AnswerAsync()
        {
            while (_service.IsListening)
            {
                HttpListenerContext context;
                try { context = await _service.GetContextAsync(); } catch (HttpListenerException) { return; }
                // A request for the base URL plus found has found as its last segment; the field
                // names carry a trailing colon, as the parcel service writes them.
                string body = context.Request.Url.Segments.Last() switch
                {
                    "found" => "{\"date:\":\"2024-03-18\",\"image:\":\"data:,\",\"address:\":\"1200 Oak Street\",\"Zone:\":\"R1-1\",\"Sides:\":\"5 ft\"}",
                    "missing" => "{\"date:\":\"\"}",
                    _ => null
                };
                // Any other segment, such as broken, gets status 500 with an empty body.
                context.Response.StatusCode = body == null ? 500 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        private async Task<string> LookUp(string apnNo)
        {
            HttpResponseMessage response = await _client.PostAsync("/Home/GetDetails",
                new FormUrlEncodedContent(new Dictionary<string, string> { ["ApnNo"] = apnNo }));
            // Every case, the failing ones included, must come back as a 200 page rather than an
            // error status.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task IndexShowsTheEmptyForm()
        {
            string page = await _client.GetStringAsync("/");
            Assert.Contains("action=\"/Home/GetDetails\"", page);
            Assert.Contains("<input name=\"ApnNo\" />", page);
            Assert.DoesNotContain("<table>", page);
        }

        [Fact]
        public async Task FoundParcelShowsItsFactsUnderTheModelNames()
        {
            string page = await LookUp("found");
            // The headers show the field names without the trailing colon that the service sends.
            Assert.Contains("<th>address</th><td>1200 Oak Street</td>", page);
            Assert.Contains("<th>Zone</th><td>R1-1</td>", page);
            Assert.Contains("<th>Sides</th><td>5 ft</td>", page);
            Assert.DoesNotContain("No parcel was found", page);
        }

        [Theory]
        [InlineData("missing")]
        [InlineData("broken")]
        public async Task EmptyDateOrErrorStatusShowsNotFound(string apnNo)
        {
            string page = await LookUp(apnNo);
            Assert.Contains("No parcel was found for " + apnNo, page);
            Assert.DoesNotContain("<table>", page);
        }

        [Fact]
        public async Task ServiceDownShowsNotFoundForThePostedNumber()
        {
            // With the listener stopped, requests to WebApiUrl cannot connect; the page must still
            // echo the posted number in the input.
            _service.Stop();
            string page = await LookUp("found");
            Assert.Contains("value=\"found\"", page);
            Assert.DoesNotContain("<table>", page);
            Assert.Contains("No parcel was found for found", page);
        }

        [Fact]
        public async Task PrivacyPageRenders()
        {
            Assert.Contains("<h1>Privacy</h1>", await _client.GetStringAsync("/Home/Privacy"));
        }

        [Fact]
        public async Task UnhandledErrorLandsOnTheErrorPage()
        {
            // WithWebHostBuilder builds a separate app, so the shared client keeps its normal
            // pipeline.
            HttpResponseMessage response = await _factory.WithWebHostBuilder(builder => builder.ConfigureServices(
                services => services.AddSingleton<IStartupFilter, ThrowWhereNoPageMatches>())).CreateClient().GetAsync("/No/Such");
            // The exception handler re-runs /Home/Error but keeps the 500 status.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Contains("Request ID: <code>", await response.Content.ReadAsStringAsync());
        }

        /// <summary>Ends the app's pipeline with a throw, behind its error handling.</summary>
        private class ThrowWhereNoPageMatches : IStartupFilter
        {
            /// <summary>
            /// Calling next first keeps the app's own middleware, the exception handler included,
            /// in front of the throw.
            /// </summary>
            public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) =>
                app => { next(app); app.Run(context => throw new InvalidOperationException()); };
        }

        public void Dispose() => _service.Close();
    }
}
