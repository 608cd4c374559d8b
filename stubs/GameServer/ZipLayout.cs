// Stand-in for the game server's side of the client's Zipper layout (Zipper.ZipString_GZip / UnzipString_GZip): a 4-byte little-endian length, then a GZip stream of the text, sent as raw bytes.
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// The length is the UTF-8 byte count, which is what UnzipString_GZip reads before it decodes
/// the bytes as UTF-8 (for ASCII text it equals the character count ZipString_GZip writes).
/// </summary>
public static class ZipLayout
{
	public static byte[] Zip(string text)
	{
		byte[] raw = Encoding.UTF8.GetBytes(text);
		using (MemoryStream output = new MemoryStream())
		{
			byte[] length = new byte[4];
			BinaryPrimitives.WriteInt32LittleEndian(length, raw.Length);
			output.Write(length, 0, length.Length);
			using (GZipStream gzip = new GZipStream(output, CompressionLevel.Optimal, true))
			{
				gzip.Write(raw, 0, raw.Length);
			}
			return output.ToArray();
		}
	}
}
