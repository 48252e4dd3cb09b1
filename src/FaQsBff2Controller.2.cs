/*
 * Serves read-only FAQ queries by turning query-string or JSON-body criteria into a FaqQueryModel,
 * passing it with the application id to IFaQsService, and mapping the returned QuestionAnswer
 * entities to QuestionAnswerResponseModel. Every action runs inside the base class's
 * ExecuteFunction, which hands its lambda a nullable application id. Each lambda returns null
 * without calling the service when that id is null or empty. The list actions always send
 * IsPublished as true. The GET list actions first deserialize a JSON filter string and then
 * overwrite its fields with the explicit query parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GALREVAN.Dictionary.Business;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Common;

namespace GALREVAN.MvcModules.FaQsList.Controllers;

[ApiVersion("1.0")]
[Route("api/v{api-version:apiVersion}/bff/faqs2")]
[ApiController]
public class FaQsBff2Controller : ApiControllerBase
{
    /// <summary>
    /// Set once by the constructor and shared by every action; all lookups and filtering go through
    /// it.
    /// </summary>
    private readonly IFaQsService _faqService;

    public FaQsBff2Controller(IHttpRequestHelper httpRequestHelper, ILogger<FaQsBff2Controller> logger,
        IFaQsService faqService)
        : base(httpRequestHelper, logger)
    {
        _faqService = faqService;
    }
    [HttpGet]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll([FromQuery] List<string?>? labels ,
        [FromQuery] string? type,
        [FromQuery] string? languageCode,
        [FromQuery] bool? pickRandom,
        [FromQuery] List<Guid> relatedObjId,
        [FromQuery] int page = 1,
        [FromQuery] int size = 20,
        [FromQuery] string? sort = "",
        [FromQuery] string? filter = "{ }")
    {
        return await ExecuteFunction(async applicationId =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty) return null;
            // The default filter "{ }" gives an empty model, and the JSON literal null falls back
            // to a new model. Malformed JSON makes JsonConvert throw inside the lambda.
            FaqQueryModel demoQueryModel = JsonConvert.DeserializeObject<FaqQueryModel>(filter) ?? new FaqQueryModel();
            // The parameters below overwrite the filter's values even when they are null. For
            // example, filter {"Type":"x"} with no type parameter sends Type as null.
            demoQueryModel.Type = type;
            demoQueryModel.Labels = labels;
            demoQueryModel.LanguageCode = languageCode;
            demoQueryModel.Sort = sort;
            demoQueryModel.PageSize = size;
            demoQueryModel.CurrentPage = page;
            demoQueryModel.RelatedObjId = relatedObjId;
            demoQueryModel.IsPublished = true;
            // If pickRandom is omitted, random picking is on, so a caller must pass
            // pickRandom=false to turn it off.
            demoQueryModel.PickRandom = pickRandom ?? true;

            var response = await _faqService.GetAllAsync(appId, demoQueryModel);

            // Maps the paged result from the service into response models. The declared 200 type
            // is ResponsePagination of QuestionAnswerResponseModel.
            var mapPaginationResponse =
                AutoMapperUtils.AutoMap<QuestionAnswer, QuestionAnswerResponseModel>(response);
            return mapPaginationResponse;
        });
    }

    [HttpPost("filter")]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll([FromBody] FaqQueryModel queryModel)
    {
        return await ExecuteFunction(async applicationId =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty) return null;
            // Any IsPublished value sent in the body is replaced, so this action never forwards a
            // request for unpublished entries.
            queryModel.IsPublished = true;
            var response = await _faqService.GetAllAsync(appId, queryModel);

            var mapPaginationResponse =
                AutoMapperUtils.AutoMap<QuestionAnswer, QuestionAnswerResponseModel>(response);
            return mapPaginationResponse;
        });
    }

    /// <summary>
    /// The GET form of "filter" is not a literal route here, so GET .../faqs2/filter reaches this
    /// action with type set to "filter".
    /// </summary>
    [HttpGet("{type}")]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll(string? type, [FromQuery] List<string?>? labels ,
        [FromQuery] string? languageCode,
        [FromQuery] List<Guid> relatedObjId,
        [FromQuery] bool? pickRandom  = true,
        [FromQuery] int page = 1,
        [FromQuery] int size = 20,
        [FromQuery] string? sort = "",
        [FromQuery] string? filter = "{ }")
    {
        return await ExecuteFunction(async applicationId =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty) return null;
            // Same filter handling as the query-string list action: the JSON comes first and the
            // explicit parameters below replace its fields.
            FaqQueryModel demoQueryModel = JsonConvert.DeserializeObject<FaqQueryModel>(filter) ?? new FaqQueryModel();
            demoQueryModel.Type = type;
            demoQueryModel.Labels = labels;
            demoQueryModel.LanguageCode = languageCode;
            demoQueryModel.Sort = sort;
            demoQueryModel.PageSize = size;
            demoQueryModel.CurrentPage = page;
            demoQueryModel.IsPublished = true;
            demoQueryModel.RelatedObjId = relatedObjId;
            // The parameter already defaults to true, and the coalescing also covers an explicitly
            // empty value that binds to null.
            demoQueryModel.PickRandom = pickRandom ?? true;

            var response = await _faqService.GetAllAsync(appId, demoQueryModel);

            var mapPaginationResponse =
                AutoMapperUtils.AutoMap<QuestionAnswer, QuestionAnswerResponseModel>(response);
            return mapPaginationResponse;
        });
    }

    [HttpPost("filter/{type}")]
    [ProducesResponseType(typeof(ResponsePagination<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetAll(string? type, [FromBody] FaqQueryModel queryModel)
    {
        return await ExecuteFunction(async applicationId =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty) return null;
            // The route's type replaces any Type in the body. For example, a body Type of "a"
            // posted to filter/b is queried as "b".
            queryModel.Type = type;
            queryModel.IsPublished = true;
            var response = await _faqService.GetAllAsync(appId, queryModel);

            var mapPaginationResponse =
                AutoMapperUtils.AutoMap<QuestionAnswer, QuestionAnswerResponseModel>(response);
            return mapPaginationResponse;
        });
    }

    /// <summary>
    /// ASP.NET Core routing ranks the literal "by-id" segment above the {type} parameter, so
    /// by-id/{id} paths reach this action and not Get.
    /// </summary>
    [HttpGet("by-id/{id}")]
    [ProducesResponseType(typeof(ResponseObject<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetById(Guid id)
    {
        return await ExecuteFunction(async applicationId =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty) return null;
            // This lookup uses only the application id and the item id. No query model is built,
            // so IsPublished is not set here.
            var dynamicPropertyTask = await _faqService.FindAsync(appId, id);

            return AutoMapperUtils.AutoMap<QuestionAnswer, QuestionAnswerResponseModel>(dynamicPropertyTask);
        });
    }

    [HttpGet("{type}/{id}")]
    [ProducesResponseType(typeof(ResponseObject<QuestionAnswerResponseModel>), StatusCodes.Status200OK)]
    public async Task<IActionResult> Get(string? type, Guid id)
    {
        return await ExecuteFunction(async applicationId =>
        {
            var appId = applicationId ?? Guid.Empty;
            if (appId == Guid.Empty) return null;
            // Unlike GetById, the route's type is passed to the service along with the id.
            var dynamicPropertyTask = await _faqService.FindAsync(appId, type, id);

            return AutoMapperUtils.AutoMap<QuestionAnswer, QuestionAnswerResponseModel>(dynamicPropertyTask);
        });
    }
}
