/*
 * Checks that Zipper's BZip2 and GZip string helpers give back the original text, and that
 * unpacking rejects data whose first four bytes hold a negative number.
 */
using System;
using Xunit;

public class ZipperTests
{
	const string Text = "{\"result\":0,\"list\":[1,2,3],\"msg\":\"village packet village packet village packet\"}";

	[Fact]
	public void BZip2StringRoundTrips()
	{
		string packed = Zipper.ZipString(Text);
		Assert.NotEqual(Text, packed);
		Assert.Equal(Text, Zipper.UnzipString(packed));
	}

	[Fact]
	public void GZipStringRoundTrips()
	{
		Assert.Equal(Text, Zipper.UnzipString_GZip(Zipper.ZipString_GZip(Text)));
	}

	[Fact]
	public void NegativeStoredSizeIsRefused()
	{
		byte[] packed = Convert.FromBase64String(Zipper.ZipString(Text));
		// Overwrites the first four bytes with -5, written in the platform's byte order.
		BitConverter.GetBytes(-5).CopyTo(packed, 0);
		Assert.Throws<System.IO.InvalidDataException>(() => Zipper.UnzipString(packed));
	}
}
