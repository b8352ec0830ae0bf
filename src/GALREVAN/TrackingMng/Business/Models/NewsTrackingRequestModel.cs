/*
 * Holds the analytics property and the date range of a tracking import.
 */
namespace GALREVAN.TrackingMng.Business.Models;

public class NewsTrackingRequestModel
{
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }
    public string PropertyId { get; set; }
}
