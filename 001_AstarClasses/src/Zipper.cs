/*
 * Converts strings to and from a length-prefixed compressed layout: a 4-byte little-endian count
 * followed by a BZip2 or GZip stream from SharpZipLib. The zip methods write the count with
 * BinaryWriter, compress the text as ASCII and Base64-encode the whole buffer. The unzip methods
 * read the count back, decompress through ReadUncompressed, and decode BZip2 output as ASCII and
 * GZip output as UTF-8. NetworkHandler passes raw compressed response bytes to
 * UnzipString_GZip(byte[]).
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;
using System.Text;
using UnityEngine;

[Serializable]
public struct Zipper {
    /// <summary>
    /// Reads up to uncompSize bytes in 4096-byte chunks and stops early at end of stream, so a
    /// short stream yields fewer bytes; for example, 10000 reads as 4096, 4096 and 1808. A negative
    /// count throws.
    /// </summary>
    private static byte[] ReadUncompressed(Stream source, int uncompSize)
    {
        if (uncompSize < 0)
            throw new InvalidDataException("Invalid uncompressed size: " + uncompSize);
        using (MemoryStream output = new MemoryStream())
        {
            byte[] chunk = new byte[4096];
            int remaining = uncompSize;
            while (remaining > 0)
            {
                int read = source.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                if (read <= 0)
                    break;
                output.Write(chunk, 0, read);
                remaining -= read;
            }
            return output.ToArray();
        }
    }

    public static string ZipString_GZip(string sBuffer)
    {
        MemoryStream mStream = null;
        ICSharpCode.SharpZipLib.GZip.GZipOutputStream zStream = null;
        string results;
        try
        {
            mStream = new MemoryStream();
            // The prefix counts characters; ASCII encoding gives one byte per character, so it
            // equals the number of bytes compressed.
            int uncompSize = sBuffer.Length;
            using (BinaryWriter writer =
              new BinaryWriter(mStream, Encoding.ASCII))
            {
                writer.Write(uncompSize);
                zStream = new ICSharpCode.SharpZipLib.GZip.GZipOutputStream(mStream);
                zStream.Write(Encoding.ASCII.GetBytes(sBuffer), 0, sBuffer.Length);
                // Closing the compressor flushes its trailer into mStream before ToArray, and
                // MemoryStream.ToArray still works after the stream is closed.
                zStream.Close();

                results = Convert.ToBase64String(mStream.ToArray());
                mStream.Close();
                writer.Close();
            }
        }
        finally
        {
            if (zStream != null)
                zStream.Dispose();
            if (mStream != null)
                mStream.Dispose();
        }
        // Return the results.
        return results;
    }

    /// <summary>
    /// Same layout as ZipString_GZip, but with a BZip2 body.
    /// </summary>
    public static string ZipString(string sBuffer)
    {
        MemoryStream mStream = null;
        BZip2OutputStream zStream = null;
        string results;
        try
        {
            mStream = new MemoryStream();
            int uncompSize = sBuffer.Length;
            using (BinaryWriter writer =
              new BinaryWriter(mStream, Encoding.ASCII))
            {
                writer.Write(uncompSize);
                zStream = new BZip2OutputStream(mStream);
                zStream.Write(Encoding.ASCII.GetBytes(sBuffer), 0, sBuffer.Length);
                zStream.Close();

                results = Convert.ToBase64String(mStream.ToArray());
                mStream.Close();
                writer.Close();
            }
        }
        finally
        {
            if (zStream != null)
                zStream.Dispose();
            if (mStream != null)
                mStream.Dispose();
        }
        // Return the results.
        return results;
    }

    /// <summary>
    /// Base64 entry points that accept the output of the zip methods.
    /// </summary>
    public static string UnzipString(string compbytes)
    {
        byte[] compdata = Convert.FromBase64String(compbytes);
        return UnzipString(compdata);
    }
    public static string UnzipString_GZip(string compbytes)
    {
        byte[] compdata = Convert.FromBase64String(compbytes);
        return UnzipString_GZip(compdata);
    }


    public static string UnzipString(byte[] compbytes)
    {
        string results;
        MemoryStream mStream = null;
        BZip2InputStream zStream = null;
        try
        {
            mStream = new MemoryStream(compbytes);
            using (BinaryReader reader =
              new BinaryReader(mStream, Encoding.ASCII))
            {

                // The count is read before mStream is wrapped, so the decompressor starts just
                // after the 4-byte prefix.
                int uncompSize = reader.ReadInt32();
                zStream = new BZip2InputStream(mStream);
                byte[] uncompBuffer = ReadUncompressed(zStream, uncompSize);
                zStream.Close();
                mStream.Close();
                results = Encoding.ASCII.GetString(uncompBuffer);
                reader.Close();
            }
        }
        finally
        {
            if (zStream != null)
                zStream.Dispose();
            if (mStream != null)
                mStream.Dispose();
        }
        // Return the results.
        return results;
    }

    public static string UnzipString_GZip(byte[] compbytes)
    {
        string results;
        MemoryStream mStream = null;
        ICSharpCode.SharpZipLib.GZip.GZipInputStream zStream = null;
        try
        {
            mStream = new MemoryStream(compbytes);
            Debug.Log("byte : " + mStream.Length);
            using (BinaryReader reader =
              new BinaryReader(mStream, Encoding.ASCII))
            {

                int uncompSize = reader.ReadInt32();
                zStream = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(mStream);
                Debug.Log("size : " + uncompSize);
                byte[] uncompBuffer = ReadUncompressed(zStream, uncompSize);
                zStream.Close();
                mStream.Close();
                // Decoded as UTF-8, unlike the ASCII of the BZip2 path. For a multi-byte body, the
                // prefix must count bytes, because ReadUncompressed stops there.
                results = Encoding.UTF8.GetString(uncompBuffer);
                reader.Close();
            }
        }
        finally
        {
            if (zStream != null)
                zStream.Dispose();
            if (mStream != null)
                mStream.Dispose();
        }
        // Return the results.
        return results;
    }
}
