/*
 * Drives a pet's animation and sounds. Motion requests cross-fade clips on motionObject unless
 * LockMotion has set the lock, while stopping and sound playback ignore the lock.
 */
using UnityEngine;

public class PetMotion : MonoBehaviour
{
	public GameObject	motionObject;
	bool	lockMotion;
    
    public GameObject sound_levelup;
    public GameObject sound_click;

	void Start() {
		lockMotion = false;
	}
	public void LockMotion( bool b)
	{
		lockMotion = b;
	}
	
	public string CurrMotionName;
	public void OnMotion(string motionName)
	{
		if (lockMotion) return;
        motionObject.animation.CrossFade(motionName);
	}
    public void OnIdle()
    {
		if (lockMotion) return;
        motionObject.animation.CrossFade("Stand");
    }
    public void OnMove()
    {
		if (lockMotion) return;
        motionObject.animation.CrossFade("Move");
    }

    public void OnLevelup()
    {
		if (lockMotion) return;
        motionObject.animation.CrossFade("Level up");
        // Queued after the level-up clip so the pet returns to standing when that clip ends.
        motionObject.animation.CrossFadeQueued("Stand");
    }

    public void OnStop()
    {
        // Runs even while motions are locked.
        motionObject.animation.Stop();
    }

    public void OnSoundClick()
    {
        sound_click.audio.Play();
    }

    public void OnSoundLevelUp()
    {
        sound_levelup.audio.Play();
    }
}
