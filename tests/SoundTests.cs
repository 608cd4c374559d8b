/*
 * Checks SoundPoolManager's background music and instant loop after the start to the village. The
 * options are set either through its own switches or stored in GlobalOptions before the start. Bgm
 * reads the private bgm_ object by reflection and returns its audio source, or null when no music
 * object was made; OptionsTests uses it too.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// SoundPoolManager's music and looped sounds as the options set them, from the program's start.
/// LoopSound and SoundPlayer are BehaviourFrameTests'; one-shots leave nothing the engine stand-in keeps.
/// </summary>
public class SoundTests : EngineTestBase
{
	internal static AudioSource Bgm()
	{
		// If the field is not found, GetField returns null and the GetValue call throws.
		GameObject bgm = (GameObject)typeof(SoundPoolManager).GetField("bgm_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SoundPoolManager.instance);
		return bgm == null ? null : bgm.audio;
	}

	[Fact]
	public void MusicFollowsTheMusicSwitchAndPause()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			SoundPoolManager sound = SoundPoolManager.instance;
			Assert.True(Bgm().isPlaying);

			sound.PauseBgm(true);
			// Pausing only drops the volume to 0 and raises it back to 1; the music keeps playing.
			Assert.Equal(0f, Bgm().volume);
			sound.PauseBgm(false);
			Assert.Equal(1f, Bgm().volume);

			sound.SetMusicOn(false);
			Assert.False(Bgm().isPlaying);
			// PlayBGM while music is switched off does not start it.
			sound.PlayBGM();
			Assert.False(Bgm().isPlaying);
			sound.SetMusicOn(true);
			Assert.True(Bgm().isPlaying);
		}
	}

	[Fact]
	public void MusicAndSoundsStoredOffStayOffThroughTheStart()
	{
		using (StandInServer server = new StandInServer())
		{
			GlobalOptions.SetMusicOption(false);
			GlobalOptions.SetSoundsOption(false);
			StartToVillage(server);
			SoundPoolManager sound = SoundPoolManager.instance;

			// With music stored off, the start never makes the music object, so Bgm returns null.
			Assert.Null(Bgm());
			sound.StartInstantLoop("Water");
			// With sounds stored off, the loop does not play until SetSoundsOn(true).
			Assert.False(sound.instantLoop.isPlaying);

			sound.SetSoundsOn(true);
			sound.StartInstantLoop("Water");
			Assert.True(sound.instantLoop.isPlaying);
			Assert.Equal("Water", sound.instantLoop.clip.name);
			sound.StopInstantLoop();
			Assert.False(sound.instantLoop.isPlaying);
		}
	}
}
