using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// PacketHelper's parse of a reply and CsvTest's line-per-frame log. Zipper's round trips are ZipperTests'; the zipped
/// reply path of NetworkHandler is taken by EventTests' ReqGetEventInfo.
/// </summary>
public class DataUtilityTests : EngineTestBase
{
	[Fact]
	public void BrokenOrEmptyReplyParsesToNoBundle()
	{
		Assert.Null(PacketHelper.ParsePacketBundle("{\"seed\":{\"cid\":"));
		Assert.Null(PacketHelper.ParsePacketBundle(string.Empty));
		Assert.Equal(7, PacketHelper.ParsePacketBundle("{\"seed\":{\"cid\":7}}").seed.cid);
	}

	[Fact]
	public void CsvFileIsLoggedOneLinePerFrame()
	{
		string file = Path.Combine(Application.dataPath, "csvtest_sample.csv");
		File.WriteAllText(file, "ID,Name\n1001,Carrot\n");
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			new GameObject("CsvTest").AddComponent<CsvTest>().filename = "csvtest_sample.csv";
			Frames(1);
			Assert.Contains("ID,Name", log.ToString());
			Assert.DoesNotContain("1001,Carrot", log.ToString());
			Frames(1);
			Assert.Contains("1001,Carrot", log.ToString());
		}
		finally
		{
			Console.SetOut(console);
			File.Delete(file);
		}
	}
}
