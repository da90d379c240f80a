// Stand-in for the game's server and the telemetry service: one small web program on this machine (--urls, default http://127.0.0.1:5080), its state in memory, seeded from seed.json beside it.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder (args);
if (string.IsNullOrEmpty (builder.Configuration["urls"]))
	builder.WebHost.UseUrls ("http://127.0.0.1:5080");
builder.Services.AddSingleton (JsonNode.Parse (File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "seed.json"))).AsObject ());
var app = builder.Build ();
app.MapTelemetry ();
app.Run ();
