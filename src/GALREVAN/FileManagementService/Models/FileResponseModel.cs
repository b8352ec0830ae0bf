/*
 * Shapes a file for API responses; the URL may be null.
 */
namespace GALREVAN.FileManagementService.Models;

public record FileResponseModel(Guid Id, string FileName, string Url);
