/*
 * Identifies a stored file by id, owning application and stored file name.
 */
namespace GALREVAN.FileManagementService.Entities;

public record FileEntity(Guid Id, Guid ApplicationId, string FileName);
