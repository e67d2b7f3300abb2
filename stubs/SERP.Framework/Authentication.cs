// Replacement of the maker's framework library (SERP.Framework.ApiUtils.Authentication).
// HeaderAuthenticationRequest is the stand-in for the sign-in service: it takes the caller
// from the X-User-Id and X-Application-Id headers.
using Microsoft.AspNetCore.Http;
using System;

namespace SERP.Framework.ApiUtils.Authentication
{
    public class RequestUser
    {
        public Guid UserId { get; set; }
        public Guid ApplicationId { get; set; }
    }

    public interface IAuthenticationRequest
    {
        /// <summary>The caller of the request, or null when there is none.</summary>
        RequestUser GetRequestUser(HttpRequest request);
    }

    public class HeaderAuthenticationRequest : IAuthenticationRequest
    {
        public RequestUser GetRequestUser(HttpRequest request)
        {
            if (Guid.TryParse(request.Headers["X-User-Id"], out var userId) && Guid.TryParse(request.Headers["X-Application-Id"], out var applicationId))
                return new RequestUser { UserId = userId, ApplicationId = applicationId };
            return null;
        }
    }
}
