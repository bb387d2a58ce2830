// Stand-in for the Banks API, which can't be had here: it keeps the banks in memory (empty at start)
// and serves the routes that BanksServiceClient calls, with JSON bodies of the form {"data": ...}.
using GALREVAN.Dictionary.Banks.Apis.Models;
using System.Collections.Concurrent;

var app = WebApplication.CreateBuilder(args).Build();
var banks = new ConcurrentDictionary<string, BankResponseModel>();

IResult Data(object data) => Results.Ok(new { data });
IResult Page(IEnumerable<BankResponseModel> list, int page, int size) =>
    Data(list.OrderBy(bank => bank.Code, StringComparer.Ordinal).Skip((page - 1) * size).Take(size));

app.MapGet("/v1/banks", (int page = 1, int size = 20) => Page(banks.Values, page, size));

app.MapGet("/v1/banks/countries/{countryCode}/banks", (string countryCode, int page = 1, int size = 20) =>
    Page(banks.Values.Where(bank => bank.CountryCode == countryCode), page, size));

app.MapGet("/v1/banks/{code}", (string code) =>
    banks.TryGetValue(code, out var bank) ? Data(bank) : Results.NotFound());

app.MapPost("/v1/banks", (BankRequestModel model) =>
{
    var bank = new BankResponseModel { Code = model.Code, Name = model.Name, CountryCode = model.CountryCode };
    return banks.TryAdd(bank.Code, bank) ? Data(bank) : Results.Conflict();
});

app.MapPut("/v1/banks/{code}", (string code, BankRequestModel model) =>
{
    if (!banks.TryGetValue(code, out var bank))
    {
        return Results.NotFound();
    }
    bank.Name = model.Name;
    bank.CountryCode = model.CountryCode;
    return Data(bank);
});

app.MapPatch("/v1/banks/{code}", (string code, BankPatchRequestModel model) =>
{
    if (!banks.TryGetValue(code, out var bank))
    {
        return Results.NotFound();
    }
    bank.Name = model.Name ?? bank.Name;
    bank.CountryCode = model.CountryCode ?? bank.CountryCode;
    return Data(bank);
});

app.MapDelete("/v1/banks/{code}", (string code) =>
    banks.TryRemove(code, out var bank) ? Data(bank) : Results.NotFound());

app.MapPost("/v1/banks/delete/many", (string[] codes) =>
    Data(codes.Count(code => banks.TryRemove(code, out _)) == codes.Length));

app.Run();
