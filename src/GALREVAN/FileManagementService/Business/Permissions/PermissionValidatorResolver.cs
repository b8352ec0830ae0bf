/*
 * Declares a permission resolver interface and class, neither with any members.
 */
namespace GALREVAN.FileManagementService.Business.Permissions;

public interface IPermissionValidatorResolver;

public class PermissionValidatorResolver : IPermissionValidatorResolver;
