/*
 * Runs the news host in process against a temporary folder holding the database file and stored
 * files, with outgoing HTTP answered by a test handler, then checks image crawling and that every
 * recurring job succeeds and leaves the expected data.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Hangfire;
using Hangfire.Storage;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using S_ERP.BaseNews.AdminApis;
using Xunit;

public class JobTests
{
    static readonly string Dir = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// BaseUrl equals the storage path, so a crawled file's URL is its path on disk, which the
    /// crawl test reads directly.
    /// </summary>
    static readonly WebApplicationFactory<Program> App = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
        .UseSetting("ConnectionStrings:Default", $"Data Source={Dir}/news.db")
        .UseSetting("FileSettings:StoragePath", Dir)
        .UseSetting("FileSettings:BaseUrl", Dir)
        .ConfigureTestServices(s => s.ConfigureHttpClientDefaults(h => h.ConfigurePrimaryHttpMessageHandler(() => new Handler()))));

    // Answers for the image host and, with 5 views of "u1", for Google Analytics.
    class Handler : HttpMessageHandler
    {
        /// <summary>
        /// Host img answers OK only for /a.png; every other host gets one report row of 5 views for
        /// u1.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token) => Task.FromResult(
            request.RequestUri.Host == "img"
                ? new HttpResponseMessage(request.RequestUri.AbsolutePath == "/a.png" ? HttpStatusCode.OK : HttpStatusCode.NotFound) { Content = new ByteArrayContent([1, 2, 3]) }
                : new HttpResponseMessage { Content = JsonContent.Create(new { rows = new[] { new { dimensionValues = new[] { new { value = "u1" } }, metricValues = new[] { new { value = "5" } } } } }) });
    }

    [Fact]
    public async Task CrawlImageStoresTheImage()
    {
        var client = App.CreateClient();
        // GetRequestUser parses both headers as Guids, so each request needs them.
        client.DefaultRequestHeaders.Add("X-User-Id", Guid.NewGuid().ToString());
        client.DefaultRequestHeaders.Add("X-Application-Id", Guid.NewGuid().ToString());
        var file = await (await client.PostAsJsonAsync("/v1/crawl-image", new { url = "http://img/a.png" })).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal([1, 2, 3], File.ReadAllBytes(file.GetProperty("url").GetString()));
        // b.png gets a 404 from the handler, and the expected body is FileUrlNotFound.
        var missing = await client.PostAsJsonAsync("/v1/crawl-image", new { url = "http://img/b.png" });
        Assert.Equal("FileUrlNotFound", await missing.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task RecurringJobsDoTheirWork()
    {
        App.CreateClient();
        using var scope = App.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<DbContext>().Database;
        var appId = Guid.Parse(App.Services.GetRequiredService<IConfiguration>()["Appsettings:ApplicationId"]);
        // The first of the month three months back; notifications go at its start, an hour before
        // the next month and at the next month's start.
        var month = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1).AddMonths(-3);
        foreach (var date in new[] { month, month.AddMonths(1).AddHours(-1), month.AddMonths(1) })
            await db.ExecuteSqlAsync($"INSERT INTO Notifications VALUES ({appId}, {date})");
        await db.ExecuteSqlAsync($"INSERT INTO Articles VALUES ({appId}, 'u1', 0)");
        await db.ExecuteSqlAsync($"INSERT INTO NewsTrackings VALUES ({appId}, {month}, 'u1', 2)");

        using var connection = JobStorage.Current.GetConnection();
        // Each triggered job is awaited for up to 30 seconds before the next starts, so later jobs
        // see earlier jobs' writes; the job id names a failure.
        foreach (var job in connection.GetRecurringJobs())
        {
            var jobId = RecurringJob.TriggerJob(job.Id);
            Assert.True(SpinWait.SpinUntil(() => connection.GetJobData(jobId).State == "Succeeded", 30000), job.Id);
        }

        // A scalar SqlQuery needs the column named Value, hence the aliases; one of the three
        // notifications must remain.
        Assert.Equal(1, db.SqlQuery<int>($"SELECT COUNT(*) AS Value FROM Notifications").Single());
        Assert.Contains("<loc>u1</loc>", File.ReadAllText($"{Dir}/{appId}/sitemap.xml"));
        // 7 is the seeded 2 plus the handler's 5 for u1, summed by the article update.
        Assert.Equal(7, db.SqlQuery<int>($"SELECT PageViews AS Value FROM Articles").Single());
    }
}
