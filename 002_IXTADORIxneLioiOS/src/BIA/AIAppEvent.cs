/*
 * Pairs an event type string with its attributes, both read-only.
 */
using Foundation;

namespace IXTADOR.IxneLio.iOS.BIA
{
	public class AIAppEvent
	{
		public const string UserEngage = "UserEngage";

		public AIAppEvent (string eventType, NSDictionary attributes)
		{
			EventType = eventType;
			Attributes = attributes;
		}

		public string EventType { get; }

		public NSDictionary Attributes { get; }
	}
}
