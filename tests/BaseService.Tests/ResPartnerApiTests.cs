/*
 * Integration tests that run the whole program in memory through WebApplicationFactory, against a
 * temporary SQLite file, and drive the partner API over HTTP and its hub over SignalR.
 * BaseServiceFactory points the BaseService connection string at that file and deletes the file
 * when disposed. Each test has a client whose headers name a fixed user and the test's own
 * application. Body reads a response's JSON and Data takes its data member, so the assertions see
 * the envelope's payload.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using SERP.Framework.SignalRUtils;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace SERP.BaseService.Tests
{
    /// <summary>The real program on a fresh SQLite file.</summary>
    public class BaseServiceFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// A new file name for each factory. xUnit builds one factory per test class through
        /// IClassFixture and shares it with every test of the class.
        /// </summary>
        private readonly string _database = Path.Combine(Path.GetTempPath(), $"BaseService.Tests.{Guid.NewGuid()}.db");

        /// <summary>
        /// Pooling=False, so no pooled SQLite connection keeps the file open when Dispose deletes
        /// it.
        /// </summary>
        protected override void ConfigureWebHost(IWebHostBuilder builder) =>
            builder.UseSetting("ConnectionStrings:BaseService", $"Data Source={_database};Pooling=False");

        /// <summary>
        /// The base call stops the host first, and only then is the file deleted.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            File.Delete(_database);
        }
    }

    public class ResPartnerApiTests : IClassFixture<BaseServiceFactory>
    {
        private const string Url = "/v1.0/res-partner";
        /// <summary>
        /// Static, so every test acts as the same user and only the application differs.
        /// </summary>
        private static readonly Guid UserId = Guid.NewGuid();
        private readonly BaseServiceFactory _factory;
        // Each test works in an application of its own, so the tests sharing the file don't meet.
        private readonly Guid _app = Guid.NewGuid();
        private readonly HttpClient _client;

        public ResPartnerApiTests(BaseServiceFactory factory)
        {
            _factory = factory;
            // xUnit creates a new class instance for each test, so each test gets its own
            // application and client.
            _client = Client(_app);
        }

        private HttpClient Client(Guid applicationId)
        {
            var client = _factory.CreateClient();
            client.DefaultRequestHeaders.Add("X-User-Id", UserId.ToString());
            client.DefaultRequestHeaders.Add("X-Application-Id", applicationId.ToString());
            return client;
        }

        private static async Task<JsonElement> Body(Task<HttpResponseMessage> request) =>
            await (await request).Content.ReadFromJsonAsync<JsonElement>();

        /// <summary>
        /// Throws when the body has no data member.
        /// </summary>
        private static async Task<JsonElement> Data(Task<HttpResponseMessage> request) => (await Body(request)).GetProperty("data");

        private Task<JsonElement> Create(object partner) => Data(_client.PostAsJsonAsync(Url, partner));

        private static string S(JsonElement element, string name) => element.GetProperty(name).GetString();

        private static string[] Codes(JsonElement list) => list.EnumerateArray().Select(x => S(x, "code")).ToArray();

        /// <summary>
        /// The query is appended as given, so a value such as "/filter?type=customer" reaches
        /// another route.
        /// </summary>
        private async Task<string[]> List(string query = "") => Codes(await Data(_client.GetAsync(Url + query)));

        /// <summary>
        /// Errors are expected as 400, carrying the exception's message in the message member.
        /// </summary>
        private static async Task AssertError(Task<HttpResponseMessage> request, string message)
        {
            var response = await request;
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal(message, S(await response.Content.ReadFromJsonAsync<JsonElement>(), "message"));
        }

        [Fact]
        public async Task Create_StoresPartnerWithContacts()
        {
            // Contacts posted inside the partner come back in the list under listResContact.
            var created = await Create(new { code = "P1", name = "Alpha", listResContact = new[] { new { name = "Ann", email = "ann@example.org" } } });
            var listed = (await Data(_client.GetAsync(Url))).EnumerateArray().Single();
            Assert.Equal(S(created, "id"), S(listed, "id"));
            Assert.Equal("Ann", S(listed.GetProperty("listResContact").EnumerateArray().Single(), "name"));
        }

        [Fact]
        public async Task List_NarrowsSortsAndPages()
        {
            await Create(new { code = "A1", name = "Cherry", customer = true, isSmallStreet = true });
            await Create(new { code = "B2", name = "Apple", supplier = true });
            await Create(new { code = "C3", name = "Banana", employee = true });
            // Each type value keeps only the partner created with that flag.
            Assert.Equal(new[] { "A1" }, await List("?type=customer"));
            Assert.Equal(new[] { "B2" }, await List("?type=supplier"));
            Assert.Equal(new[] { "C3" }, await List("?type=employee"));
            // Only A1 was created with isSmallStreet true, and the others default to false, so
            // false keeps B2 and C3.
            Assert.Equal(new[] { "B2", "C3" }, await List("?isSmallStreet=false"));
            Assert.Equal(new[] { "C3" }, await List("?filter=" + Uri.EscapeDataString("{\"FullTextSearch\":\"Ban\"}")));
            Assert.Equal(new[] { "B2" }, await List("?filter=" + Uri.EscapeDataString("{\"FullTextSearch\":\"B2\"}")));
            // Names sorted ascending give Apple, Banana, Cherry, which are the codes B2, C3, A1.
            Assert.Equal(new[] { "B2", "C3", "A1" }, await List("?sort=Name"));
            // Descending names give Cherry, Banana, Apple. Page 2 with size 2 skips two partners
            // and leaves Apple (B2), while totalCount still counts all 3.
            var page = await Body(_client.GetAsync(Url + "?sort=-Name&page=2&size=2"));
            Assert.Equal(new[] { "B2" }, Codes(page.GetProperty("data")));
            Assert.Equal(3, page.GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task ObsoleteFilter_ListsUnnarrowedByType()
        {
            await Create(new { code = "A1", name = "Alpha", customer = true });
            await Create(new { code = "B2", name = "Beta", supplier = true });
            // The test expects the "/filter" route to ignore type and return both partners.
            Assert.Equal(new[] { "A1", "B2" }, await List("/filter?type=customer"));
        }

        [Theory]
        [InlineData("/{0}")]
        [InlineData("/bycode/R1")]
        [InlineData("/byuserid/{1}")]
        public async Task Get_FindsOnePartner(string route)
        {
            // The route template takes the created id as {0} and the user id as {1}. The extra
            // partner R0, with another user, makes sure the lookup chooses the right partner, not
            // just the only one.
            var userId = Guid.NewGuid();
            await Create(new { code = "R0", name = "Other", userId = Guid.NewGuid() });
            var created = await Create(new { code = "R1", name = "Read", userId });
            Assert.Equal("R1", S(await Data(_client.GetAsync(Url + string.Format(route, S(created, "id"), userId))), "code"));
        }

        [Fact]
        public async Task Put_ReplacesEditableFields()
        {
            var id = S(await Create(new { code = "U1", name = "Old", email = "old@example.org", customer = true }), "id");
            // The PUT body omits email and customer. The test expects them cleared, to null and
            // false.
            await _client.PutAsJsonAsync($"{Url}/{id}", new { code = "U1", name = "New" });
            var stored = await Data(_client.GetAsync($"{Url}/{id}"));
            Assert.Equal(("U1", "New", null, false), (S(stored, "code"), S(stored, "name"), S(stored, "email"), stored.GetProperty("customer").GetBoolean()));
        }

        [Fact]
        public async Task Patch_ChangesOnlySentFields()
        {
            var id = S(await Create(new { code = "T1", name = "Name", email = "e@example.org" }), "id");
            // Name is sent empty and mobile is set. Only mobile should change.
            await _client.PatchAsJsonAsync($"{Url}/{id}", new { name = "", mobile = "0123" });
            var stored = await Data(_client.GetAsync($"{Url}/{id}"));
            Assert.Equal(("T1", "Name", "e@example.org", "0123"), (S(stored, "code"), S(stored, "name"), S(stored, "email"), S(stored, "mobile")));
        }

        [Fact]
        public async Task Delete_RemovesPartner()
        {
            var id = S(await Create(new { code = "D1", name = "Gone" }), "id");
            // The DELETE response carries the removed partner.
            Assert.Equal("D1", S(await Data(_client.DeleteAsync($"{Url}/{id}")), "code"));
            Assert.Empty(await List());
        }

        [Fact]
        public async Task DeleteMany_RemovesPartners()
        {
            // M1 has a contact, so the bulk delete also removes contacts. Order() makes the check
            // independent of the order of the returned list.
            var first = S(await Create(new { code = "M1", name = "One", listResContact = new[] { new { name = "Con" } } }), "id");
            var second = S(await Create(new { code = "M2", name = "Two" }), "id");
            await Create(new { code = "M3", name = "Kept" });
            Assert.Equal(new[] { "M1", "M2" }, Codes(await Data(_client.PostAsJsonAsync(Url + "/delete/many", new[] { first, second }))).Order());
            Assert.Equal(new[] { "M3" }, await List());
        }

        [Fact]
        public async Task IsAvailable_TellsWhetherCodeIsTaken()
        {
            await Create(new { code = "V1", name = "Taken" });
            // V1 is taken, so it is unavailable; V2 is free.
            Assert.False((await Data(_client.GetAsync(Url + "/V1/is-available"))).GetBoolean());
            Assert.True((await Data(_client.GetAsync(Url + "/V2/is-available"))).GetBoolean());
        }

        private async Task<HubConnection> Listen(Guid applicationId, TaskCompletionSource<JsonElement> added)
        {
            // The hub is reached through the in-memory server's handler. Long polling carries
            // everything as plain HTTP requests through that handler.
            var connection = new HubConnectionBuilder().WithUrl(new Uri(_factory.Server.BaseAddress, "resPartner"), options =>
            {
                options.Transports = HttpTransportType.LongPolling;
                options.HttpMessageHandlerFactory = _ => _factory.Server.CreateHandler();
                // The hub's OnConnectedAsync reads these headers to learn the user and the
                // application; without them the connection is aborted.
                options.Headers["X-User-Id"] = UserId.ToString();
                options.Headers["X-Application-Id"] = applicationId.ToString();
            }).Build();
            // Only the first AddComplete payload is kept, because TrySetResult ignores later ones.
            connection.On<JsonElement>("AddComplete", data => added.TrySetResult(data));
            await connection.StartAsync();
            // The hub keeps the connection once its OnConnectedAsync has run, which may follow the start.
            var connections = _factory.Services.GetRequiredService<IUserConnectionManager>();
            // Waits up to 5000 ms for the connection of this application to be registered.
            SpinWait.SpinUntil(() => connections.GetConnections(applicationId).Any(), 5000);
            return connection;
        }

        [Fact]
        public async Task Create_IsBroadcastToItsApplicationOnly()
        {
            var otherApp = Guid.NewGuid();
            TaskCompletionSource<JsonElement> mine = new(), others = new();
            await using var mineConnection = await Listen(_app, mine);
            await using var otherConnection = await Listen(otherApp, others);
            await Create(new { code = "H1", name = "Heard" });
            // The second application's client creates H2, which only the other listener should
            // hear.
            await Client(otherApp).PostAsJsonAsync(Url, new { code = "H2", name = "Other" });
            Assert.Equal("H1", S(await mine.Task.WaitAsync(TimeSpan.FromSeconds(10)), "code"));
            // Messages to one connection keep their order: had H1 reached the other application,
            // it would be the first it received.
            Assert.Equal("H2", S(await others.Task.WaitAsync(TimeSpan.FromSeconds(10)), "code"));
        }

        [Fact]
        public async Task TakenCode_IsRefusedByPostAndPut_AndEmptyPatchCodeSkipsTheCheck()
        {
            // The blank code is now taken, which the PATCH at the end relies on.
            await Create(new { code = "", name = "Blank" });
            await Create(new { code = "K1", name = "First" });
            var id = S(await Create(new { code = "K2", name = "Second" }), "id");
            // A POST reusing K1 and a PUT that changes K2 to K1 are both refused with CodeExists.
            await AssertError(_client.PostAsJsonAsync(Url, new { code = "K1", name = "Third" }), "CodeExists");
            await AssertError(_client.PutAsJsonAsync($"{Url}/{id}", new { code = "K1", name = "Changed" }), "CodeExists");
            // Listed by code ("", K1, K2): no Third was added and Second keeps its name.
            Assert.Equal(new[] { "Blank", "First", "Second" }, (await Data(_client.GetAsync(Url))).EnumerateArray().Select(x => S(x, "name")));
            // PATCH with an empty code is not refused, although Blank holds "", and the stored
            // code stays K2.
            Assert.Equal("K2", S(await Data(_client.PatchAsJsonAsync($"{Url}/{id}", new { code = "", name = "Patched" })), "code"));
        }

        [Theory]
        [InlineData("PUT")]
        [InlineData("PATCH")]
        [InlineData("DELETE")]
        public async Task UnknownId_IsNotFound(string method)
        {
            // A random id belongs to no partner. The body is sent with every method so that PUT
            // and PATCH get past reading the body.
            var request = new HttpRequestMessage(new HttpMethod(method), $"{Url}/{Guid.NewGuid()}") { Content = JsonContent.Create(new { code = "N1", name = "None" }) };
            await AssertError(_client.SendAsync(request), "ResPartnerNotFound");
        }

        [Fact]
        public async Task Partners_StayInsideTheirApplication()
        {
            var id = S(await Create(new { code = "S1", name = "Scoped" }), "id");
            var other = Client(Guid.NewGuid());
            // Another application's client gets null data for the id and an empty list.
            Assert.Equal(JsonValueKind.Null, (await Data(other.GetAsync($"{Url}/{id}"))).ValueKind);
            Assert.Empty(Codes(await Data(other.GetAsync(Url))));
            // The test expects the applicationId query parameter to list _app's partners even when
            // the headers name another application.
            Assert.Equal(new[] { "S1" }, Codes(await Data(other.GetAsync($"{Url}?applicationId={_app}"))));
        }

        [Fact]
        public async Task NoUser_IsUnauthorized()
        {
            var client = _factory.CreateClient();
            // Without X-User-Id no caller can be read, so the request is answered 401.
            client.DefaultRequestHeaders.Add("X-Application-Id", _app.ToString());
            Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync(Url)).StatusCode);
        }
    }
}
