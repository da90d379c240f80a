namespace IXTADOR.IxneLio.Shared.Business
{
	public enum UserState
	{
		LoggedOut,
		LoggedInAsNormalUser,
		LoggedInAsRegularUser,
	}

	public static class UserStateManager
	{
		public static UserState State { get; private set; }

		/// <summary>
		/// A logged-in state starts the session of the identity just logged in.
		/// </summary>
		public static void UpdateUserState (UserState state)
		{
			State = state;
			if (state != UserState.LoggedOut)
				Session.SuccessfullLogin ();
		}
	}
}
