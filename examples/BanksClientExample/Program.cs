// Uses the client the way a host does: configuration in the container, RegisterBanksClientComponents,
// and IBanksServiceClient from a scope. Start the stand-in Banks API first (see README.md).
using GALREVAN.Dictionary.Banks.Apis.Models;
using GALREVAN.Dictionary.Banks.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

// appsettings.json is read from the program's base directory, so it is found whatever the working
// directory is.
IConfiguration configuration = new ConfigurationBuilder()
    .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
    .Build();
// The variable is typed IConfiguration, so AddSingleton registers it under that service type for
// the client to receive.
var services = new ServiceCollection().AddSingleton(configuration).RegisterBanksClientComponents(configuration);
// The client is taken from a scope, as in a host. Here the scope lives until the program ends.
using var scope = services.BuildServiceProvider().CreateScope();
var client = scope.ServiceProvider.GetRequiredService<IBanksServiceClient>();
// Every call uses this one id, so all of them reach the same service and the same banks.
var applicationId = Guid.NewGuid();

// A null result, as the client gives for a missing or duplicate bank, prints as "null".
void Print(string call, object result) => Console.WriteLine($"{call}: {JsonConvert.SerializeObject(result)}");

Print("CreateBank VCB", await client.CreateBank(applicationId, new BankRequestModel { Code = "VCB", Name = "Vietcombank", CountryCode = "VN" }));
Print("CreateBank DBS", await client.CreateBank(applicationId, new BankRequestModel { Code = "DBS", Name = "DBS Bank", CountryCode = "SG" }));
Print("GetBanks", await client.GetBanks(applicationId, 1, 20));
Print("GetBanks VN", await client.GetBanks(applicationId, "VN", 1, 20));
Print("FindBank VCB", await client.FindBank(applicationId, "VCB"));
Print("UpdateBank VCB", await client.UpdateBank(applicationId, "VCB", new BankRequestModel { Code = "VCB", Name = "Vietcombank JSC", CountryCode = "VN" }));
Print("UpdatePatchBank DBS", await client.UpdatePatchBank(applicationId, "DBS", new BankPatchRequestModel { Name = "DBS Bank Ltd" }));
Print("DeleteBank VCB", await client.DeleteBank(applicationId, "VCB"));
// VCB was deleted above, so not every code is found and the data is false.
Print("DeleteManyBank DBS, VCB", await client.DeleteManyBank(applicationId, new[] { "DBS", "VCB" }));
// VCB is gone by now, so this prints null.
Print("FindBank VCB", await client.FindBank(applicationId, "VCB"));
