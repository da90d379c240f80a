using System.Linq;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.iOS.BIA
{
	/// <summary>
	/// Sends each business-intelligence event to the server as it is added.
	/// </summary>
	public class EventManagerSingleton
	{
		public static EventManagerSingleton Instance { get; } = new EventManagerSingleton ();

		public void Add (AIAppEvent appEvent)
		{
			var attributes = appEvent.Attributes.Keys.ToDictionary (k => k.ToString (), k => appEvent.Attributes[k]?.ToString ());
			Task.Run (() => ServerClient.PostAsync<object> ("bi/events", new { appEvent.EventType, Attributes = attributes }));
		}
	}
}
