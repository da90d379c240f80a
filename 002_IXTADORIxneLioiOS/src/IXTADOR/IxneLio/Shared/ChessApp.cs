/*
 * Keeps one instance per requested type, created on the first request with its parameterless
 * constructor. It also holds a stored email string.
 */
using System;
using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared
{
	/// <summary>Hands out one shared instance of each service.</summary>
	public static class ChessApp
	{
		public static string MyEmail { get; set; }

		static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

		public static T GetInstance<T>() where T : new()
		{
			// The lock keeps two threads from creating two instances of the same type at once.
			lock (instances)
			{
				if (!instances.TryGetValue(typeof(T), out var instance))
					instances[typeof(T)] = instance = new T();
				return (T)instance;
			}
		}
	}
}
