// Stand-in for the iOS native libraries the app names: "__Internal" and the system dylibs go to the stand-in libraries beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace IOSHost
{
	static class NativeLibraries
	{
		static readonly Dictionary<string, string> map = new Dictionary<string, string> {
			{ "__Internal", "libEngine.so" },
			{ "/usr/lib/libSystem.dylib", "libSystemStandIn.so" },
			{ "/usr/lib/libc.dylib", "libSystemStandIn.so" },
			{ "/usr/lib/libobjc.dylib", "libSystemStandIn.so" },
		};

		public static void Register ()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => Resolve (e.LoadedAssembly);
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ())
				Resolve (asm);
		}

		static void Resolve (Assembly asm)
		{
			if (asm.IsDynamic || asm.GetName ().Name.StartsWith ("System"))
				return;
			try {
				NativeLibrary.SetDllImportResolver (asm, (name, assembly, path) => {
					if (map.TryGetValue (name, out var file))
						return NativeLibrary.Load (Path.Combine (AppContext.BaseDirectory, file));
					return IntPtr.Zero;
				});
			} catch (InvalidOperationException) {
			}
		}
	}
}
