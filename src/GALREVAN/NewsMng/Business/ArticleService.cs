/*
 * Recomputes page views for an application's articles that have tracking rows dated on or after
 * fromDate's day.
 */
using GALREVAN.Framework.Business;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.NewsMng.Business;

public interface IArticleService
{
    Task UpdatePageViewsAsync(Guid appId, DateTime fromDate, RequestUser requestUser);
}

public class ArticleService(DbContext context) : IArticleService
{
    /// <summary>
    /// The new value sums that URL's tracking rows of every date, not only recent ones: rows of 2
    /// and 5 give 7.
    /// </summary>
    public Task UpdatePageViewsAsync(Guid appId, DateTime fromDate, RequestUser requestUser) => context.Database.ExecuteSqlAsync(
        $@"UPDATE Articles SET PageViews = (SELECT SUM(t.PageViews) FROM NewsTrackings t WHERE t.ApplicationId = Articles.ApplicationId AND t.Url = Articles.Url)
        WHERE ApplicationId = {appId} AND Url IN (SELECT Url FROM NewsTrackings WHERE ApplicationId = {appId} AND Date >= {fromDate.Date})");
}
