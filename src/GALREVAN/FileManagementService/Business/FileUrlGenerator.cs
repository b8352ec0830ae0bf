/*
 * Builds a file's URL by joining the configured base URL, the file's application id and its file
 * name with slashes.
 */
using GALREVAN.FileManagementService.Entities;

namespace GALREVAN.FileManagementService.Business;

public interface IFileUrlGenerator
{
    string GenerateUrl(FileEntity file);
}

public class FileUrlGenerator(IConfiguration configuration) : IFileUrlGenerator
{
    public string GenerateUrl(FileEntity file) => $"{configuration["FileSettings:BaseUrl"]}/{file.ApplicationId}/{file.FileName}";
}
