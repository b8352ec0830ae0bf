/*
 * Handles POST requests to v{version}/crawl-image for API version 1.0. The request body goes to
 * IArticleCrawlImageService.SaveImage, and the FileEntity it returns is converted into a
 * FileResponseModel for the response. The work runs inside the base class's ExecuteFunction, which
 * supplies the calling actor and an optional application id to the lambda.
 */
using GALREVAN.FileManagementService.BaseApis.Controllers;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Business.Permissions;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.News.Business;
using GALREVAN.News.Business.Models;
using GALREVAN.FileManagementService.Models;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc;

namespace S_ERP.News.AdminApis.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/crawl-image")]
    public class CrawlImageController : FileApiControllerBase
    {
        private readonly IArticleCrawlImageService _articleCrawlImageService;
        public CrawlImageController(IFileUrlGenerator fileUrlGenerator, 
            IPermissionValidatorResolver permissionValidatorResolver,
            IArticleCrawlImageService articleCrawlImageService,
            IHttpRequestHelper httpRequestHelper,
            ILogger<FileApiControllerBase> logger) : base(fileUrlGenerator, permissionValidatorResolver, httpRequestHelper, logger)
        {
            _articleCrawlImageService = articleCrawlImageService;
        }

        [HttpPost]
        [ProducesResponseType(typeof(int), StatusCodes.Status200OK)]
        public virtual async Task<IActionResult> CrawlImageAsync([FromBody] CrawlImageRequestModel model)
        {
            var result = await ExecuteFunction(async (actor, appId) =>
            {
                // When no application id is supplied, the actor's own ApplicationId is used.
                FileEntity fileEntity = await _articleCrawlImageService.SaveImage(model, appId ?? actor.ApplicationId, actor);

                if (fileEntity == null)
                {
                    // A null entity becomes an exception with the message "FileUrlNotFound",
                    // thrown out of the lambda into ExecuteFunction.
                    throw new Exception("FileUrlNotFound");
                }

                FileResponseModel response = await ConvertFileMetadataToResult(fileEntity, actor, true);

                return response;
            });

            return result;
        }
    }
}
