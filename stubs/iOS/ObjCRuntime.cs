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
	}

	public struct BlockLiteral
	{
	}
}
