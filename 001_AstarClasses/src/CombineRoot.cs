/*
 * Collects up to COMBINE_BUDGET child objects under this GameObject and merges their meshes once
 * the set has stopped changing for COMBINE_WAITFRAME rendered frames. Add and Del reparent
 * objects, push the deadline forward and enable the component. LateUpdate runs the combine once
 * the deadline has passed and then disables the component again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineRoot : MonoBehaviour
{
    private List<GameObject> combinedList;


    public int COMBINE_BUDGET = 50;
    public int COMBINE_WAITFRAME = 180;

    ////! 재료가 들어있는 프래임. 0이면 합쳐줄 필요 없다
    private int waitFrameCnt;

    public bool Blocked;

    void Awake ()
    {
        this.combinedList = new List<GameObject>();

        this.waitFrameCnt = 0;

        // Starts disabled, so LateUpdate does no work until the first Add or Del.
        this.enabled = false;
    }

	public bool Add(GameObject obj, float scale)
    {
        if (this.combinedList.Contains(obj)) {
            return true;
        }

        // A full root returns false so the caller can place the object elsewhere; an object
        // already present returns true without moving the deadline.
        if (this.combinedList.Count == COMBINE_BUDGET) {
            return false;
        }

		obj.transform.parent = gameObject.transform;
        obj.transform.localScale = (scale * Vector3.one);
        this.combinedList.Add(obj);

        // Each change restarts the wait: an Add at rendered frame 1000 with the default 180
        // schedules the combine for frame 1180, and another Add at 1100 moves it to 1280.
        this.waitFrameCnt = Time.renderedFrameCount + COMBINE_WAITFRAME;

        this.enabled = true;

        return true;
    }

    public bool Del(GameObject obj)
    {
        if (!this.combinedList.Contains(obj)) {
            return false;
        }

		// The root's current combined mesh is released before the object leaves, so the remaining
		// children are combined again at the new deadline.
		MGameobjectUtils.ReleaseCombine(this.gameObject);
				
        this.combinedList.Remove(obj);
        
		obj.transform.parent = null;

        this.waitFrameCnt = Time.renderedFrameCount + COMBINE_WAITFRAME;

        this.enabled = true;

        return true;
    }

    void LateUpdate () {

        if (SceneLoadFunctions.LoadStarted) {
            return;
        }

        //기능이 꺼져있으면 가볍게 리턴
        if (!this.enabled) {
            return;
        }

        //블럭 상태에서는 걍 디스에이블 시킴
        if ( this.Blocked ) {
            this.enabled = false;
            return;
        }

        //while문 안돌리고 합쳐줌
        if (this.waitFrameCnt != 0 && Time.renderedFrameCount >= this.waitFrameCnt) {
            this.RefreshCombine();
            // The log reads the parent's name, so the root must have a parent when it combines.
            Debug.LogError("Combined : CombineRoot <<<<" + gameObject.transform.parent.name + "/" + gameObject.name);

            //최적화 카운트 세팅
            CombineManager.instance.NeedUnloadAssets();
            this.waitFrameCnt = 0;
            this.enabled = false;
        }

    }

    public void RefreshCombine()
    {
		MGameobjectUtils.CombineChildren(this.gameObject);
    }

    public void RefreshCombineForced()
    {
        if (this.combinedList.Count == 0) {
            return;
        }

        // A forced refresh still waits COMBINE_WAITFRAME frames instead of combining at once; an
        // empty root is left alone.
        this.waitFrameCnt = (Time.renderedFrameCount + COMBINE_WAITFRAME);

        this.enabled = true;
    }
}
