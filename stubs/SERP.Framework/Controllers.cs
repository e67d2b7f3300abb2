// Replacement of the maker's framework library (SERP.Framework.ApiUtils.Controllers).
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SERP.Framework.ApiUtils.Authentication;
using SERP.Framework.ApiUtils.Responses;
using System;
using System.Threading.Tasks;

namespace SERP.Framework.ApiUtils.Controllers
{
    public abstract class ApiControllerBase : ControllerBase
    {
        protected readonly ILogger _logger;

        protected ApiControllerBase(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Runs the action for the calling user (none: 401) and the optional query parameter
        /// applicationId. An exception is answered 400 with its message.
        /// </summary>
        protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function)
        {
            var user = HttpContext.RequestServices.GetRequiredService<IAuthenticationRequest>().GetRequestUser(Request);
            if (user == null)
                return Unauthorized();

            Guid? applicationId = Guid.TryParse(Request.Query["applicationId"], out var id) ? id : null;
            try
            {
                var result = await function(user, applicationId);
                return Ok(result is ResponseBase ? result : new ResponseObject<T>(result));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Message}", ex.Message);
                return BadRequest(new ResponseBase { Code = 400, Message = ex.Message });
            }
        }
    }
}
