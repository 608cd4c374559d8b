using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty engine stand-in and runs frames as the engine would.</summary>
public abstract class EngineTestBase : IDisposable
{
	protected EngineTestBase()
	{
		Runtime.Reset();
		PlayerPrefs.DeleteAll();
	}

	public void Dispose() { Runtime.Reset(); }

	protected static void Frames(int count, float deltaTime = 1f / 30f)
	{
		for (int i = 0; i < count; i++) Runtime.Frame(deltaTime);
	}

	protected static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds * 30f) + 1); }

	/// <summary>Runs frames as the host does (scenes the code loads get their root scripts) until done, or until the wall-clock limit.</summary>
	protected static bool Until(Func<bool> done, double wallSeconds = 30)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > wallSeconds) return false;
			Host.Step();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}
}
