/*
 * Gives API controllers a shared wrapper that reads the caller and optional application id from
 * the request, runs the given work and maps its outcome to 200 or 400, plus a helper that turns a
 * file record into a response with an optional URL.
 */
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Business.Permissions;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.FileManagementService.Models;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using Microsoft.AspNetCore.Mvc;

namespace GALREVAN.FileManagementService.BaseApis.Controllers;

public abstract class FileApiControllerBase(IFileUrlGenerator fileUrlGenerator, IPermissionValidatorResolver permissionValidatorResolver,
    IHttpRequestHelper httpRequestHelper, ILogger<FileApiControllerBase> logger) : ControllerBase
{
    /// <summary>
    /// Request parsing runs inside the try, so a missing or malformed user header also yields a 400
    /// that carries the exception message.
    /// </summary>
    protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function)
    {
        try
        {
            return Ok(await function(httpRequestHelper.GetRequestUser(Request), httpRequestHelper.GetApplicationId(Request)));
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Request failed");
            return BadRequest(exception.Message);
        }
    }

    protected Task<FileResponseModel> ConvertFileMetadataToResult(FileEntity file, RequestUser actor, bool includeUrl) =>
        Task.FromResult(new FileResponseModel(file.Id, file.FileName, includeUrl ? fileUrlGenerator.GenerateUrl(file) : null));
}
