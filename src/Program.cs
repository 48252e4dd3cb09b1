/*
 * Builds the web host: controllers with API versioning, the HttpContext accessor that
 * HttpRequestHelper reads headers through, and per-request instances of the helper and
 * FaQsService.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.Business;
using GALREVAN.Framework.Common;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
builder.Services.AddApiVersioning();
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<IHttpRequestHelper, HttpRequestHelper>();
builder.Services.AddScoped<IFaQsService, FaQsService>();

var app = builder.Build();
app.MapControllers();
app.Run();
