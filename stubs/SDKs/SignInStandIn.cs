// Stand-in control shared by the Facebook, Google and Twitter sign-in stand-ins: SIGNIN_STANDIN=cancel or =fail, else they succeed.
using System;

static class SignInStandIn
{
	public static string Outcome => Environment.GetEnvironmentVariable ("SIGNIN_STANDIN");
}
