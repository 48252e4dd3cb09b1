/*
 * Request options for listing entries, and the response shape of one entry, which carries the
 * QuestionAnswer fields except ApplicationId and IsPublished.
 */
using System;
using System.Collections.Generic;

namespace GALREVAN.Dictionary.Models;

public class FaqQueryModel
{
    public string? Type { get; set; }
    public List<string>? Labels { get; set; }
    public string? LanguageCode { get; set; }
    // A property name of QuestionAnswer in any letter case; a leading '-' sorts descending.
    public string? Sort { get; set; }
    public int PageSize { get; set; } = 20;
    /// <summary>
    /// Counts from 1; with the defaults a query returns the first 20 matches.
    /// </summary>
    public int CurrentPage { get; set; } = 1;
    public List<Guid>? RelatedObjId { get; set; }
    /// <summary>
    /// False leaves published and unpublished entries alike.
    /// </summary>
    public bool IsPublished { get; set; }
    /// <summary>
    /// When true, Sort is ignored.
    /// </summary>
    public bool PickRandom { get; set; }
}

public class QuestionAnswerResponseModel
{
    public Guid Id { get; set; }
    public string Type { get; set; } = "";
    public string Question { get; set; } = "";
    public string Answer { get; set; } = "";
    public List<string> Labels { get; set; } = new();
    public string LanguageCode { get; set; } = "";
    public Guid? RelatedObjId { get; set; }
}
