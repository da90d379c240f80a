/*
 * Process-wide publish and subscribe for two internal events, keyed by event; listeners run
 * synchronously on the thread that fires the event.
 */
using System.Collections.Generic;

namespace Xamarin.InsightsCore
{
	internal enum MessageBusEvent
	{
		SendDeviceInfo,
		NetworkActive
	}

	internal static class MessageBus
	{
		private static Dictionary<MessageBusEvent, HashSet<Listener>> eventStorage = 
			new Dictionary<MessageBusEvent, HashSet<Listener>>();

		public delegate void Listener(MessageBusEvent eventName, object extraData);

		public static void AddListener(MessageBusEvent eventName, Listener listener)
		{
			HashSet<Listener> listeners;
			if (!eventStorage.TryGetValue(eventName, out listeners))
				eventStorage[eventName] = listeners = new HashSet<Listener>();
			// Adding the same delegate twice keeps one copy.
			listeners.Add(listener);
		}

		public static void FireEvent(MessageBusEvent eventName, object extraData)
		{
			HashSet<Listener> listeners;
			// Iterates a copy, so a listener may add listeners while the event fires; an exception
			// from a listener stops the rest, and the order follows the HashSet.
			if (eventStorage.TryGetValue(eventName, out listeners))
				foreach (var listener in new List<Listener>(listeners))
					listener(eventName, extraData);
		}

		public static void FireEvent(MessageBusEvent eventName)
		{
			FireEvent(eventName, null);
		}
	}
}
