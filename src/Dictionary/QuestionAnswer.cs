/*
 * Shape of each entry in the JSON data file; strings and Labels default to empty when the JSON
 * omits them, so the filters need not handle null for missing members.
 */
using System;
using System.Collections.Generic;

namespace GALREVAN.Dictionary.Entities;

// A stored question-and-answer entry of one application.
public class QuestionAnswer
{
    public Guid Id { get; set; }
    public Guid ApplicationId { get; set; }
    public string Type { get; set; } = "";
    public string Question { get; set; } = "";
    public string Answer { get; set; } = "";
    public List<string> Labels { get; set; } = new();
    public string LanguageCode { get; set; } = "";
    public Guid? RelatedObjId { get; set; }
    public bool IsPublished { get; set; }
}
