/*
 * Refreshes stored page views for a date range: it asks the analytics runReport endpoint for
 * screen page views per page location, deletes the application's tracking rows in that range, then
 * inserts one row per report row.
 */
using System.Text.Json.Nodes;
using GALREVAN.Framework.Business;
using GALREVAN.TrackingMng.Business.Models;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.NewsMng.Business.NewsTracking;

public interface INewsTrackingService
{
    Task SaveAsync(Guid appId, NewsTrackingRequestModel model, RequestUser requestUser);
}

public class NewsTrackingService(HttpClient httpClient, DbContext context, IConfiguration configuration) : INewsTrackingService
{
    public async Task SaveAsync(Guid appId, NewsTrackingRequestModel model, RequestUser requestUser)
    {
        // No slash is added after the configured base URL, so it must end with one.
        var response = await httpClient.PostAsJsonAsync($"{configuration["GoogleAnalyticsSettings:BaseUrl"]}v1beta/properties/{model.PropertyId}:runReport", new
        {
            dateRanges = new[] { new { startDate = model.FromDate.ToString("yyyy-MM-dd"), endDate = model.ToDate.ToString("yyyy-MM-dd") } },
            dimensions = new[] { new { name = "pageLocation" } },
            metrics = new[] { new { name = "screenPageViews" } }
        });
        // A failing status throws here, before the delete, so existing rows stay.
        var report = await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<JsonObject>();
        await context.Database.ExecuteSqlAsync(
            $"DELETE FROM NewsTrackings WHERE ApplicationId = {appId} AND Date >= {model.FromDate.Date} AND Date < {model.ToDate.Date.AddDays(1)}");
        // Each row is dated FromDate's day, and a report without rows only deletes; the values are
        // positional, so they follow the table's column order.
        foreach (var row in report["rows"]?.AsArray() ?? [])
            await context.Database.ExecuteSqlAsync(
                $"INSERT INTO NewsTrackings VALUES ({appId}, {model.FromDate.Date}, {(string)row["dimensionValues"][0]["value"]}, {int.Parse((string)row["metricValues"][0]["value"])})");
    }
}
