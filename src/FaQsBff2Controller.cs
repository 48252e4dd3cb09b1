/*
 * Serves published question-and-answer entries over versioned HTTP routes. Four list actions
 * either build a FaqQueryModel from query-string values or take it from the request body, force
 * IsPublished to true, pass it with the application id to IFaQsService.GetAllAsync, and map the
 * QuestionAnswer entities to QuestionAnswerResponseModel. Two single-entry actions call FindAsync
 * by id, one with a type and one without. Every action runs inside the base class's
 * ExecuteFunction, which hands the lambda a nullable application id; when that id is absent or
 * empty, the lambda returns null and the service is never called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GALREVAN.Dictionary.Business;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common;

namespace GALREVAN.MvcModules.FaQsList.Controllers;

[ApiVersion("1.0")]
[Route("api/v{api-version:apiVersion}/bff/faqs2")]
[ApiController]
public class FaQsBff2Controller : ApiControllerBase
{
    private readonly IFaQsService _faqService;

    public FaQsBff2Controller(IHttpRequestHelper httpRequestHelper, ILogger<FaQsBff2Controller> logger,
        IFaQsService faqService) : base(httpRequestHelper, logger)
    {
        _faqService = faqService;
    }

    [HttpGet]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll([FromQuery] List<string>? labels, [FromQuery] string? type,
        [FromQuery] string? languageCode, [FromQuery] bool? pickRandom, [FromQuery] List<Guid>? relatedObjId, [FromQuery] int page = 1,
        [FromQuery] int size = 20, [FromQuery] string sort = "", [FromQuery] string filter = "{ }")
    {
        return await ExecuteFunction(async (Guid? applicationId) =>
        {
            // A missing id is folded into Guid.Empty so that one comparison rejects both cases.
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty)
            {
                return null!;
            }

            // The optional JSON in filter seeds the model. The default "{ }" yields a model with
            // default values, and a JSON literal null falls back to a new model. The query-string
            // values below are assigned afterwards, so they override the same fields set in
            // filter. For example, a page size inside filter is replaced by size, which is 20 when
            // omitted.
            var queryModel = JsonConvert.DeserializeObject<FaqQueryModel>(filter) ?? new FaqQueryModel();
            queryModel.Type = type;
            queryModel.Labels = labels;
            queryModel.LanguageCode = languageCode;
            queryModel.Sort = sort;
            queryModel.PageSize = size;
            queryModel.CurrentPage = page;
            queryModel.RelatedObjId = relatedObjId;
            // This is set after the filter JSON is applied, so a caller cannot turn off the
            // published-only restriction through filter.
            queryModel.IsPublished = true;
            // Random picking is on unless the caller explicitly passes false.
            queryModel.PickRandom = pickRandom ?? true;
            var result = await _faqService.GetAllAsync(appId, queryModel);
            // Converts the service's QuestionAnswer entities into the response model that the
            // ProducesResponseType attribute declares.
            return result.AutoMap<Dictionary.Entities.QuestionAnswer, QuestionAnswerResponseModel>();
        });
    }

    [HttpPost("filter")]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll([FromBody] FaqQueryModel queryModel)
    {
        return await ExecuteFunction(async (Guid? applicationId) =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty)
            {
                return null!;
            }

            // The body model is used as sent, including its paging, sort and random settings. Only
            // the published flag is overwritten.
            queryModel.IsPublished = true;
            var result = await _faqService.GetAllAsync(appId, queryModel);
            return result.AutoMap<Dictionary.Entities.QuestionAnswer, QuestionAnswerResponseModel>();
        });
    }

    [HttpGet("{type}")]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll(string type, [FromQuery] List<string> labels,
        [FromQuery] string? languageCode,
        [FromQuery] List<Guid> relatedObjId,
        [FromQuery] bool? pickRandom = true, [FromQuery] int page = 1, [FromQuery] int size = 20,
        [FromQuery] string sort = "", [FromQuery] string filter = "{ }")
    {
        return await ExecuteFunction(async (Guid? applicationId) =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty)
            {
                return null!;
            }

            // Same construction as the unrouted GET, except that type comes from the route path.
            // The pickRandom parameter also defaults to true at binding, so the fallback below
            // only applies to an explicit null.
            var queryModel = JsonConvert.DeserializeObject<FaqQueryModel>(filter) ?? new FaqQueryModel();
            queryModel.Type = type;
            queryModel.Labels = labels;
            queryModel.LanguageCode = languageCode;
            queryModel.Sort = sort;
            queryModel.PageSize = size;
            queryModel.CurrentPage = page;
            queryModel.IsPublished = true;
            queryModel.RelatedObjId = relatedObjId;
            queryModel.PickRandom = pickRandom ?? true;
            var result = await _faqService.GetAllAsync(appId, queryModel);
            return result.AutoMap<Dictionary.Entities.QuestionAnswer, QuestionAnswerResponseModel>();
        });
    }

    [HttpPost("filter/{type}")]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll(string type, [FromBody] FaqQueryModel queryModel)
    {
        return await ExecuteFunction(async (Guid? applicationId) =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty)
            {
                return null!;
            }

            // The route segment replaces any type given in the body, so the path always decides
            // which type is listed.
            queryModel.Type = type;
            queryModel.IsPublished = true;
            var result = await _faqService.GetAllAsync(appId, queryModel);
            return result.AutoMap<Dictionary.Entities.QuestionAnswer, QuestionAnswerResponseModel>();
        });
    }

    [HttpGet("by-id/{id}")]
    [ProducesResponseType(typeof(ResponseObject<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetById(Guid id)
    {
        return await ExecuteFunction(async (Guid? applicationId) =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty)
            {
                return null!;
            }

            // The lookup is scoped to the application and the id only, with no type constraint.
            var result = await _faqService.FindAsync(appId, id);
            return result.AutoMap<Dictionary.Entities.QuestionAnswer, QuestionAnswerResponseModel>();
        });
    }

    [HttpGet("{type}/{id}")]
    [ProducesResponseType(typeof(ResponseObject<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Get(string type, Guid id)
    {
        return await ExecuteFunction(async (Guid? applicationId) =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty)
            {
                return null!;
            }

            // The lookup adds the route's type to the application and id, so an entry of another
            // type is not matched here.
            var result = await _faqService.FindAsync(appId, type, id);
            return result.AutoMap<Dictionary.Entities.QuestionAnswer, QuestionAnswerResponseModel>();
        });
    }
}
