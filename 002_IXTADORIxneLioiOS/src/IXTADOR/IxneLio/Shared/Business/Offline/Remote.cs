using System.Collections.Generic;
using Xamarin;

namespace IXTADOR.IxneLio.Shared.Business.Offline
{
	/// <summary>Sends what the user does to the telemetry service.</summary>
	public class Remote
	{
		public void Track (TrackEvent trackEvent) => Insights.Track (trackEvent.Name, trackEvent.Data);
	}

	public class TrackEvent
	{
		public TrackEvent (string name, params string[] keysAndValues)
		{
			Name = name;
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
				Data[keysAndValues[i]] = keysAndValues[i + 1];
		}

		public string Name { get; }

		public Dictionary<string, string> Data { get; } = new Dictionary<string, string> ();
	}

	public class GameplayingEvent : TrackEvent
	{
		public GameplayingEvent (int level) : base ("gameplaying", "level", level.ToString ())
		{
		}
	}

	public class ReplayEvent : TrackEvent
	{
		public ReplayEvent (int historyMemoryLevel, string code) : base ("replay", "historyMemoryLevel", historyMemoryLevel.ToString (), "code", code)
		{
		}
	}

	public class GALogEvent : TrackEvent
	{
		public GALogEvent (string name, string label) : base (name, "label", label)
		{
		}
	}

	public class MenuEvent : TrackEvent
	{
		public MenuEvent (string action) : base ("menu", "action", action)
		{
		}
	}

	public class CategoryActionEvent : TrackEvent
	{
		public CategoryActionEvent (string category, string action) : base (category, "action", action)
		{
		}
	}

	public static class CommunicationKeys
	{
		public const string ACTION_SHARELEVEL = "sharelevel";
	}
}
