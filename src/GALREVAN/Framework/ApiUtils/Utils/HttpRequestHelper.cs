/*
 * Reads the caller's identity from two request headers and an optional application id from the
 * appId query value.
 */
using GALREVAN.Framework.Business;

namespace GALREVAN.Framework.ApiUtils.Utils;

public interface IHttpRequestHelper
{
    RequestUser GetRequestUser(HttpRequest request);
    Guid? GetApplicationId(HttpRequest request);
}

public class HttpRequestHelper : IHttpRequestHelper
{
    /// <summary>
    /// Guid.Parse throws when either header is absent or not a Guid; the user name is left null.
    /// </summary>
    public RequestUser GetRequestUser(HttpRequest request) =>
        new(Guid.Parse(request.Headers["X-Application-Id"]), Guid.Parse(request.Headers["X-User-Id"]), null);

    public Guid? GetApplicationId(HttpRequest request) => Guid.TryParse(request.Query["appId"], out var appId) ? appId : null;
}
