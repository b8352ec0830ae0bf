/*
 * Exposes a fixed system user Guid as a shared read-only value.
 */
namespace GALREVAN.Framework.Constants;

public static class Constants
{
    public static class UserConstants
    {
        public static readonly Guid InternalSystemUserId = new("00000000-0000-0000-0000-000000000001");
    }
}
