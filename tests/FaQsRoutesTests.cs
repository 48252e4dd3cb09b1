/*
 * Integration tests that start the program in memory with WebApplicationFactory, point its data
 * file at a fixture JSON, and call the FAQ routes over HTTP. SendAsync adds the application
 * header, DataAsync demands a 200 and parses the body, and Questions reduces a page to its
 * question texts, so each test compares a short string such as "Q2,Q3". Cases cover listing,
 * filtering, lookups by id, paging, sorting and error statuses.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FaQsList.Tests;

// Drives the program over HTTP against tests/faqs.json: application 1111... owns Q1 to Q4 (Q4
// unpublished), application 2222... owns Q5.
public class FaQsRoutesTests : IClassFixture<FaQsRoutesTests.Factory>
{
    public class Factory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// An absolute path, so FaQsService ignores the content root and reads the faqs.json in the
        /// test assembly's directory.
        /// </summary>
        protected override void ConfigureWebHost(IWebHostBuilder builder) =>
            builder.UseSetting("FaqsDataFile", Path.Combine(AppContext.BaseDirectory, "faqs.json"));
    }

    private const string Route = "api/v1/bff/faqs2";
    private const string AppId = "11111111-1111-1111-1111-111111111111";
    private readonly Factory _factory;

    public FaQsRoutesTests(Factory factory) => _factory = factory;

    /// <summary>
    /// A body makes the request a JSON POST; appId null sends no X-Application-Id header.
    /// </summary>
    private async Task<HttpResponseMessage> SendAsync(string url, string? body = null, string? appId = AppId)
    {
        var request = new HttpRequestMessage(body is null ? HttpMethod.Get : HttpMethod.Post, url);
        if (body is not null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        if (appId is not null) request.Headers.Add("X-Application-Id", appId);
        return await _factory.CreateClient().SendAsync(request);
    }

    private async Task<JToken> DataAsync(string url, string? body = null)
    {
        var response = await SendAsync(url, body);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return JObject.Parse(await response.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Joins the question of each item in the data array, in response order.
    /// </summary>
    private static string Questions(JToken page) => string.Join(",", page["data"]!.Select(e => (string?)e["question"]));

    [Fact]
    public async Task GetListsEntriesOfTheQueriedType()
    {
        // Without a sort, entries keep file order, Q1 then Q2.
        var page = await DataAsync($"{Route}?type=general&pickRandom=false");
        Assert.Equal("Q1,Q2", Questions(page));
        Assert.Equal(2, (int)page["totalCount"]!);
    }

    [Fact]
    public async Task GetByTypeListsEntriesOfTheRouteType()
    {
        Assert.Equal("Q2", Questions(await DataAsync($"{Route}/general?languageCode=de")));
    }

    [Fact]
    public async Task PostFilterListsEntriesOfTheBodyQuery()
    {
        // Sort matches the Question property in any letter case and orders Q2 before Q3.
        Assert.Equal("Q2,Q3", Questions(await DataAsync($"{Route}/filter", "{\"labels\":[\"account\"],\"sort\":\"question\"}")));
    }

    [Fact]
    public async Task PostFilterByTypeTakesTheRouteTypeOverTheBodyType()
    {
        // Expects only Q3, so the route's product type replaced the body's general.
        Assert.Equal("Q3", Questions(await DataAsync($"{Route}/filter/product", "{\"type\":\"general\"}")));
    }

    [Fact]
    public async Task GetByIdFindsTheEntry()
    {
        Assert.Equal("Q3", (string?)(await DataAsync($"{Route}/by-id/aaaaaaaa-0000-0000-0000-000000000003"))["data"]!["question"]);
    }

    [Fact]
    public async Task GetByTypeAndIdFindsOnlyAnEntryOfThatType()
    {
        Assert.Equal("Q3", (string?)(await DataAsync($"{Route}/product/aaaaaaaa-0000-0000-0000-000000000003"))["data"]!["question"]);
        // A type mismatch is still answered 200, with data null.
        Assert.Equal(JTokenType.Null, (await DataAsync($"{Route}/general/aaaaaaaa-0000-0000-0000-000000000003"))["data"]!.Type);
    }

    // Another application's entries and unpublished ones are never listed, even when the body asks.
    [Theory]
    [InlineData("{\"isPublished\":false}", "Q1,Q2,Q3")]
    [InlineData("{\"type\":\"product\"}", "Q3")]
    [InlineData("{\"languageCode\":\"en\"}", "Q1,Q3")]
    [InlineData("{\"labels\":[\"billing\"]}", "Q1,Q3")]
    [InlineData("{\"relatedObjId\":[\"cccccccc-0000-0000-0000-000000000001\"]}", "Q1")]
    public async Task FiltersSelectTheCallingApplicationsPublishedEntries(string body, string expected)
    {
        Assert.Equal(expected, Questions(await DataAsync($"{Route}/filter", body)));
    }

    [Fact]
    public async Task PagingGivesOnePageAndTheCountOfAllMatches()
    {
        // Skips (2-1)*2 = 2 matches, leaving Q3, while totalCount still counts all three.
        var page = await DataAsync($"{Route}/filter", "{\"pageSize\":2,\"currentPage\":2}");
        Assert.Equal("Q3", Questions(page));
        Assert.Equal(3, (int)page["totalCount"]!);
    }

    [Theory]
    [InlineData("-Question", "Q3,Q2,Q1")]
    [InlineData("LANGUAGECODE", "Q2,Q1,Q3")]
    public async Task SortOrdersByTheNamedPropertyWhenNotRandom(string sort, string expected)
    {
        // LANGUAGECODE finds LanguageCode ignoring case; Q1 stays ahead of Q3 because OrderBy
        // keeps the file order of equal keys.
        Assert.Equal(expected, Questions(await DataAsync($"{Route}?pickRandom=false&sort={sort}")));
    }

    [Fact]
    public async Task QueryValuesOverrideTheFilterAndItCannotListUnpublishedEntries()
    {
        // The filter asks for product entries, one per page, and unpublished ones, yet all three
        // published entries are expected.
        var filter = Uri.EscapeDataString("{\"type\":\"product\",\"pageSize\":1,\"isPublished\":false}");
        Assert.Equal("Q1,Q2,Q3", Questions(await DataAsync($"{Route}?pickRandom=false&filter={filter}")));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("00000000-0000-0000-0000-000000000000")]
    public async Task NoApplicationIdAnswersNoContent(string? appId)
    {
        // Expects 204 No Content, not an error status, for both header values.
        Assert.Equal(HttpStatusCode.NoContent, (await SendAsync($"{Route}/by-id/aaaaaaaa-0000-0000-0000-000000000003", appId: appId)).StatusCode);
    }

    [Fact]
    public async Task MalformedFilterAnswersServerError()
    {
        // %7Bbad decodes to "{bad", which is not valid JSON.
        Assert.Equal(HttpStatusCode.InternalServerError, (await SendAsync($"{Route}?filter=%7Bbad")).StatusCode);
    }
}
