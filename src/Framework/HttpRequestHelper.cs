using System;
using Microsoft.AspNetCore.Http;

namespace GALREVAN.Framework.Common;

public interface IHttpRequestHelper
{
    Guid? GetApplicationId();
}

public class HttpRequestHelper : IHttpRequestHelper
{
    private const string ApplicationIdHeader = "X-Application-Id";

    private readonly IHttpContextAccessor _httpContextAccessor;

    public HttpRequestHelper(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    // The calling application's id from the request header; absent or not a Guid gives null.
    public Guid? GetApplicationId()
    {
        var header = _httpContextAccessor.HttpContext?.Request.Headers[ApplicationIdHeader].ToString();
        return Guid.TryParse(header, out var applicationId) ? applicationId : null;
    }
}
