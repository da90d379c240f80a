// Stand-in for the game server's shop calls: the products, purchases finished for a user, receipt validation and the subscription they give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record FinishPurchaseRequest (string UserId, string ProductId, string TransactionId, string Receipt);

	public record ValidateReceiptRequest (string UserId, string Receipt);

	public record PurchaseRecord (string ProductIdentifier, string TransactionIdentifier, string Receipt);

	public static class Shop
	{
		static readonly Dictionary<string, List<PurchaseRecord>> purchases = new Dictionary<string, List<PurchaseRecord>> ();
		static JsonArray products;

		static List<PurchaseRecord> Of (string userId)
		{
			if (!purchases.TryGetValue (userId, out var list))
				purchases[userId] = list = new List<PurchaseRecord> ();
			return list;
		}

		/// <summary>The transactions a receipt names, one "product transaction" a line.</summary>
		static IEnumerable<string> Named (string receipt) => (receipt ?? "").Split ('\n', StringSplitOptions.RemoveEmptyEntries).Select (line => line.Split (' ').Last ());

		public static void MapShop (this WebApplication app)
		{
			products = JsonNode.Parse (SeedFile.Text)["products"].AsArray ();

			app.MapGet ("/products", (HttpRequest request) => products.Select (p => {
				var product = p.DeepClone ();
				product["thumbnailURL"] = $"{request.Scheme}://{request.Host}/thumbnails/{p["pid"]}.png";
				return product;
			}));

			// A blank 1x1 PNG for every product.
			app.MapGet ("/thumbnails/{name}", (string name) => Results.File (Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="), "image/png"));

			app.MapPost ("/purchases/finish", (FinishPurchaseRequest r) => {
				lock (purchases) {
					if (r.TransactionId == null || !Named (r.Receipt).Contains (r.TransactionId))
						return Results.BadRequest ();
					Of (r.UserId).Add (new PurchaseRecord (r.ProductId, r.TransactionId, r.Receipt));
					return Results.Ok (new { });
				}
			});

			app.MapGet ("/purchases/{userId}", (string userId) => {
				lock (purchases)
					return new { Purchases = Of (userId).ToList () };
			});

			app.MapPost ("/purchases/validate", (ValidateReceiptRequest r) => {
				lock (purchases) {
					var valid = Of (r.UserId).Where (p => Named (r.Receipt).Contains (p.TransactionIdentifier)).ToList ();
					return new { IsSuccess = valid.Count > 0, ValidatedPurchases = valid };
				}
			});

			app.MapGet ("/subscription/{userId}", (string userId) => {
				lock (purchases) {
					var subscribed = Of (userId).Any (p => products.Any (q => (string)q["pid"] == p.ProductIdentifier && (bool?)q["subscription"] == true));
					return new { Subscription = subscribed ? "SubscriptionLevel_Unlocked" : "SubscriptionLevel_Free" };
				}
			});
		}
	}
}
