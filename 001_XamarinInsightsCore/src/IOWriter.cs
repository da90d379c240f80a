using System.IO;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal static class IOWriter
	{
		/// <summary>
		/// Uncompressed unless the caller asks otherwise.
		/// </summary>
		public static void WriteDiskImage(string fileName, string stringToWrite, CompressionMode compressionMode = CompressionMode.Uncompressed)
		{
		}

		/// <summary>
		/// Writes content to the stream using the given compression type.
		/// </summary>
		internal static void WriteStringToStream(Stream stream, string content, CompressionType compressionType)
		{
		}

		internal static void WriteByteArrayToStream(Stream stream, byte[] content, CompressionType compressionType)
		{
		}
	}
}
