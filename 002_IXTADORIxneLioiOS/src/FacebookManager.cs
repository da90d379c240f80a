/*
 * Signs a user in with Facebook, then with the app's own backend, and merges both outcomes into
 * one LoginResult3rdParty. The Facebook login UI is shown from the topmost view controller, its
 * access token goes to UserService, and cancellation is checked after each await.
 */
using System;
using Facebook.CoreKit;
using Facebook.LoginKit;
using System.Threading.Tasks;
using System.Threading;
using UIKit;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
namespace IXTADOR.IxneLio.iOS
{
    public static class FacebookManager
    {
        /// <summary>
        /// Only these read permissions are requested, so the login cannot grant publishing rights.
        /// </summary>
        static readonly string[] readPermissions = {
            "email", "public_profile"
        };

        public static async Task<LoginResult3rdParty> AuthenticateFacebookUser(LoginManager loginManager, CancellationToken cancellationToken)
        {
            var controller = UIApplication.SharedApplication.KeyWindow.RootViewController;
            // Goes only one level up the presentation chain. If the root is presenting a
            // controller, login is shown from that one, because a controller that is already
            // presenting cannot present another.
            if (controller.PresentedViewController != null)
                controller = controller.PresentedViewController;


            LoginManagerLoginResult result = await loginManager.LogInWithReadPermissionsAsync(readPermissions, controller);

            // The Facebook login itself is not cancelled. The token is only checked once the login
            // returns, so a cancelled caller gets OperationCanceledException before the backend
            // call is made.
            cancellationToken.ThrowIfCancellationRequested();

            // A null result, a null token or an empty token string all give an unsuccessful result
            // with no external id or email.
            if (string.IsNullOrEmpty(result?.Token?.TokenString))
                return new LoginResult3rdParty(false); // those requests should always return a token

            UserService userService = Shared.ResolverUIApp.Resolve<UserService>();
            FacebookLoginResult fbLoginResult = await userService.LoginWithFacebookAsync(result.Token.TokenString); // Use user service to login

            cancellationToken.ThrowIfCancellationRequested();

            return new LoginResult3rdParty(fbLoginResult.IsSuccessful, fbLoginResult.ExternalId, fbLoginResult.Email, fbLoginResult.ProfilePictureUrl);
        }
    }
}
