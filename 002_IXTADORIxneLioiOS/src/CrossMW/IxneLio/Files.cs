/*
 * Reads an entire file at the given path into a byte array.
 */
using System.IO;

namespace CrossMW.IxneLio
{
	public static class Files
	{
		public static byte[] get_file_data (string path) => File.ReadAllBytes (path);
	}
}
