using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.Common;

namespace GALREVAN.Framework.ApiUtils.Controllers;

public abstract class ApiControllerBase : ControllerBase
{
    private readonly IHttpRequestHelper _httpRequestHelper;
    private readonly ILogger _logger;

    protected ApiControllerBase(IHttpRequestHelper httpRequestHelper, ILogger logger)
    {
        _httpRequestHelper = httpRequestHelper;
        _logger = logger;
    }

    // Runs the function with the calling application's id and answers 200 with its result; a null
    // result is answered 204 by the output formatters, and an exception 500.
    protected async Task<IActionResult> ExecuteFunction(Func<Guid?, Task<object?>> function)
    {
        try
        {
            return Ok(await function(_httpRequestHelper.GetApplicationId()));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Request {Path} failed", Request.Path);
            return StatusCode(StatusCodes.Status500InternalServerError);
        }
    }
}
