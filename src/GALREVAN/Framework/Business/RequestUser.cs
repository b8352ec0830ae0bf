/*
 * Identifies the acting caller by application, user id and user name.
 */
namespace GALREVAN.Framework.Business;

public record RequestUser(Guid ApplicationId, Guid UserId, string UserName);
