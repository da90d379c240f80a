/*
 * Static helpers for the iOS screens: user-defaults writes, navigation pushes and presents, button
 * styling that depends on the build target, and logging to the console, PlayMWSClient's log queue
 * and MWLogger. Small pictures are fetched through PlayMWSClient.GetPictureSmallAsync, with a
 * CancellationTokenSource registered per media key in GetPictureSmallTasks. Results go into
 * PlayMWSClient.Pictures and, when they decode to an image wider than 20 points, into a file named
 * after the key in the Documents directory. PrepareNextImageDownload drains downloadQueue one item
 * at a time, rescheduling itself 250 ms after each result, while BeginDownloadingImage and
 * SetProfilePicture also fetch directly and report to a callback or image view.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UIKit;
using Foundation;
using CoreGraphics;
using CoreFoundation;
using System.IO;
using CoreAnimation;
using AudioToolbox;
using AVFoundation;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using IXTADOR.Common;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;

namespace IXTADOR.IxneLio.iOS
{
    public static partial class Utils
    {
        /// <summary>
        /// What a download callback receives: the picture and, when a row was given, the single
        /// table row to reload.
        /// </summary>
        public class DownloadImageResult
        {
            public NSIndexPath[] rowsToReload { get; set; }
            public UIImage image { get; set; }
        }

        /// <summary>
        /// Each storage setter writes one key in the standard user defaults.
        /// </summary>
        public static void SetStorageString(string key, string value)
        {
            NSUserDefaults prefs = NSUserDefaults.StandardUserDefaults;
            prefs.SetString(value, key);
        }

        public static void SetStorageInt(string key, int value)
        {
            NSUserDefaults prefs = NSUserDefaults.StandardUserDefaults;
            prefs.SetInt(value, key);
        }

        public static void SetStorageBool(string key, bool value)
        {
            NSUserDefaults prefs = NSUserDefaults.StandardUserDefaults;
            prefs.SetBool(value, key);
        }

        public static void NotUsedPpushWithFadeAnimation(UINavigationController nc, UIViewController vc)
        {
            Push(nc, vc);
        }

        /// <summary>
        /// No fade is drawn here: this forwards to Push, which pushes without animation.
        /// </summary>
        public static void PushWithFadeAnimation(UINavigationController nc, UIViewController vc, bool forceToRoot = false)
        {
            Push(nc, vc, forceToRoot);
        }

        /// <summary>
        /// With forceToRoot the stack is first popped to its root without animation, so the new
        /// controller lands directly above the root.
        /// </summary>
        public static void Push(UINavigationController nc, UIViewController vc, bool forceToRoot = false)
        {
            Console.WriteLine("adding new VC: " + vc.ToString() + " to nc: " + nc.ToString());
            if(forceToRoot)
            {
                nc.PopToRootViewController(false);
            }
            nc.PushViewController(vc, false);
        }

        /// <summary>
        /// The presentation is posted to the main thread and animated, so it may happen after this
        /// method returns.
        /// </summary>
        public static void PresentModal(UIViewController parent, UIViewController vc)
        {
            parent.InvokeOnMainThread(() => {
                parent.PresentViewController(vc, true, null);
            });
        }

        /// <summary>
        /// A snapshot of the navigation view is laid over the root view, the pop happens at once
        /// underneath, and after 350 ms the snapshot fades out over 0.65 s and is removed.
        /// </summary>
        public static void NotUsedPopWithFadeAnimation(UINavigationController nc)
        {
            UIGraphics.BeginImageContext(nc.View.Frame.Size);
            nc.View.Layer.RenderInContext(UIGraphics.GetCurrentContext());
            var image = UIGraphics.GetImageFromCurrentImageContext();
            UIGraphics.EndImageContext();

            var fakeImageView = new UIImageView(image);
            fakeImageView.Frame = nc.View.Frame;

            var window = UIApplication.SharedApplication.KeyWindow;
            var rootViewController = window.RootViewController;
            rootViewController.View.AddSubview(fakeImageView);
            rootViewController.View.BringSubviewToFront(fakeImageView);

            nc.PopViewController(false);

            Task.Delay(350).ContinueWith(async t => InvokeOnMainThread(() => UIView.Animate(0.65, () => { fakeImageView.Alpha = 0; }, () => { fakeImageView.RemoveFromSuperview(); })));
        }

        public static void PopWithFadeAnimation(UINavigationController nc)
        {
            UIWindow window = UIApplication.SharedApplication.KeyWindow;
            // A full-window view in colour 21, 24, 53 covers the screen while the pop happens
            // unanimated; 300 ms later it is brought to the front and made transparent, and 800 ms
            // after that it is removed.
            UIView v = new UIView(window.Frame);
            v.BackgroundColor = UIColor.FromRGB(21, 24, 53);
            v.Alpha = 1.0f;
            window.AddSubview(v);
            Task.Delay(300).ContinueWith((t) => InvokeOnMainThread(() => { window.BringSubviewToFront(v); v.Alpha = 0.0f; Task.Delay(800).ContinueWith((t2) => InvokeOnMainThread(() => { v.RemoveFromSuperview(); })); }));
            nc.PopViewController(false);
        }

        public static void SetArrowButton(UIButton button, string title)
        {
            // Table styling comes first, then the arrow picture on top of it.
            SetTableButton(button, title);
            button.SetImage(UIImage.FromBundle("Seta"), UIControlState.Normal);
           
            if (NUIntToULong(Utils.uTarget) == AddressBook.GETLIVE || NUIntToULong(Utils.uTarget) == AddressBook.GETTEST)
            {
                button.AdjustsImageWhenHighlighted = false;
            }
            else
            {
                button.AdjustsImageWhenHighlighted = false;
            }
            button.ImageView.ContentMode = UIViewContentMode.ScaleAspectFit;

            // New Arrow new Height and x
            button.Frame = new CGRect(button.Frame.X, button.Frame.Y, button.Frame.Width, 44);
            // Height is forced to 44 and the image is pushed to the right by a left inset of width
            // minus 55 and a right inset of 20, so a 320-point button gets a left inset of 265.
            button.ImageEdgeInsets = new UIEdgeInsets(0, button.Frame.Width - 55, 0, 20);
        }

        public static void SetTableButton(UIButton button, string title)
        {
            button.Font = UIFont.FromName("Lato-Regular", 15);
            button.SetTitle(title, UIControlState.Normal);
           
            // Targets GETLIVE and GETTEST get colour 21, 24, 53 and right-aligned content; every
            // other target gets 101, 52, 120 and left alignment.
            if (NUIntToULong(Utils.uTarget) == AddressBook.GETLIVE || NUIntToULong(Utils.uTarget) == AddressBook.GETTEST)
            {
                button.SetTitleColor(UIColor.FromRGB(21, 24, 53), UIControlState.Normal);
                button.SetTitleColor(UIColor.FromRGB(21, 24, 53), UIControlState.Selected);
                button.ContentHorizontalAlignment = UIControlContentHorizontalAlignment.Right;
                button.SetTitleColor(UIColor.FromRGB(21, 24, 53), UIControlState.Highlighted);
                button.AdjustsImageWhenHighlighted = false;
            }
            else
            {
                button.SetTitleColor(UIColor.FromRGB(101, 52, 120), UIControlState.Normal);
                button.SetTitleColor(UIColor.FromRGB(101, 52, 120), UIControlState.Selected);
                button.ContentHorizontalAlignment = UIControlContentHorizontalAlignment.Left;
                button.SetTitleColor(UIColor.FromRGB(101, 52, 120), UIControlState.Highlighted);
                button.AdjustsImageWhenHighlighted = false;
            }
        }

        public static void ClearLoginInfo()
        {
			// Resets the token, user id, photo id and the processPoints flag.
			SetStorageBool ("processPoints", false);
            SetStorageString("token", null);
            SetStorageInt("user_id", 0);
            SetStorageString("userPhotoId", null);
        }

        /// <summary>
        /// Stops the web client, drops everything queued, and removes the picture recorded in
        /// mediaForCancel, if any, before clearing that field.
        /// </summary>
        public static void CancelImageDownload()
        {
            Console.WriteLine("canceling UIImage downloads");
            mWebClient.CancelAsync();
            downloadQueue.Clear();

            var m = mediaForCancel;
            if(m != null)
            {
                DeletePicture(m);
            }
            mediaForCancel = null;
        }

        private static void PrepareNextImageDownload()
        {
            // Only one queued download runs at a time; the running one calls this again when it
            // finishes.
            if (isCurrentlyDownloading)
                return;
            
            // Blocks the calling thread in 250 ms steps while items are queued and mediaForCancel
            // is set.
            while(downloadQueue.Count > 0 && mediaForCancel != null)
            {
                Task.Delay(250).SwallowException().GetAwaiter().GetResult();
            }

            string media;
            // An empty queue leaves media null, and nothing is downloaded.
            downloadQueue.TryDequeue(out media);


            if (media == null)
                return;
            isCurrentlyDownloading = true;
            
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            // The token source is stored under the media key, replacing any earlier one, so other
            // code can cancel this fetch through GetPictureSmallTasks.
            PlayMWSClient.Instance.GetPictureSmallTasks[media] = tokenSource;

            PlayMWSClient.Instance.GetPictureSmallAsync(media, token).WorkAndContinueOnMainThread((t) =>
                {
                    // Cancellation wins over any data: a cancelled fetch stores an empty pair even
                    // if bytes came back.
                    byte[] data = t.Result as byte[];

                    // If the task has been canceled, returning a null byte[] or not, I'll just set the picture to null
                    if (token.IsCancellationRequested)
                    {
Console.WriteLine($"image [{media}] is flagged for cancelation -- setting the local picture to an empty image...");
                        PlayMWSClient.Instance.Pictures[media] = new KeyValuePair<string, UIImage>();
                    }
                    // If it comes back as null but isn't canceled, I'll try again after a short delay
                    else if (data == null)
                    {
                        Console.WriteLine($"image [{media}] data was null, adding back to downloadQueue...");
                        // Null data puts the key back at the end of the queue, so it is tried
                        // again when its turn comes, with no limit on attempts.
                        downloadQueue.Enqueue(media);
                    }
                    // I got the image successfully -- use it locally and also save it to the temp folder
                    else
                    {
Console.WriteLine($"image [{media}] was downloaded");
                        NSData imgData = NSData.FromArray(data);
                        UIImage fetchedImage = UIImage.LoadFromData(imgData);
                        // A fetched picture is cached with a null key string;
                        // SaveImageInTempFolder may still refuse to write the file.
                        PlayMWSClient.Instance.Pictures[media] = new KeyValuePair<string, UIImage>(null, fetchedImage);
                        SaveImageInTempFolder(media, imgData);
                    }

                    // Once everything is done, I can remove it from PlayMWSClientInstance.GetPictureSmallTasks
                    PlayMWSClient.Instance.GetPictureSmallTasks.Remove(media);
                    // The flag is cleared before the 250 ms pause, so a call from elsewhere in
                    // that window can start the next item first.
                    isCurrentlyDownloading = false;

                    // And I'm going to yield a bit before moving on to the next image
                    Task.Delay(250).ContinueWith((task) =>
                    {
                        // Continues the chain, which ends when the queue is empty and the dequeue
                        // yields null.
                        PrepareNextImageDownload();
                    });
                });
        }
        
        /// <summary>
        /// Queues the media for the one-at-a-time loader and also fetches it directly, reporting
        /// only the direct result to updateUI; the queued fetch just fills the cache.
        /// </summary>
        public static void BeginDownloadingImage(string media, System.Func<DownloadImageResult, bool> updateUI, NSIndexPath indexPath = null)
        {
            // The first call starts a waiting item if none is running; the second, 10 ms after the
            // enqueue, lets this media start if the loader is then idle.
            PrepareNextImageDownload();
            downloadQueue.Enqueue(media);

            Task.Delay(10).ContinueWith(_ => PrepareNextImageDownload());
            

            CancellationTokenSource tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            // This token source replaces any one the queue stored under the same key.
            PlayMWSClient.Instance.GetPictureSmallTasks[media] = tokenSource;
            
            PlayMWSClient.Instance.GetPictureSmallAsync(media, token).WorkAndContinueOnMainThread((t) =>
                {
                    byte[] data = t.Result as byte[];

                    // Cache file path: the media key used as a file name in the user's Documents
                    // directory.
                    string tempPath = Path.Combine(NSSearchPath.GetDirectories(NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0], media);

                    UIImage fetchedImage = DefaultImage;

                    // On cancellation the picture comes, in order, from the memory cache, from the
                    // cached file (which is then put in memory), or from DefaultImage.
                    if (token.IsCancellationRequested)
                    {
						// About the only thing we can do here is set a default image to replace the placeholder
						if (PlayMWSClient.Instance.Pictures.ContainsKey(media) && PlayMWSClient.Instance.Pictures[media].Value != null)
                        {
                            fetchedImage = PlayMWSClient.Instance.Pictures[media].Value;
                            Console.WriteLine("image was flagged for cancelation -- using pre-existing image");
                        }
                        else if (File.Exists (tempPath))
                        {
                            var imgData = NSData.FromFile(tempPath);
                            fetchedImage = UIImage.LoadFromData(imgData);
                            PlayMWSClient.Instance.Pictures[media] = new KeyValuePair<string, UIImage>(null, fetchedImage);
                            Console.WriteLine("image was not cached -- image was using one saved in temp folder");
                        }
                        else
                        {
							Console.WriteLine("image was not cached -- setting to default image");
							PlayMWSClient.Instance.Pictures[media] = new KeyValuePair<string, UIImage>();
						}

                        // rowsToReload is sent only when a row was given; without one, the
                        // callback gets just the picture.
                        NSIndexPath[] rowsToReload = new NSIndexPath[1] { indexPath };

                        InvokeOnMainThread(() =>
                        {
                            if (indexPath != null)
                            {
                                updateUI?.Invoke(new DownloadImageResult { image = fetchedImage, rowsToReload = rowsToReload });
                            }
                            else
								updateUI?.Invoke(new DownloadImageResult { image = fetchedImage });
                        });
                    }
                    else if (data != null)
                    {
Console.WriteLine("got data from getPictureSmallTasks[media]");
                        var imgData = NSData.FromArray(data);

                        fetchedImage = UIImage.LoadFromData(imgData);
                        PlayMWSClient.Instance.Pictures[media] = new KeyValuePair<string, UIImage>(null, fetchedImage);

                        SaveImageInTempFolder(media, imgData);

                        NSIndexPath[] rowsToReload = new NSIndexPath[1] { indexPath };

                        InvokeOnMainThread(() =>
                        {
                            if (indexPath != null)
                            {
                                updateUI?.Invoke(new DownloadImageResult { image = fetchedImage, rowsToReload = rowsToReload });
                            }
                            else
                                updateUI?.Invoke(new DownloadImageResult { image = fetchedImage });
                        });
                    }
                    else
                    {
                        // Null data removes the picture via DeletePicture and reports DefaultImage
                        // after 500 ms, but only when both a row and a callback were given;
                        // otherwise no callback runs.
                        DeletePicture(media);
                        fetchedImage = DefaultImage;

						Task.Delay(500).ContinueWith((task) =>
						{
							if (indexPath != null)
							{
                                Console.WriteLine("if (indexPath != null)");
								if (updateUI == null)
									return;
                                Console.WriteLine("if (updateUI != null)");

								NSIndexPath[] rowsToReload = new NSIndexPath[1] { indexPath };

                                InvokeOnMainThread(() =>
								{
									updateUI?.Invoke(new DownloadImageResult { image = fetchedImage, rowsToReload = rowsToReload });
								});
							}
						});
                    }
                    
		            // The token entry is removed on every path once the result is handled.
		            PlayMWSClient.Instance.GetPictureSmallTasks.Remove(media);
                });
        }
        
        /// <summary>
        /// A null or empty url does nothing, leaving the image view as it is.
        /// </summary>
        public static void SetProfilePicture(string url, UIImageView profileImageView = null, System.Func<UIImage, UIImage> postProcess = null)
        {
			// if the photoId is null or empty, the user has never set a profile photo
			if (string.IsNullOrEmpty(url) == false)
			{
                // Defaults to ViewController.Instance.profileImageView.
                if (profileImageView == null)
				    profileImageView = ViewController.Instance.profileImageView;
                
                const string ProfileMedia = "profilePicture";
				CancellationTokenSource tokenSource = new CancellationTokenSource();
				CancellationToken token = tokenSource.Token;
				// All profile fetches share the fixed key "profilePicture", so a newer fetch
				// replaces the older one's token source.
				PlayMWSClient.Instance.GetPictureSmallTasks[ProfileMedia] = tokenSource;
                
                PlayMWSClient.Instance.GetPictureSmallAsync(url, token).WorkAndContinueOnMainThread((t) => {
                    string tempPath = Path.Combine(NSSearchPath.GetDirectories(NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0], url);

                    var fetchedImage = DefaultImage;
                    // A cancelled fetch shows DefaultImage, after postProcess, without touching
                    // the cache.
                    if (token.IsCancellationRequested)
                    {
                    }
                    else if (t.Result is byte[] data)
                    {
                        var imgData = NSData.FromArray(data);
                        fetchedImage = UIImage.LoadFromData(imgData);
                        PlayMWSClient.Instance.Pictures[ProfileMedia] = new KeyValuePair<string, UIImage>(null, fetchedImage);

                        // The memory cache uses the fixed key, while the file is named after the
                        // url.
                        SaveImageInTempFolder(url, imgData);
                    }
                    else if (File.Exists(tempPath))
                    {
                        // No data: falls back to the file saved earlier under this url.
                        var imgData = NSData.FromFile(tempPath);
                        fetchedImage = UIImage.LoadFromData(imgData);
                    }
                    else // delete the file from the cache folder
                    {
                        // Neither data nor file: the image is decoded from empty data, the memory
                        // entry is reset and the file removed.
                        NSData imgData = NSData.FromStream(Stream.Null);
                        fetchedImage = UIImage.LoadFromData(imgData);
                        PlayMWSClient.Instance.Pictures[ProfileMedia] = new KeyValuePair<string, UIImage>();

                        DeletePicture(url);
                    }

                    if(postProcess != null)
                    {
                        // postProcess runs on whichever picture was chosen, DefaultImage included.
                        fetchedImage = postProcess(fetchedImage);
                    }
                    
                    if(profileImageView != null)
                        profileImageView.Image = fetchedImage;
                });
			}
        }
		
        public static void SaveImageInTempFolder(string media, NSData imgData)
        {
            // Write object to temp
            string tempPath = Path.Combine(NSSearchPath.GetDirectories(NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0], media);
            NSError error;

            // First check if the data file I have is actually a picture
            UIImage tempFetchedImage = UIImage.LoadFromData(imgData);
            // Data that does not decode, or decodes to an image 20 points wide or less, is not
            // written, and any earlier copy is deleted. Example: a 16-point-wide image is
            // rejected.
            if (tempFetchedImage == null || tempFetchedImage.Size.Width <= 20f)
            {
                DeletePicture(media);
                return;
            }

            try
            {
                Console.WriteLine("outputing picture " + media + " to temp Path");
                // An atomic save writes to a temporary file and then replaces the target, so
                // readers never see a half-written file.
                NSData.FromArray(imgData.ToArray()).Save(tempPath, NSDataWritingOptions.Atomic, out error);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        
        public static void ShowAd()
		{
			UIAlertController actionSheetAlert = UIAlertController.Create("", "", UIAlertControllerStyle.ActionSheet);

            // GETLIVE and GETTEST build the same three actions; any other target uses the
            // test-labelled texts and a different address.
            if (PlayMWSClient.Instance.Target == AddressBook.GETLIVE)
            {
                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_SEE_FULL_MENU"), UIAlertActionStyle.Default, (obj) =>
                {
                    AnalyticsHelper.LogButtonPressed("ad-see-full-menu", "popup");
                    PlayMWSClient.Instance.OpenUrl("https://sia.game-portal.example/full");
                }));

                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_KEEP_SIMPLE_MENU"), UIAlertActionStyle.Default, (obj) =>
                {
                    AnalyticsHelper.LogButtonPressed("ad-keep-simple-menu", "popup");
                }));

                // The cancel action only closes the sheet.
                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_CLOSE"), UIAlertActionStyle.Cancel, (obj) =>
                {
                }));
            } else if (PlayMWSClient.Instance.Target == AddressBook.GETTEST)
            {
                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_SEE_FULL_MENU"), UIAlertActionStyle.Default, (obj) =>
                {
                    AnalyticsHelper.LogButtonPressed("ad-see-full-menu", "popup");
                    PlayMWSClient.Instance.OpenUrl("https://sia.game-portal.example/full");
                }));

                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_KEEP_SIMPLE_MENU"), UIAlertActionStyle.Default, (obj) =>
                {
                    AnalyticsHelper.LogButtonPressed("ad-keep-simple-menu", "popup");
                }));

                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_CLOSE"), UIAlertActionStyle.Cancel, (obj) =>
                {
                }));
            }
            else
            {
                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_SEE_FULL_MENU_TEST"), UIAlertActionStyle.Default, (obj) =>
                {
                    AnalyticsHelper.LogButtonPressed("ad-see-full-menu", "popup");
                    PlayMWSClient.Instance.OpenUrl("https://sit.game-portal.example/full");
                }));

                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_KEEP_SIMPLE_MENU_TEST"), UIAlertActionStyle.Default, (obj) =>
                {
                    AnalyticsHelper.LogButtonPressed("ad-keep-simple-menu", "popup");
                }));

                actionSheetAlert.AddAction(UIAlertAction.Create(ChessClient.Get("LKEY_CLOSE"), UIAlertActionStyle.Cancel, (obj) =>
                {
                }));
            }

            // Walks up to the topmost presented controller, since UIKit presents only from a
            // controller that is not already presenting another.
            var presentingController = UIApplication.SharedApplication.KeyWindow.RootViewController;

            while (presentingController.PresentedViewController != null)
                presentingController = presentingController.PresentedViewController;

            presentingController.PresentViewController(actionSheetAlert, true, null);
        }

        public static void ConsoleLog(string logMessage, object arg1 = null, object arg2 = null, object arg3 = null, object arg4 = null)
		{
            var message = logMessage;
            var args = new List<object>();

            // Null arguments are left out, so each later argument moves down to a lower
            // placeholder index.
            if (arg1 != null)
                args.Add(arg1);
            if (arg2 != null)
                args.Add(arg2);
            if (arg3 != null)
                args.Add(arg3);
            if (arg4 != null)
                args.Add(arg4);
            // Without arguments the message is plain text, so its braces are kept as they are.
            if (args.Count == 0)
                message = logMessage = logMessage.Replace("{", "{{").Replace("}", "}}");

            // Escaping example: "a{b}" becomes "a{{b}}", and each format call below turns it back
            // into "a{b}".
            var time = DateTime.Now.GetMasterLogTime();

// The console line puts a time stamp and the prefix ahead of the format string.
Console.WriteLine(time + "logMessage :" + logMessage, args.ToArray());
			
            // The same text is also queued on PlayMWSClient.LOGSQUEUE before ordenateLogs is
            // called, and then sent to MWLogger at Info level.
            PlayMWSClient.Instance.LOGSQUEUE.Enqueue(string.Format(message, args.ToArray()));

            PlayMWSClient.Instance.ordenateLogs();

            MWLogger.Instance.Info(string.Format(logMessage, args.ToArray()));
		}

        public static void ConsoleLog(object logMessage)
        {
            // Routes the object through a "{0}" format so braces in its text are not read as
            // placeholders; a null object leaves no argument, and the escaped format then logs the
            // literal "{0}".
            ConsoleLog("{0}", logMessage);
        }

        /// <summary>
        /// Same three outputs as ConsoleLog, but the console gets Console.Write, without a line
        /// break.
        /// </summary>
        public static void ConsoleLogWrite(string logMessage, object arg1 = null, object arg2 = null, object arg3 = null, object arg4 = null)
        {
            var message = logMessage;
            var args = new List<object>();

            if (arg1 != null)
                args.Add(arg1);
            if (arg2 != null)
                args.Add(arg2);
            if (arg3 != null)
                args.Add(arg3);
            if (arg4 != null)
                args.Add(arg4);
            // Without arguments the message is plain text, so its braces are kept as they are.
            if (args.Count == 0)
                message = logMessage = logMessage.Replace("{", "{{").Replace("}", "}}");

            var time = DateTime.Now.GetMasterLogTime();

Console.Write(time + "logMessage :" + logMessage, args.ToArray());

            PlayMWSClient.Instance.LOGSQUEUE.Enqueue(string.Format(message, args.ToArray()));

            PlayMWSClient.Instance.ordenateLogs();

            MWLogger.Instance.Info(string.Format(logMessage, args.ToArray()));
        }

        public static void ConsoleLogWrite(object logMessage)
        {
            ConsoleLogWrite("{0}", logMessage);
        }
	
		public static void UpdateUserEvent(string newEventStatus)
		{
			NSUserDefaults prefs = NSUserDefaults.StandardUserDefaults;
			// The event status is kept in user defaults under the key "ev".
			prefs.SetString(newEventStatus, "ev");
		}

        public static void AdjustHeight(UILabel label, NSLayoutConstraint constraint)
        {
            // A null label or text leaves the constraint untouched.
            if (label == null || label.Text == null)
            {
                return;
            }

            // Measures the label for the screen width minus 30, then scales the height by 2, 1.7
            // or 1.3 depending on how the text begins or whether it contains "conta".
            CGSize size = label.SizeThatFits(new CGSize(UIScreen.MainScreen.Bounds.Width - 30, 20));
            if (label.Text.StartsWith("Yeah! Now you can play with") || label.Text.StartsWith("I noticed you unlocked") || label.Text.StartsWith("Unlock "))
            {
                size.Height *= 2;
            }
            else if (label.Text.StartsWith("Pronto! Agora seu ") || label.Text.StartsWith("Boa! Agora você pode jogar") || label.Text.StartsWith("Boa! Notei que você desbloqueou")
                 || label.Text.StartsWith("Incrível! Agora você pode subir suas partidas em ") || label.Text.StartsWith("I noticed you did Daily Tasks") || label.Text.StartsWith("Boa! Notei que você"))
            {
                size.Height *= 1.7f;
            }
            else if (label.Text.Contains("conta"))
            {
                size.Height *= 1.7f;
            }
            else
            {
                size.Height *= 1.3f;
            }
            
            // The constant is height times width divided by 20. Example: a 300 by 20 fit with
            // factor 1.3 gives 26 × 300 / 20 = 390.
            constraint.Constant = size.Height * size.Width / 20;
            // The constraint is switched on whatever its previous state.
            constraint.Active = true;
            label.UpdateConstraints();
        }
		
		public static void overrideSoundSwitch()
		{
		    NSError error;
		    NSError modeError;
		    NSError portError;
		    var session = AVAudioSession.SharedInstance();
		    // The Playback category plays sound even with the ring/silent switch set to silent,
		    // and output is forced to the speaker.
		    session.SetCategory (AVAudioSession.CategoryPlayback, out error);
		    session.SetMode(AVAudioSession.ModeDefault, out modeError);
		    session.OverrideOutputAudioPort(AVAudioSessionPortOverride.Speaker, out portError);
		}
		
		public static void respectSoundSwitch()
		{
            NSError error;
            NSError modeError;
            NSError portError;
            var session = AVAudioSession.SharedInstance();
            // The Ambient category is silenced by the ring/silent switch, and the speaker override
            // is cleared.
            session.SetCategory(AVAudioSession.CategoryAmbient, out error);
            session.SetMode(AVAudioSession.ModeDefault, out modeError);
            session.OverrideOutputAudioPort(AVAudioSessionPortOverride.None, out portError);
		}
    }
}
