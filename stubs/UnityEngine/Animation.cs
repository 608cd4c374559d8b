// Stand-in for the Unity engine's animation and sound: clips and sources keep the state the code sets, a clip played once ends after its length; nothing moves or sounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states_ = new Dictionary<string, AnimationState>();
		string playing_, queued_;
		float started_;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool animateOnlyIfVisible { get; set; } = true;
		public bool isPlaying { get { return Current_() != null; } }

		public AnimationState this[string name] { get { AnimationState s; return states_.TryGetValue(name, out s) ? s : null; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			states_[newName] = new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default };
		}
		public void RemoveClip(string clipName) { states_.Remove(clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool Play() { return Play(clip != null ? clip.name : null, PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			// The mode is ignored, so only one clip ever plays here, whereas Unity under
			// StopSameLayer keeps clips on other layers running.
			if (animation == null || (!states_.ContainsKey(animation) && (clip == null || clip.name != animation))) return false;
			playing_ = animation;
			queued_ = null;
			started_ = Time.time;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored: the clip starts at once, where Unity blends it in over that
		/// many seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
		public AnimationState PlayQueued(string animation)
		{
			if (!isPlaying) Play(animation);
			else queued_ = animation;
			return this[animation];
		}
		public void Stop() { playing_ = queued_ = null; }
		public void Stop(string name) { if (Current_() == name) playing_ = queued_ = null; }
		public bool IsPlaying(string name) { return Current_() == name; }

		/// <summary>The clip playing in game time: one that plays once ends after its length and hands on to the one queued after it.</summary>
		string Current_()
		{
			AnimationState s = playing_ != null ? this[playing_] : null;
			if (s == null) return playing_;
			WrapMode wrap = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
			if ((wrap != WrapMode.Once && wrap != WrapMode.Default) || Time.time - started_ < s.length) return playing_;
			started_ += s.length;
			playing_ = queued_;
			queued_ = null;
			return Current_();
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}
}
