/*
 * Plays music and sound effects under the saved music and sound options. One background music
 * object is picked lazily, and one-shot clips are loaded from AudioClips by name on each call. The
 * instance persists across scene loads.
 */
using UnityEngine;

public class SoundPoolManager : MonoBehaviour {

	static SoundPoolManager s_Instance = null;

	public static SoundPoolManager instance {
		get {
			return s_Instance;
		}
	}

	bool musicOn_ = false;
	bool soundsOn_ = false;

	public AudioSource instantLoop;

	GameObject bgm_ = null;
	/// <summary>
	/// Picks bgm or bgm2 with equal chance, since Random.Range(1,3) yields 1 or 2. The choice is
	/// kept for the life of this instance.
	/// </summary>
	GameObject Bgm {
		get {
			if( bgm_ == null ) {
				int a = Random.Range(1, 3);
				if( a == 1 )
					bgm_ = (GameObject)ResourcesBundle.Load("AudioClips/bgm", typeof(GameObject));
				else
					bgm_ = (GameObject)ResourcesBundle.Load("AudioClips/bgm2", typeof(GameObject));
			}

			return bgm_;
		}
	}

	// Use this for initialization
	void Start () {
		s_Instance = this;
		DontDestroyOnLoad( this );

		musicOn_ = GlobalOptions.MusicOption;
		soundsOn_ = GlobalOptions.SoundsOption;
	}

	/// <summary>
	/// Starts or stops the music only when the setting actually changes.
	/// </summary>
	public void SetMusicOn(bool b) {		
		if( musicOn_ != b ) {
			if( b ) {
				Bgm.audio.Play();
			} else {
				Bgm.audio.Stop();
			}
		}
		musicOn_ = b;
	}

	public void SetSoundsOn(bool b) {
		soundsOn_ = b;
		UIManager.instance.fuckingEzSOundOnOff = b;
	}


	// Play Single background sound.
	public void PlayBGM() {
		if( !musicOn_ )
			return;

		if( Bgm.audio.isPlaying )
			return;

		Bgm.audio.volume = 1f;
		Bgm.audio.Play();
	}

	public void StopBGM() {
		if( !musicOn_ )
			return;

		if( Bgm.audio.isPlaying ) {
			Bgm.audio.Stop();
		}
	}

	/// <summary>
	/// Pausing sets the volume to zero rather than stopping playback, so the track keeps its
	/// position.
	/// </summary>
	public void PauseBgm(bool b) {
		if( !musicOn_ )
			return;

		if( b ) {
			Bgm.audio.volume = 0f;
		} else {
			Bgm.audio.volume = 1f;
		}
	}

	public void SoundOneShot( string name ) {
		if( !soundsOn_ ) 
			return;

		if( instance == null )
			return;

		AudioClip clip = (AudioClip)ResourcesBundle.Load("AudioClips/"+name, typeof(AudioClip));
		if( clip == null ) {
			Debug.LogError("Fucking no sound : " + name );
			return;
		}

		gameObject.audio.PlayOneShot( clip );
	}

	public void StartInstantLoop(string name) {
		if( !soundsOn_ ) 
			return;

		AudioClip clip = (AudioClip)ResourcesBundle.Load("AudioClips/"+name, typeof(AudioClip));
		if( clip == null ) {
			Debug.LogError("Fucking no sound : " + name );
			return;
		}

		instantLoop.clip = clip;
		instantLoop.Play();
	}

	public void StopInstantLoop() {
		instantLoop.Stop ();
	}

	/// <summary>
	/// Builds the clip name from the item file name up to its last underscore. It appends 01 for
	/// Growing or Ready and 02 for any other state. For example, "cow_03" while Ready gives
	/// "cow01". A file name without an underscore makes Substring throw.
	/// </summary>
	public void SoundOneShotAnimal(PlaceableObjectAnimal poa){
		if( !soundsOn_ ) 
			return;

		GeneralItem gi = poa.Item;
		string fileName = gi.FileName;
		Debug.LogWarning(fileName);
		int index = fileName.LastIndexOf('_');

		string nameTmp = fileName.Substring(0,index);

		if(poa.taskStateProcessor.state_ == TaskHelper.State.Growing || poa.taskStateProcessor.state_ == TaskHelper.State.Ready){
			nameTmp = nameTmp + "01";
		}else{
			nameTmp = nameTmp + "02";
		}

		SoundOneShot(nameTmp);
		Debug.LogWarning("Fucking animal sound : " + nameTmp);
	}
}
