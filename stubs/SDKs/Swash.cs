// Stand-in for the Swash messaging SDK (Swash.Messaging.iOS): a messenger that hands each message sent with a token to the actions registered for it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Swash.Messaging.iOS
{
	public class Messenger
	{
		public static Messenger Default { get; } = new Messenger ();

		readonly List<(object Recipient, object Token, Type Type, Delegate Action)> registrations = new List<(object, object, Type, Delegate)> ();

		public void Register<T> (object recipient, object token, Action<T> action) => registrations.Add ((recipient, token, typeof (T), action));

		public void Unregister<T> (object recipient, object token) => registrations.RemoveAll (r => r.Recipient == recipient && Equals (r.Token, token) && r.Type == typeof (T));

		public void Send<T> (T message, object token)
		{
			foreach (var r in registrations.Where (r => Equals (r.Token, token) && r.Type == typeof (T)).ToList ())
				((Action<T>)r.Action) (message);
		}
	}
}
