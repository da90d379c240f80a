/*
 * Writes strings or bytes to a platform file or to any stream as UTF-8, GZip-compressing only when
 * asked and when the platform supports it; otherwise the bytes go out as they are.
 */
using System.IO;
using System.Text;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal static class IOWriter
	{
		public static void WriteDiskImage(string fileName, string stringToWrite, CompressionMode compressionMode = CompressionMode.Uncompressed)
		{
			using (var stream = Device.platformServices.GetFileWriteStream(fileName))
				WriteStringToStream(stream, stringToWrite, compressionMode == CompressionMode.Compress ? CompressionType.GZip : CompressionType.None);
		}

		internal static void WriteStringToStream(Stream stream, string content, CompressionType compressionType)
		{
			WriteByteArrayToStream(stream, Encoding.UTF8.GetBytes(content), compressionType);
		}

		internal static void WriteByteArrayToStream(Stream stream, byte[] content, CompressionType compressionType)
		{
			// A GZip request on a platform without compression silently falls back to raw bytes,
			// so callers that label the data must test CompressionHandler.IsSupported too, as
			// WebPoster45 does.
			if (compressionType != CompressionType.GZip || !CompressionHandler.IsSupported)
			{
				stream.Write(content, 0, content.Length);
				return;
			}
			// Disposing the compressing stream finishes the compressed output before the method
			// returns.
			using (var compressed = Device.platformServices.GetCompressedStream(stream, CompressionMode.Compress))
				compressed.Write(content, 0, content.Length);
		}
	}
}
