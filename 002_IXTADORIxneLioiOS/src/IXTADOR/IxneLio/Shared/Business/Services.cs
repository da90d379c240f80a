using System;
using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// The app's services: those registered at start, and one instance of any other class asked for.
	/// </summary>
	public static class Services
	{
		static readonly Dictionary<Type, object> services = new Dictionary<Type, object> ();

		public static void Register<T> (T service) where T : class
		{
			lock (services)
				services[typeof (T)] = service;
		}

		public static T GetService<T> () where T : class
		{
			lock (services) {
				if (!services.TryGetValue (typeof (T), out var service))
					services[typeof (T)] = service = Activator.CreateInstance<T> ();
				return (T)service;
			}
		}
	}
}
