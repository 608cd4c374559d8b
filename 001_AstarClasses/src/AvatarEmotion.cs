using UnityEngine;
using System.Collections;

public class AvatarEmotion : MonoBehaviour
{
    const int typeWidth = 80;
    const int buttonWidth = 20;

    public GameObject motionObject;

    public string BaseMotionName;
		
    public AnimationClip IdleClip;
    public AnimationClip AngryClip;
    public string motionState;

    void Start()
    {
        InitMotions(IdleClip, "Idle", WrapMode.Loop);
        InitMotions(AngryClip, "Angry", WrapMode.Once);
    }

    public void InitMotions(AnimationClip clip, string stateName, WrapMode mode)
    {
        if (clip == null)
            return;

        if (motionObject.animation.GetClip(stateName))
            motionObject.animation.RemoveClip(stateName);

        motionObject.animation.AddClip(clip, stateName);
        motionObject.animation[stateName].wrapMode = mode;
    }

    IEnumerator PlayMotion(string motionName)
    {
        motionObject.animation.CrossFade(motionName, 0.1f);

        if (motionObject.animation[motionName].wrapMode == WrapMode.Loop)
        {
            motionState = motionName;
            BaseMotionName = motionName;
            yield break;
        }

        while (motionObject.animation.IsPlaying(motionName))
            yield return 0;

        motionState = BaseMotionName;
        motionObject.animation.Play(motionState);
    }

    public void SetMotion(string motionName)
    {
        StopAllCoroutines();
        motionState = motionName;
        StartCoroutine(PlayMotion(motionName));
    }

    void AddCategory(string anim)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(anim, GUILayout.Width(typeWidth))) {SetMotion(anim);}
        GUILayout.EndHorizontal();
    }
	
#if UNITY_EDITOR
    void OnGUI()
    {
        switch(motionState)
        {
            case "Idle": AddCategory("Angry");break;
            case "Angry": AddCategory("Idle");break;
        }
    }
#endif
}
