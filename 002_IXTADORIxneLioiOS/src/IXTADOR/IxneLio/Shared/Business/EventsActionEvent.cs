namespace IXTADOR.IxneLio.Shared.Business
{
	public class EventsActionEvent
	{
		public EventsActionEvent (string category, string action)
		{
			Category = category;
			Action = action;
		}

		public string Category { get; }

		public string Action { get; }
	}

	public class EventsJoinActionEvent
	{
		public EventsJoinActionEvent (string category, string eventName)
		{
			Category = category;
			EventName = eventName;
		}

		public string Category { get; }

		public string EventName { get; }
	}
}
