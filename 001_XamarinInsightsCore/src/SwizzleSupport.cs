/*
 * Objective-C runtime calls for replacing a method's implementation: look up the instance method
 * for a class and selector, read its current implementation, build an implementation from a block,
 * and install it.
 */
using System;
using System.Runtime.InteropServices;
using ObjCRuntime;

namespace Xamarin.InsightsCore
{
	internal static class SwizzleSupport
	{
		[DllImport("/usr/lib/libobjc.dylib")]
		public static extern nint class_getInstanceMethod(nint classHandle, nint selector);

		[DllImport("/usr/lib/libobjc.dylib")]
		public static extern nint method_getImplementation(nint method);

		[DllImport("/usr/lib/libobjc.dylib")]
		public static extern nint imp_implementationWithBlock(ref BlockLiteral block);

		[DllImport("/usr/lib/libobjc.dylib")]
		public static extern void method_setImplementation(nint method, nint imp);
	}
}
