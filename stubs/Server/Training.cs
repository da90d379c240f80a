// Stand-in for the game server's training-video calls: the collection of a store country (seeded goals, items and trainer), blank thumbnails and trainer images it makes, and a licence server that always refuses.
using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Training
	{
		public static void MapTraining (this WebApplication app)
		{
			var seed = JsonDocument.Parse (SeedFile.Text).RootElement.GetProperty ("training");
			app.MapGet ("/collectionvideos", (HttpRequest request) => Results.Text (seed.GetRawText ().Replace ("{server}", request.Scheme + "://" + request.Host), "application/json"));
			app.MapGet ("/media/{id}/thumb", (string id) => Results.Bytes (BlankPng (160, 90), "image/png"));
			app.MapGet ("/trainers/{name}", (string name) => Results.Bytes (BlankPng (240, 240), "image/png"));
			app.MapPost ("/licence", () => Results.StatusCode (403));
		}

		/// <summary>
		/// A white PNG of the size asked for.
		/// </summary>
		static byte[] BlankPng (int width, int height)
		{
			var png = new MemoryStream ();
			png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new MemoryStream ();
			header.Write (BigEndian (width));
			header.Write (BigEndian (height));
			header.Write (new byte[] { 8, 0, 0, 0, 0 });
			Chunk (png, "IHDR", header.ToArray ());
			var pixels = new MemoryStream ();
			using (var z = new ZLibStream (pixels, CompressionLevel.Optimal, true))
				for (int y = 0; y < height; y++) {
					z.WriteByte (0);
					for (int x = 0; x < width; x++)
						z.WriteByte (255);
				}
			Chunk (png, "IDAT", pixels.ToArray ());
			Chunk (png, "IEND", new byte[0]);
			return png.ToArray ();
		}

		static void Chunk (Stream png, string type, byte[] data)
		{
			png.Write (BigEndian (data.Length));
			var typed = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes (type).CopyTo (typed, 0);
			data.CopyTo (typed, 4);
			png.Write (typed);
			png.Write (BigEndian ((int)Crc32 (typed)));
		}

		static uint Crc32 (byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (var b in data) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return ~crc;
		}

		static byte[] BigEndian (int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
	}
}
