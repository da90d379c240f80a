// Stand-in for the telemetry service the Insights core reports to: it answers the ping, takes the posts under /insights/ and keeps what arrived in memory, where a test can read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

static class Telemetry
{
	static readonly string[] endpoints = { "collected", "crash", "crashblob", "device", "identity", "session", "track" };
	static readonly List<JsonObject> received = new List<JsonObject> ();

	public static void MapTelemetry (this WebApplication app)
	{
		app.MapGet ("/insights/ping", (HttpResponse response) => {
			response.Headers["X-Pong"] = "1";
			return Results.Ok ();
		});

		// A journal arrives at "collected" as an array of blobs, each naming its endpoint and carrying its envelope as a string.
		app.MapPost ("/insights/{endpoint}", async (string endpoint, HttpRequest request) => {
			string apiKey = request.Query["apikey"];
			if (string.IsNullOrEmpty (apiKey))
				return Results.Unauthorized ();
			if (!endpoints.Contains (endpoint))
				return Results.NotFound ();
			var body = request.Headers.ContentEncoding == "gzip" ? new GZipStream (request.Body, CompressionMode.Decompress) : request.Body;
			string text;
			using (var reader = new StreamReader (body))
				text = await reader.ReadToEndAsync ();
			var arrived = new List<JsonObject> ();
			try {
				if (endpoint != "collected")
					arrived.Add (Received (apiKey, endpoint, text));
				else
					foreach (var blob in JsonNode.Parse (text).AsArray ())
						arrived.Add (Received (apiKey, (string)blob["Endpoint"], (string)blob["DataString"]));
			} catch (Exception e) {
				return Results.BadRequest (e.Message);
			}
			if (arrived.Any (r => !endpoints.Contains ((string)r["endpoint"])))
				return Results.BadRequest ("unknown endpoint");
			lock (received)
				received.AddRange (arrived);
			return Results.Ok ();
		});

		app.MapGet ("/insights/received", () => {
			lock (received)
				return Results.Text (new JsonArray (received.Select (r => r.DeepClone ()).ToArray ()).ToJsonString (), "application/json");
		});
	}

	static JsonObject Received (string apiKey, string endpoint, string envelope) => new JsonObject {
		["apiKey"] = apiKey,
		["endpoint"] = endpoint,
		["envelope"] = JsonNode.Parse (envelope),
	};
}
