/*
 * Answers FAQ queries for one application at a time from a JSON file that each public method
 * re-reads through ReadEntriesAsync. GetAllAsync narrows the entries by the optional filters of a
 * FaqQueryModel, orders them randomly or by a named property, and returns one page with the count
 * of all matches. The FindAsync overloads return the first entry with a given id, or null data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Responses;

namespace GALREVAN.Dictionary.Business;

public interface IFaQsService
{
    Task<ResponsePagination<QuestionAnswer>> GetAllAsync(Guid applicationId, FaqQueryModel query);
    Task<ResponseObject<QuestionAnswer>> FindAsync(Guid applicationId, Guid id);
    Task<ResponseObject<QuestionAnswer>> FindAsync(Guid applicationId, string? type, Guid id);
}

// Serves the entries of a JSON data file, read on each call so that an edited file is served
// without a restart.
public class FaQsService : IFaQsService
{
    private readonly IConfiguration _configuration;
    private readonly IHostEnvironment _environment;

    public FaQsService(IConfiguration configuration, IHostEnvironment environment)
    {
        _configuration = configuration;
        _environment = environment;
    }

    public async Task<ResponsePagination<QuestionAnswer>> GetAllAsync(Guid applicationId, FaqQueryModel query)
    {
        var entries = (await ReadEntriesAsync()).Where(e => e.ApplicationId == applicationId);
        if (!string.IsNullOrEmpty(query.Type))
            entries = entries.Where(e => e.Type == query.Type);
        if (!string.IsNullOrEmpty(query.LanguageCode))
            entries = entries.Where(e => e.LanguageCode == query.LanguageCode);
        // An entry passes if it shares at least one label with the query, compared
        // case-sensitively; an empty list filters nothing.
        if (query.Labels is { Count: > 0 } labels)
            entries = entries.Where(e => e.Labels.Any(labels.Contains));
        // Entries without a RelatedObjId drop out whenever this filter is given.
        if (query.RelatedObjId is { Count: > 0 } relatedObjIds)
            entries = entries.Where(e => e.RelatedObjId is { } relatedObjId && relatedObjIds.Contains(relatedObjId));
        // False does not filter at all; it never selects only unpublished entries.
        if (query.IsPublished)
            entries = entries.Where(e => e.IsPublished);

        // Counted before paging, so TotalCount covers every match.
        var matching = entries.ToList();
        IEnumerable<QuestionAnswer> ordered = matching;
        // PickRandom wins over Sort; each call shuffles anew, so pages of separate calls may
        // overlap.
        if (query.PickRandom)
        {
            ordered = matching.OrderBy(_ => Random.Shared.Next());
        }
        else if (!string.IsNullOrEmpty(query.Sort))
        {
            // For example, "-question" looks up "question" and sorts descending.
            var name = query.Sort.TrimStart('-');
            var property = typeof(QuestionAnswer).GetProperty(name,
                               BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)
                           ?? throw new ArgumentException($"QuestionAnswer has no property '{name}' to sort by");
            // OrderBy is stable, so entries with equal values keep file order.
            ordered = query.Sort.StartsWith('-')
                ? matching.OrderByDescending(property.GetValue)
                : matching.OrderBy(property.GetValue);
        }

        // CurrentPage counts from 1: page 3 of size 20 skips 40 matches and takes at most 20.
        var page = ordered.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize).ToList();
        return new ResponsePagination<QuestionAnswer>(page, matching.Count);
    }

    public async Task<ResponseObject<QuestionAnswer>> FindAsync(Guid applicationId, Guid id) =>
        new((await ReadEntriesAsync()).FirstOrDefault(e => e.ApplicationId == applicationId && e.Id == id));

    /// <summary>
    /// Type must match exactly and case-sensitively.
    /// </summary>
    public async Task<ResponseObject<QuestionAnswer>> FindAsync(Guid applicationId, string? type, Guid id) =>
        new((await ReadEntriesAsync())
            .FirstOrDefault(e => e.ApplicationId == applicationId && e.Type == type && e.Id == id));

    private async Task<List<QuestionAnswer>> ReadEntriesAsync()
    {
        // An absolute FaqsDataFile value makes Path.Combine ignore the content root.
        var path = Path.Combine(_environment.ContentRootPath, _configuration["FaqsDataFile"]!);
        // A file holding JSON null yields an empty list rather than null.
        return JsonConvert.DeserializeObject<List<QuestionAnswer>>(await File.ReadAllTextAsync(path)) ?? new();
    }
}
