/*
 * Schedules six recurring Hangfire jobs and holds the job bodies that Hangfire later runs: a
 * monthly notification purge, a daily sitemap build, and daily Google Analytics tracking and
 * page-view updates for the VI and EN applications. The static Run* methods are called at startup
 * with configuration. They read application ids and the hour setting, then pass expressions to
 * RecurringJob.AddOrUpdate, which stores the target method with its already evaluated arguments.
 * At run time the instance methods work out a date from the current clock and pass it to the
 * injected notification, tracking or article service.
 */
using Hangfire;
using Microsoft.Extensions.Configuration;
using GALREVAN.NotificationService.Business;
using GALREVAN.News.Business.SitemapGenerators;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.NewsTracking;
using GALREVAN.NotificationService.Models;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Constants;
using GALREVAN.Identity.Common;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.TrackingMng.Business.Models;

/// <summary>
/// Registers the recurring jobs. Each registration uses a fixed job id, so running these methods
/// again replaces the existing schedule rather than adding a second one.
/// Hangfire creates an instance for each run, which sets the dates of that run.
/// </summary>
public class CronJobService(INotificationService notificationService, INewsTrackingService newsTrackingService, IArticleService articleService)
{
    /// <summary>
    /// Hour of day used when JobInterval is missing or not an integer; with it the four analytics
    /// jobs run at 17:00, 18:00, 19:00 and 20:00.
    /// </summary>
    private const int defaultJobInterval = 17;
    /// <summary>
    /// Hours added after stepping back one day: at 17:00 on 10 March, minus one day is 9 March
    /// 17:00, and plus 7 hours is 00:00 on 10 March.
    /// </summary>
    private const int timeOffset = 7;

    public static void RunCronJobNews(IConfiguration configuration, INotificationService notificationService, ISitemapService sitemapService)
    {
        // Guid.Parse throws when the setting is absent or malformed, which stops job registration
        // at startup.
        Guid appId = Guid.Parse(configuration["Appsettings:ApplicationId"]);
        int jobInterval = GetJobInterval(configuration);

        // Cron.Monthly fires at midnight on the first of each month; the job targets a
        // CronJobService instance so that ClearNotifications can use the injected notification
        // service.
        RecurringJob.AddOrUpdate("ClearNotificationScheduleJob", (CronJobService job) => job.ClearNotifications(appId), Cron.Monthly);

        RecurringJob.AddOrUpdate("GenerateSitemapScheduleJob", () => sitemapService.GenerateSitemap(appId), Cron.Daily);
    }

    public Task<int> ClearNotifications(Guid appId)
    {
        var firstDateOfThreeMonthsAgo = GetFirstDateOfThreeMonthsAgo();
        // DateTo is the last day of that month: from 1 February, AddMonths(1) gives 1 March and
        // AddDays(-1) gives 28 or 29 February, at midnight, so whether later times on that day
        // match depends on how DeleteManyAsync compares the bounds.
        return notificationService.DeleteManyAsync(appId, new NotificationQueryModel
        {
            DateFrom = firstDateOfThreeMonthsAgo,
            DateTo = firstDateOfThreeMonthsAgo.AddMonths(1).AddDays(-1)
        });
    }

    public static void RunCronJobNewsTracking(IConfiguration configuration, INewsTrackingService newsTrackingService)
    {
        var (appIdVi, appIdEn, propertyIdVi, propertyIdEn) = GetGoogleAnalyticsSettings(configuration);
        int jobInterval = GetJobInterval(configuration);

        // The arguments are evaluated here, so the model holding only PropertyId and the
        // RequestUser from CreateRequestUser are stored with the job and reused on every run, and
        // the dates are filled in at run time; "0 H * * *" means minute 0 of hour H every day, so
        // VI runs one hour after EN.
        RecurringJob.AddOrUpdate(
            "JobInsertDataNewsTrackingVI",
            (CronJobService job) => job.SaveNewsTracking(appIdVi, new NewsTrackingRequestModel
            {
                PropertyId = propertyIdVi,
            }, CreateRequestUser(appIdVi)),
            $"0 {jobInterval + 1} * * *");

        RecurringJob.AddOrUpdate(
            "JobInsertDataNewsTrackingEN",
            (CronJobService job) => job.SaveNewsTracking(appIdEn, new NewsTrackingRequestModel
            {
                PropertyId = propertyIdEn,
            }, CreateRequestUser(appIdEn)),
            $"0 {jobInterval} * * *");
    }

    /// <summary>
    /// FromDate and ToDate get the same instant, taken from the server's local clock rather than
    /// from the cron hour, so a run delayed to 18:30 on 10 March gives 01:30 on 10 March.
    /// </summary>
    public Task SaveNewsTracking(Guid appId, NewsTrackingRequestModel model, RequestUser requestUser)
    {
        var yesterday = DateTime.Now.AddDays(-1).AddHours(timeOffset);
        model.FromDate = model.ToDate = yesterday;
        return newsTrackingService.SaveAsync(appId, model, requestUser);
    }

    public static void RunCronJobUpdatePageViews(IConfiguration configuration, IArticleService articleService)
    {
        var (appIdVi, appIdEn, _, _) = GetGoogleAnalyticsSettings(configuration);
        int jobInterval = GetJobInterval(configuration);

        // Page-view updates come two and three hours after the EN tracking job, at 19:00 and 20:00
        // with the default, and so after both tracking jobs; for the hour field to stay within
        // 0–23, JobInterval must be at most 20.
        RecurringJob.AddOrUpdate(
            "JobUpdatePageViewsEN",
            (CronJobService job) => job.UpdatePageViews(appIdEn),
            $"0 {jobInterval + 2} * * *");

        RecurringJob.AddOrUpdate(
            "JobUpdatePageViewsVI",
            (CronJobService job) => job.UpdatePageViews(appIdVi),
            $"0 {jobInterval + 3} * * *");
    }

    /// <summary>
    /// Same local-clock formula as SaveNewsTracking, so a run at 19:00 on 10 March passes 02:00 on
    /// 10 March; unlike the tracking jobs, it builds its RequestUser anew on each run.
    /// </summary>
    public Task UpdatePageViews(Guid appId)
    {
        var fromDate = DateTime.Now.AddDays(-1).AddHours(timeOffset);
        return articleService.UpdatePageViewsAsync(appId, fromDate, CreateRequestUser(appId));
    }

    /// <summary>
    /// A missing, empty or non-numeric value falls back to the default, and any parsed integer,
    /// negative ones included, is returned unchanged.
    /// </summary>
    private static int GetJobInterval(IConfiguration configuration)
    {
        if (!int.TryParse(configuration["JobInterval"], out int jobInterval))
        {
            jobInterval = defaultJobInterval;
        }

        return jobInterval;
    }

    private static DateTime GetFirstDateOfThreeMonthsAgo()
    {
        // AddMonths(-3) from the current UTC month, then clamped to day 1. In May this gives 1
        // February.
        var date = DateTime.UtcNow.AddMonths(-3);
        return new DateTime(date.Year, date.Month, 1);
    }

    /// <summary>
    /// The order is VI app id, EN app id, VI property id, EN property id; the ids are parsed
    /// strictly, while a missing property id comes back as null.
    /// </summary>
    private static (Guid, Guid, string, string) GetGoogleAnalyticsSettings(IConfiguration configuration)
    {
        return (
            Guid.Parse(configuration["GoogleAnalyticsSettings:NewspaperVI:ApplicationId"]),
            Guid.Parse(configuration["GoogleAnalyticsSettings:NewspaperEN:ApplicationId"]),
            configuration["GoogleAnalyticsSettings:NewspaperVI:PropertyId"],
            configuration["GoogleAnalyticsSettings:NewspaperEN:PropertyId"]
        );
    }


    /// <summary>
    /// Builds the user for unattended runs from the given app id, the internal system user id and
    /// the name "InternalSystem".
    /// </summary>
    private static RequestUser CreateRequestUser(Guid appId) =>
        RequestUserUtils.CreateRequestUser(appId, Constants.UserConstants.InternalSystemUserId, "InternalSystem");
}
