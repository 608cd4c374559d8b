/*
 * Each test builds its objects by hand, advances time with Frames or Seconds from EngineTestBase
 * and checks what the behaviour did to activation, sound or the hierarchy. A destroyed object
 * shows through go == null, which Unity's Object equality makes true after destruction.
 */
using UnityEngine;
using Xunit;

/// <summary>First-commit behaviours run through frames of the engine stand-in.</summary>
public class BehaviourFrameTests : EngineTestBase
{
	[Fact]
	public void TimedObjectHidesThenShowsThenGoes()
	{
		GameObject go = new GameObject("timed");
		go.AddComponent<TimedObject>();
		Assert.False(go.activeSelf);
		// Hidden as soon as it is added, shown after 1.1 seconds and gone by 3.2 seconds in all.
		Seconds(1.1f);
		Assert.True(go.activeSelf);
		Seconds(2.1f);
		Assert.True(go == null);
	}

	[Fact]
	public void LoopSoundPlaysThenDestroysAfterItsLifeTime()
	{
		GameObject go = new GameObject("loop");
		go.AddComponent<AudioSource>().clip = new AudioClip();
		LoopSound loop = go.AddComponent<LoopSound>();
		loop.lifeTime = 0.5f;
		Frames(1);
		Assert.True(go.audio.isPlaying);
		// With lifeTime 0.5 the object survives 0.3 seconds and is gone at 0.6.
		Seconds(0.3f);
		Assert.False(go == null);
		Seconds(0.3f);
		Assert.True(go == null);
	}

	[Fact]
	public void SoundCallerReachesOnlyTheChildNamedForTheSound()
	{
		GameObject root = new GameObject("sounds");
		SoundCaller caller = root.AddComponent<SoundCaller>();
		AudioSource click = Child(root, "click"), bell = Child(root, "bell");
		Frames(1);
		caller.CallSound("bell");
		Assert.True(bell.isPlaying);
		Assert.False(click.isPlaying);
	}

	static AudioSource Child(GameObject root, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root.transform;
		go.AddComponent<SoundPlayer>();
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip();
		return source;
	}

	[Fact]
	public void TriggerEffectCopiesItsPrefabUnderItselfAndClearsIt()
	{
		GameObject prefab = new GameObject("spark");
		new GameObject("glow").transform.parent = prefab.transform;
		GameObject host = new GameObject("host");
		host.transform.position = new Vector3(3, 0, 4);
		TriggerEffect effect = host.AddComponent<TriggerEffect>();
		effect.effect = prefab;
		effect.Trigger();
		Transform copy = host.transform.GetChild(0);
		Assert.Equal("spark(Clone)", copy.name);
		Assert.Equal(new Vector3(3, 0, 4), copy.position);
		Assert.NotNull(copy.Find("glow"));
		effect.ClearEffect();
		// The copy is still a child right after ClearEffect and gone after one frame; the prefab
		// it came from stays alive.
		Assert.Equal(1, host.transform.childCount);
		Frames(1);
		Assert.Equal(0, host.transform.childCount);
		Assert.False(prefab == null);
	}

	[Fact]
	public void ActionCallbackCasterForwardsToEachReceiverOnce()
	{
		ActionCallbackCaster caster = new GameObject("caster").AddComponent<ActionCallbackCaster>();
		GameObject receiver = new GameObject("receiver");
		caster.AddReceiver(receiver);
		// The same receiver is added twice and a second object has no recorder, yet harvest must
		// arrive exactly once.
		caster.AddReceiver(receiver);
		caster.AddReceiver(new GameObject("other"));
		var recorder = receiver.AddComponent<CallbackRecorder>();
		caster.OnActionCallback("harvest");
		Assert.Equal(new[] { "harvest" }, recorder.names.ToArray());
	}
}

/// <summary>
/// OnActionCallback is private, so the caster can reach it only by name through reflection or
/// messaging, not by a direct call.
/// </summary>
public class CallbackRecorder : MonoBehaviour
{
	public System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
	void OnActionCallback(string name) { names.Add(name); }
}
