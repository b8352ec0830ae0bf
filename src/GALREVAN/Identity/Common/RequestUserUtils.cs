/*
 * Builds a RequestUser from an application id, user id and user name.
 */
using GALREVAN.Framework.Business;

namespace GALREVAN.Identity.Common;

public static class RequestUserUtils
{
    public static RequestUser CreateRequestUser(Guid applicationId, Guid userId, string userName) => new(applicationId, userId, userName);
}
