/*
 * Carries the address of an image to download.
 */
namespace GALREVAN.News.Business.Models;

public record CrawlImageRequestModel(string Url);
