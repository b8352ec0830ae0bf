/*
 * Deletes an application's notifications created in a date range and returns the count removed.
 */
using GALREVAN.NotificationService.Models;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.NotificationService.Business;

public interface INotificationService
{
    Task<int> DeleteManyAsync(Guid appId, NotificationQueryModel query);
}

public class NotificationManager(DbContext context) : INotificationService
{
    /// <summary>
    /// DateFrom is used with its time, while all of DateTo's day is included through an exclusive
    /// bound at the next midnight.
    /// </summary>
    public Task<int> DeleteManyAsync(Guid appId, NotificationQueryModel query) => context.Database.ExecuteSqlAsync(
        $"DELETE FROM Notifications WHERE ApplicationId = {appId} AND CreatedDate >= {query.DateFrom} AND CreatedDate < {query.DateTo.Date.AddDays(1)}");
}
