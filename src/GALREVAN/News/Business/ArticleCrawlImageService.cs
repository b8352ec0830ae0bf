/*
 * Downloads an image into the application's storage folder and returns its file record, or null on
 * a non-success status.
 */
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.News.Business.Models;

namespace GALREVAN.News.Business;

public interface IArticleCrawlImageService
{
    Task<FileEntity> SaveImage(CrawlImageRequestModel model, Guid appId, RequestUser actor);
}

public class ArticleCrawlImageService(HttpClient httpClient, IConfiguration configuration) : IArticleCrawlImageService
{
    public async Task<FileEntity> SaveImage(CrawlImageRequestModel model, Guid appId, RequestUser actor)
    {
        var response = await httpClient.GetAsync(model.Url);
        if (!response.IsSuccessStatusCode) return null;
        var id = Guid.NewGuid();
        var file = new FileEntity(id, appId, id + Path.GetExtension(new Uri(model.Url).AbsolutePath));
        // CreateDirectory returns the folder even if it already exists, so saves for one
        // application share StoragePath/appId.
        var folder = Directory.CreateDirectory(Path.Combine(configuration["FileSettings:StoragePath"], appId.ToString()));
        await File.WriteAllBytesAsync(Path.Combine(folder.FullName, file.FileName), await response.Content.ReadAsByteArrayAsync());
        return file;
    }
}
