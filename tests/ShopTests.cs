/*
 * Exercises the shop: its tabs and tiles, the product details screen, buying through a scripted
 * store payment that the server records, and restoring purchases. Screens runs the app starting
 * from the shop and splits its output at every line that begins with "> ", so index 1 is the shop
 * and each later index is the screen after the next command. Two tests skip AppDriver and drive
 * the host's main loop through reflection on the UIKit assembly. Afterward they put back the main
 * thread field and the synchronization context, so the next test starts without this loop.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using IXTADOR.IxneLio.iOS;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class ShopTests
	{
		readonly ServerFixture server;

		public ShopTests (ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>
		/// Regex.Split with a multiline ^ splits at every line starting with "&gt; ", so element 0
		/// holds whatever was printed before the first command.
		/// </summary>
		static string[] Screens (AppDriver app, params string[] commands) => Regex.Split (app.Run (new[] { "tap onClickShop:" }.Concat (commands).ToArray ()), "(?m)^> ");

		[Fact]
		public void TheShopShowsItsTabsTilesAndTheManaBalance ()
		{
			// Index 1 is the screen printed for the shop tap itself.
			var shop = Screens (new AppDriver ())[1];

			Assert.StartsWith ("tap onClickShop:\n== ShopVC: Shop", shop);
			foreach (var tab in new[] { "Upgrades", "Valuables", "Freebies", "Merchandise" })
				Assert.Contains ("button UIButton: " + tab, shop);
			Assert.Contains ("label titleLabel: Starter Pack\nlabel priceLabel: $4.99\nbutton getButton: Get", shop);
			Assert.Contains ("label manaBalanceLabel: 0", shop);
		}

		[Fact]
		public void ATabShowsOnlyItsTilesAndHowManyThereAre ()
		{
			// tabs[2] is the Valuables tab and tabs[3] the Freebies tab.
			var tabs = Screens (new AppDriver (), "tap Valuables", "tap Freebies");
			var tab = tabs[2];

			Assert.Contains ("== ShopVC: Valuables", tab);
			Assert.Contains ("label titleLabel: Golden Knight", tab);
			Assert.DoesNotContain ("Starter Pack", tab);
			Assert.Contains ("label UILabel: Products available: 2", tab);
			Assert.Contains ("image UIImageView: banner-2-1-scaled.jpg", tabs[3]);
		}

		[Fact]
		public void GetShowsTheProductWithItsBuyButton ()
		{
			var details = Screens (new AppDriver (), "tap Get")[2];

			Assert.Contains ("== ShopDetailsVC: Starter Pack", details);
			Assert.Contains ("image imageView: ProductImages_IXTADOR.IxneLio.iAP.Upgrade.png", details);
			Assert.Contains ("button actionButton: Buy [shop_button.png]\n", details);
		}

		[Fact]
		public void BuyingTakesTheStoresPaymentIsRecordedAndStaysBoughtAfterARestart ()
		{
			var app = new AppDriver ();
			var user = Guid.NewGuid ();
			// Writes a user straight into the app's local database, so the purchase has an account
			// to be recorded for.
			using (var db = app.LocalData ())
				db.Insert (new LocalUser { Id = user, Username = "buyer" });

			// With no payment queued, Buy leaves the button enabled and the server has nothing
			// recorded for this user.
			var unpaid = Screens (app, "tap Get", "tap Buy", "wait 300").Last ();
			Assert.Contains ("button actionButton: Buy [shop_button.png]\n", unpaid);
			Assert.DoesNotContain ("iAP.Upgrade", server.Get ("purchases/" + user));

			// The pay command queues the store payment for the product before Buy is tapped;
			// afterward the button is disabled and the server lists the product.
			var paid = Screens (app, "tap Get", "pay IXTADOR.IxneLio.iAP.Upgrade", "tap Buy", "wait 300").Last ();
			Assert.Contains ("button actionButton: Buy [shop_button.png] (disabled)", paid);
			Assert.Contains ("\"productIdentifier\":\"IXTADOR.IxneLio.iAP.Upgrade\"", server.Get ("purchases/" + user));

			// A new run of the same app still shows the product as bought.
			Assert.Contains ("(disabled)", Screens (app, "tap Get").Last ());
		}

		/// <summary>
		/// A thumbnail the server does not have still gives the details screen an image, on the app's main loop.
		/// </summary>
		[Fact]
		public void AThumbnailThatCannotBeLoadedGivesAnEmptyImage ()
		{
			// Reaches the host's main loop by reflection and saves the current synchronization
			// context before Start, so the context can be restored in the finally block.
			var loop = typeof (UIKit.UIView).Assembly.GetType ("IOSHost.MainLoop");
			var context = System.Threading.SynchronizationContext.Current;
			loop.GetMethod ("Start").Invoke (null, null);
			try {
				var image = NaturalSizeImage.LoadImageAsync (ServerFixture.Address + "nothing.png");
				// Pumps the loop in 100 ms steps, at most 50 times (about five seconds), until the
				// load task completes.
				for (int i = 0; i < 50 && !image.IsCompleted; i++)
					loop.GetMethod ("RunFor").Invoke (null, new object[] { 100 });
				// The task must complete without a fault even though the server has no such image.
				Assert.True (image.IsCompletedSuccessfully);
			} finally {
				// Clears the loop's private mainThread field and restores the saved context, so
				// the next test does not run with this thread as the main thread.
				loop.GetField ("mainThread", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
				System.Threading.SynchronizationContext.SetSynchronizationContext (context);
			}
		}

		/// <summary>
		/// Only checks that laying out the view does not throw when no image has been set.
		/// </summary>
		[Fact]
		public void ASpinnerWithoutAnImageCanBeLaidOut () => new SpinnerView ().LayoutSubviews ();

		/// <summary>
		/// Restoring runs on the app's main loop, here the test's own thread: the store gives nothing back, so only what the
		/// server has recorded for the user, with a receipt naming it, is restored.
		/// </summary>
		[Fact]
		public void RestoringFindsOnlyWhatTheServerRecordedForTheUser ()
		{
			var loop = typeof (UIKit.UIView).Assembly.GetType ("IOSHost.MainLoop");
			// Sets the in-memory user, starts restoring and pumps the loop in 100 ms steps up to
			// 200 times, then returns the number of purchases restored.
			int Restore (Guid user)
			{
				LocalDataManager.UserInMemory = new LocalUser { Id = user };
				var restored = InAppPurchaseService.RestorePurchases ();
				for (int i = 0; i < 200 && !restored.IsCompleted; i++)
					loop.GetMethod ("RunFor").Invoke (null, new object[] { 100 });
				Assert.True (restored.IsCompletedSuccessfully);
				return restored.Result;
			}
			var buyer = Guid.NewGuid ();
			// Records one purchase on the server for the buyer only, with a receipt naming the
			// product.
			new System.Net.Http.HttpClient ().PostAsync (ServerFixture.Address + "purchases/finish", System.Net.Http.Json.JsonContent.Create (new { userId = buyer.ToString (), productId = "IXTADOR.IxneLio.iAP.Upgrade", transactionId = "t1", receipt = "IXTADOR.IxneLio.iAP.Upgrade t1\n" })).Result.EnsureSuccessStatusCode ();
			var context = System.Threading.SynchronizationContext.Current;
			loop.GetMethod ("Start").Invoke (null, null);
			try {
				// A new random user has nothing recorded and gets 0, while the buyer gets 1.
				Assert.Equal (0, Restore (Guid.NewGuid ()));
				Assert.Equal (1, Restore (buyer));
			} finally {
				loop.GetField ("mainThread", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
				System.Threading.SynchronizationContext.SetSynchronizationContext (context);
			}
		}
	}
}
