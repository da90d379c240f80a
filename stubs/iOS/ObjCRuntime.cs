// Stand-in for Xamarin.iOS's ObjCRuntime namespace.
using System;

namespace ObjCRuntime
{
	[AttributeUsage (AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type t)
		{
		}
	}

	public partial class Selector
	{
		public Selector (string name)
		{
			Name = name;
		}

		public string Name { get; }

		/// <summary>
		/// Runs the method target exports under this name; as on the phone, an unknown selector ends the app.
		/// </summary>
		internal void Send (object target, object argument)
		{
			for (var t = target.GetType (); t != null; t = t.BaseType)
				foreach (var m in t.GetMethods (System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if (System.Reflection.CustomAttributeExtensions.GetCustomAttribute<Foundation.ExportAttribute> (m)?.Selector == Name) {
						m.Invoke (target, System.Reflection.BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? new object[0] : new[] { argument }, null);
						return;
					}
			throw new InvalidOperationException ("unrecognized selector sent to instance: " + Name);
		}
	}

	public struct BlockLiteral
	{
	}
}
