namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// An event the signed-in member has joined.
	/// </summary>
	public class UserEvent : Event
	{
	}
}
