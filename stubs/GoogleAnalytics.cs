// Stand-in for the Google Analytics Data API's runReport: sums per pageLocation the --Data file's views of the property and dates.
#:sdk Microsoft.NET.Sdk.Web
#:property PublishAot=false
using System.Text.Json;
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
app.MapPost("/v1beta/properties/{property}:runReport", (string property, JsonObject body) =>
{
    string from = (string)body["dateRanges"][0]["startDate"], to = (string)body["dateRanges"][0]["endDate"];
    var views = JsonSerializer.Deserialize<View[]>(File.ReadAllText(app.Configuration["Data"]), JsonSerializerOptions.Web);
    return new
    {
        rows = views.Where(v => v.Property == property && string.CompareOrdinal(v.Date, from) >= 0 && string.CompareOrdinal(v.Date, to) <= 0)
            .GroupBy(v => v.PageLocation)
            .Select(g => new { dimensionValues = new[] { new { value = g.Key } }, metricValues = new[] { new { value = g.Sum(v => v.Views).ToString() } } })
    };
});
app.Run();

record View(string Property, string Date, string PageLocation, int Views);
