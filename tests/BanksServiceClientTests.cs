using System.Net.Http.Headers;
using GALREVAN.Dictionary.Banks.Apis.Models;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.Dictionary.Banks.Client.Tests
{
    /// <summary>
    /// Goes through the client as a host joins it, against the stand-in Banks API on a free loopback port.
    /// </summary>
    public class BanksServiceClientTests : IDisposable
    {
        private readonly List<WebApplicationFactory<Program>> _standIns = new();
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets a fresh application
        /// id.
        /// </summary>
        private readonly Guid _applicationId = Guid.NewGuid();

        public void Dispose() => _standIns.ForEach(standIn => standIn.Dispose());

        private string StartStandIn()
        {
            var standIn = new WebApplicationFactory<Program>();
            _standIns.Add(standIn);
            standIn.UseKestrel(0);
            standIn.StartServer();
            // BaseAddress holds the address that was actually bound. The trailing "/" is trimmed
            // because ServiceBaseUrl is kept without one.
            return standIn.ClientOptions.BaseAddress.ToString().TrimEnd('/');
        }

        private static IBanksServiceClient Register(Dictionary<string, string> settings)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
            // The configuration is registered explicitly as IConfiguration, the type the
            // BanksServiceClient constructor takes, as HeaderClient shows.
            var services = new ServiceCollection().AddSingleton<IConfiguration>(configuration).RegisterBanksClientComponents(configuration);
            return services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<IBanksServiceClient>();
        }

        private IBanksServiceClient Register() => Register(new() { ["BankServiceSettings:ServiceBaseUrl"] = StartStandIn() });

        private async Task Create(IBanksServiceClient client, string code, string countryCode = "VN")
        {
            // The name is the code plus " Bank", so code "A" gives "A Bank", which the FindBank
            // test checks.
            await client.CreateBank(_applicationId, new BankRequestModel { Code = code, Name = code + " Bank", CountryCode = countryCode });
        }

        private static string Codes(List<BankResponseModel> banks) => string.Join(",", banks.Select(bank => bank.Code));

        [Fact]
        public async Task GetBanks_TakesThePageOfBanksOrderedByCode()
        {
            var client = Register();
            foreach (var code in new[] { "C", "A", "B" })
            {
                await Create(client, code);
            }

            Assert.Equal("A,B", Codes((await client.GetBanks(_applicationId, 1, 2)).Data));
            Assert.Equal("C", Codes((await client.GetBanks(_applicationId, 2, 2)).Data));
        }

        [Fact]
        public async Task GetBanks_ByCountry_ListsOnlyThatCountrysBanks()
        {
            var client = Register();
            await Create(client, "A", "VN");
            await Create(client, "B", "SG");
            await Create(client, "C", "VN");

            // B is registered under SG, so only the VN banks A and C are listed, in code order.
            Assert.Equal("A,C", Codes((await client.GetBanks(_applicationId, "VN", 1, 20)).Data));
        }

        [Fact]
        public async Task FindBank_GivesTheBank()
        {
            var client = Register();
            await Create(client, "A", "SG");

            var bank = (await client.FindBank(_applicationId, "A")).Data;

            Assert.Equal(("A", "A Bank", "SG"), (bank.Code, bank.Name, bank.CountryCode));
        }

        [Fact]
        public async Task CreateBank_AddsTheBank()
        {
            var client = Register();

            var created = await client.CreateBank(_applicationId, new BankRequestModel { Code = "A", Name = "Alpha", CountryCode = "VN" });

            Assert.Equal("Alpha", created.Data.Name);
            Assert.Equal("A", Codes((await client.GetBanks(_applicationId)).Data));
        }

        [Fact]
        public async Task UpdateBank_ReplacesNameAndCountry()
        {
            var client = Register();
            await Create(client, "A");

            await client.UpdateBank(_applicationId, "A", new BankRequestModel { Code = "A", Name = "Alpha", CountryCode = "SG" });

            var bank = (await client.FindBank(_applicationId, "A")).Data;
            Assert.Equal(("Alpha", "SG"), (bank.Name, bank.CountryCode));
        }

        [Fact]
        public async Task UpdatePatchBank_LeavesANullFieldAsItWas()
        {
            var client = Register();
            await Create(client, "A", "VN");

            await client.UpdatePatchBank(_applicationId, "A", new BankPatchRequestModel { Name = "Alpha" });

            var bank = (await client.FindBank(_applicationId, "A")).Data;
            Assert.Equal(("Alpha", "VN"), (bank.Name, bank.CountryCode));
        }

        [Fact]
        public async Task DeleteBank_RemovesTheBank()
        {
            var client = Register();
            await Create(client, "A");

            Assert.Equal("A", (await client.DeleteBank(_applicationId, "A")).Data.Code);
            Assert.Empty((await client.GetBanks(_applicationId)).Data);
        }

        [Fact]
        public async Task DeleteManyBank_RemovesTheCodesAndTellsWhetherAllWereFound()
        {
            var client = Register();
            foreach (var code in new[] { "A", "B", "C" })
            {
                await Create(client, code);
            }

            // Both A and B exist, so the result is true.
            Assert.True((await client.DeleteManyBank(_applicationId, new[] { "A", "B" })).Data);
            // C is removed but X was never there, so the result is false. Every code that is found
            // is still removed, which leaves the list empty.
            Assert.False((await client.DeleteManyBank(_applicationId, new[] { "C", "X" })).Data);
            Assert.Empty((await client.GetBanks(_applicationId)).Data);
        }

        [Fact]
        public async Task ApplicationSection_SendsThatApplicationsCallsToItsOwnService()
        {
            var client = Register(new()
            {
                ["BankServiceSettings:ServiceBaseUrl"] = StartStandIn(),
                [_applicationId + ":ServiceBaseUrl"] = StartStandIn(),
            });
            await Create(client, "A");

            Assert.NotNull(await client.FindBank(_applicationId, "A"));
            Assert.Null(await client.FindBank(Guid.NewGuid(), "A"));
        }

        [Fact]
        public async Task UnknownCodeOrDuplicateCreate_GiveNull()
        {
            var client = Register();
            await Create(client, "A");

            // A missing code on find or delete, and a second create of an existing code, come back
            // as null rather than as an exception.
            Assert.Null(await client.FindBank(_applicationId, "X"));
            Assert.Null(await client.DeleteBank(_applicationId, "X"));
            Assert.Null(await client.CreateBank(_applicationId, new BankRequestModel { Code = "A", Name = "Again", CountryCode = "VN" }));
        }

        private class HeaderClient : BanksServiceClient
        {
            public HeaderClient(IConfiguration configuration, BankServiceSettings settings) : base(configuration, settings)
            {
            }

            /// <summary>
            /// Calls BuildHttpClient for the application, then returns the headers of the Client in
            /// the current call flow.
            /// </summary>
            public HttpRequestHeaders Build(Guid applicationId)
            {
                BuildHttpClient(applicationId);
                return Client.DefaultRequestHeaders;
            }
        }

        [Theory]
        [InlineData("api", "basic", "public", "api", null)]
        [InlineData(null, "basic", "public", "basic", null)]
        [InlineData(null, null, "public", "Bearer public", "public")]
        [InlineData(null, null, null, null, null)]
        public void BuildHttpClient_SendsOneAuthorizationByKeyOrderAndOnlyTheLatestApplicationsHeaders(string apiKey, string basicAuthKey, string publicKey, string authorization, string xPublicKey)
        {
            var earlierApplicationId = Guid.NewGuid();
            // Only the earlier application has its own PublicKey, "earlier". Any trace of it in
            // the later build would break the expected values.
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { [earlierApplicationId + ":PublicKey"] = "earlier" }).Build();
            var client = new HeaderClient(configuration, new BankServiceSettings { APIKey = apiKey, BasicAuthKey = basicAuthKey, PublicKey = publicKey });

            // Both builds run in the same call flow, so they share one HttpClient, and the second
            // build works on headers the first one set.
            client.Build(earlierApplicationId);
            var headers = client.Build(_applicationId);

            // Several values are joined with "|". A value left from the earlier build would show
            // up as "earlier|public" and fail the comparison.
            string Header(string name) => headers.TryGetValues(name, out var values) ? string.Join("|", values) : null;
            Assert.Equal(authorization, Header("Authorization"));
            Assert.Equal(xPublicKey, Header("X-PublicKey"));
            Assert.Equal(_applicationId.ToString(), Header("X-ApplicationId"));
        }

        [Fact]
        public async Task BuildHttpClient_KeepsTheHeadersOfConcurrentCallsForOtherApplicationsApart()
        {
            // Empty configuration and settings, because only X-ApplicationId is checked here.
            var client = new HeaderClient(new ConfigurationBuilder().Build(), new BankServiceSettings());
            // Each task waits after building until the other has built as well. The headers are
            // therefore read only when both builds have happened, and each Task.Run flow holds its
            // own HttpClient in the AsyncLocal.
            using var bothBuilt = new Barrier(2);
            Task<string> BuildAlongside(Guid applicationId) => Task.Run(() =>
            {
                var headers = client.Build(applicationId);
                bothBuilt.SignalAndWait();
                return string.Join("|", headers.GetValues("X-ApplicationId"));
            });
            var otherApplicationId = Guid.NewGuid();

            var sent = await Task.WhenAll(BuildAlongside(_applicationId), BuildAlongside(otherApplicationId));

            // Task.WhenAll keeps the order of the tasks, so the first result belongs to
            // _applicationId.
            Assert.Equal(new[] { _applicationId.ToString(), otherApplicationId.ToString() }, sent);
        }
    }
}
