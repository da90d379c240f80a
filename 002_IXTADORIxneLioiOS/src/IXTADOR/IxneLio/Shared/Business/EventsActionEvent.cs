/*
 * Two tracking events that file a category with one named value: the action, or the event's name.
 */
using IXTADOR.IxneLio.Shared.Business.Offline;

namespace IXTADOR.IxneLio.Shared.Business
{
	public class EventsActionEvent : TrackEvent
	{
		public EventsActionEvent (string category, string action) : base (category, "action", action)
		{
		}
	}

	public class EventsJoinActionEvent : TrackEvent
	{
		public EventsJoinActionEvent (string category, string eventName) : base (category, "event", eventName)
		{
		}
	}
}
