namespace IXTADOR.IxneLio.iOS
{
	/// <summary>How the app was started: normally, or to have the engine analyse a position.</summary>
	public enum StartupMode
	{
		Normal,
		TestCurrentPosition
	}
}
