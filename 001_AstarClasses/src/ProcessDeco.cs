/*
 * Runs a placeable decoration as a small state machine. routine_ holds the current step
 * enumerator, FixedUpdate advances it once per fixed step, and a step can swap routine_ for the
 * next, so each transition takes effect one step later. The decoration can be parented under a
 * separate dragger object, and moving the dragger then moves it. A static registry of live
 * instances lets redesign mode be switched for all of them at once. It also lets the first
 * instance whose dragger component is enabled claim the static LastRedesignObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProcessDeco : MonoBehaviour, IPlaceableObject
{
    public GameObject tree_prefab;
    public GameObject dragger_prefab;

    GameObject tree;

    public int createTick;
    public int status_ = 0;
    
	public GameObject widgetTag;
	
	private MarketItem attribute_;
    private Vector3 initialScale;
    public int growingGrid = -1;


    public VilObject VilData
    {
        get { return vilData; }
        set { vilData = value; }
    }

    public GameObject baseObject
    {
        get { return gameObject; }
    }

    public int Type
    {
        // Valid only after an Activate overload has stored the market item; before that attribute_
        // is null.
        get { return attribute_.iid; }
    }
	
	public enum State
	{
		None,
        Editing,
        Growing,
		MakingProduct,
		ResultProduct,
		GettingProduct,
        Harvested
	};
	State state;
    IEnumerator routine_;
    public State CurrentState
    {
        get { return state; }
    }

    public bool IsDragging
    {
        // Reflects the dragger's active flag, which SetDragger turns on and off.
        get { return dragger_.active == true; }
    }

    void Awake()
    {
        redesignSelected = false;
        redesignMode = false;

        // Each instance creates its own dragger and tree once. The dragger starts inactive and the
        // tree hidden until a routine shows it.
        dragger_ = (GameObject)Instantiate(dragger_prefab);
        dragger_.active = false;
        mono_Dragger = dragger_.GetComponent<DraggingTree>();

        tree = (GameObject)Instantiate(tree_prefab);
        tree.transform.position = gameObject.transform.position;
        tree.transform.parent = gameObject.transform;
        // The prefab's starting scale is kept so WaitProduct_ can reset the tree to it.
        initialScale = tree.transform.localScale;
        tree.SetActiveRecursively(false);

        state = State.None;
        // Registers in the class-wide registry keyed by this GameObject. OnDestroy, Cancel and
        // Sell remove the entry, and Dictionary.Remove on an absent key just returns false.
        allTrees.Add(gameObject, gameObject.GetComponent<ProcessDeco>());

        routine_ = null;
    }

    void OnDestroy()
    {
        allTrees.Remove(gameObject);
    }

    void SetDragger(bool b)
    {
        if (b)
        {
            // The dragger is moved onto this object's position, and only then is this object made
            // its child, so later moves of the dragger carry the decoration along.
            dragger_.transform.parent = null;
            dragger_.active = true;
            dragger_.transform.position = gameObject.transform.position;
            gameObject.transform.parent = dragger_.transform;
        }
        else
        {
            // Unparenting keeps the world position, so a dragged decoration stays where it was
            // dropped.
            gameObject.transform.parent = null;
            dragger_.active = false;
        }
    }
    public void Activate(MarketItem item)
    {
        attribute_ = item;
        // Fresh placement from the market. On the next fixed step Editing_ shows the tree and
        // attaches the dragger.
        routine_ = Editing_();
    }
    public void Activate(int c_tick, int status, long sid, MarketItem item)
    {
        createTick = c_tick;
        SetDragger(false);
        attribute_ = item;
        status_ = status;
        // Restore path. The end tick is the creation tick plus the item's CreatingTime, for
        // example 1000 + "30" gives 1030; int.Parse throws if that value is not a number.
        routine_ = Growing_(c_tick + int.Parse(attribute_.database("CreatingTime")));

    }
    IEnumerator WaitActivate()
    {
        // Records the network tick when Apply starts activation. It then waits one frame at a time
        // until village data is assigned and reports valid, and sets status_ to 1.
        createTick = NetworkHandler.instance.Tick;
        while (vilData == null || !vilData.IsValid)
            yield return 0;
        status_ = 1;
    }

    void ReActivate()
    {
    }

    void LateUpdate()
    {
        // Acts only while redesign mode is on and no instance has claimed LastRedesignObject yet;
        // after the first claim every other instance returns here early.
        if (!redesignMode) return;
        if (LastRedesignObject != null) return;
        if (mono_Dragger.enabled)
        {
            // Claiming drops the draggers of all other registered decorations, so only this one
            // stays movable.
            foreach(ProcessDeco obj in allTrees.Values)
            {
                if (obj.gameObject != gameObject) 
                    obj.SetDragger(false);
            }
            LastRedesignObject = gameObject;
            if (tree.transform.parent != gameObject.transform)
            {
                tree.transform.parent = gameObject.transform;
                StartCoroutine_Auto(WaitCombine("Deco", tree));
            }
        }
    }

    void FixedUpdate()
    {
        if (routine_ == null)
            return;
        // Advances one step per fixed update. A routine that assigns routine_ and ends hands over
        // to the new routine on the following step.
        routine_.MoveNext();
    }

	IEnumerator Editing_()
	{
		state = State.Editing;
		tree.SetActiveRecursively(true);

		SetDragger(true);
		yield break;
	}

	IEnumerator Growing_(int end_time)
	{
		SetDragger(false);
		// WaitProduct_ is given 0 as its end time, so its wait loop ends on its first step
		// whenever the network tick is 0 or more.
		routine_ = WaitProduct_(0);
		yield break;
	}
	
    IEnumerator WaitProduct_(int end_time)
    {
        tree.SetActiveRecursively(true);
        tree.transform.localScale = initialScale;
        StartCoroutine_Auto(WaitCombine("Deco", tree));
        // status_ 0 goes straight to Harvested. Otherwise the state stays MakingProduct each step
        // until the tick reaches end_time; with end_time 1030, tick 1029 waits and tick 1030 moves
        // on to Product_.
        if (status_ == 0)
        {
            routine_ = Harvested_();
            yield break;
        }
        while (end_time > NetworkHandler.instance.Tick)
        {
            state = State.MakingProduct;
            yield return 0;
        }
        routine_ = Product_();
    }

	IEnumerator Product_()
	{
        int start = NetworkHandler.instance.Tick;
        // Clearing routine_ stops FixedUpdate stepping, so the state rests at ResultProduct until
        // Harvest is called.
        routine_ = null;
        state = State.ResultProduct;
        yield break;
	}
	
	IEnumerator Harvesting_()
	{
        state = State.GettingProduct;
        routine_ = Harvested_();
		yield break;
	}
	IEnumerator Harvested_()
	{
        state = State.Harvested;
        yield break;
    }
	
	
	public void Harvest()
	{
		// Works only from ResultProduct. GettingProduct is set at once, and Harvesting_ then
		// reaches Harvested over the next two fixed steps.
		if ( CurrentState != State.ResultProduct)
            return;

		state = State.GettingProduct;
        routine_ = Harvesting_();
	}
	
	void DelIndicator()
	{
	}

    IEnumerator WaitCombine(string rootName, GameObject obj)
    {
        // Ends at once if obj is no longer a child; otherwise it waits frame by frame until the
        // dragger is deactivated.
        if (obj.transform.parent != gameObject.transform)
        {
            yield break;
        }
        while (dragger_.active)
        {
            yield return 0;
        }
    }

    #region ButtonListeners

    public void Apply()
    {
        Debug.Log("Apply");
        // Acts only from Editing. It drops the dragger and starts WaitActivate as a Unity
        // coroutine apart from routine_, so the state itself stays Editing.
        if (CurrentState == State.Editing)
        {
            Debug.Log("Apply From Editing");
            SetDragger(false);

            DelIndicator();
            StartCoroutine_Auto(WaitActivate());
        }
    }
    
    public void Cancel()
    {
        Debug.Log("Cancel");
        // SetDragger keeps the dragger outside this object's hierarchy, so it needs its own
        // Destroy call.
        allTrees.Remove( gameObject);
        Destroy(dragger_);
        Destroy(gameObject);
    }

    public void Rotate()
    {
        Debug.Log("Rotate");
    }
    
	public void Sell()
	{
        Debug.Log("Sell");
        // The entry is removed before RedesignMode(true), so only the remaining decorations get
        // their draggers back. Clearing LastRedesignObject lets one of them claim it again.
        LastRedesignObject = null;
        allTrees.Remove(gameObject);
        RedesignMode(true);  
		Destroy(gameObject);
	}
    #endregion


    bool redesignMode;
    bool redesignSelected;
    static Dictionary<GameObject,ProcessDeco> allTrees = new Dictionary<GameObject,ProcessDeco>();
    public static GameObject LastRedesignObject = null;
    public GameObject RootObject
    {
        get
        {
            Debug.Log(dragger_.active);
            // Gives the object to move: the dragger while it is active, otherwise the decoration
            // itself.
            return (dragger_.active) ? dragger_ : gameObject;
        }
    }
    GameObject dragger_;
    DraggingTree mono_Dragger;
    VilObject vilData;
    public void SetRedesignMode()
    {
        SetDragger(true);

        redesignMode = true;
    }
    public void StopRedesignMode()
    {
        redesignMode = false;
        // Clearing the shared claim lets the next redesign session pick a new moving object.
        LastRedesignObject = null;
        SetDragger(false);
        ReActivate();
    }
    /// <summary>
    /// Switches every registered ProcessDeco; this registry holds no other type.
    /// </summary>
    public static void RedesignMode(bool b)
    {
        if (b)
        {
            foreach (ProcessDeco obj in allTrees.Values)
                obj.SetRedesignMode();
        }
        else
        {
            foreach (ProcessDeco obj in allTrees.Values)
                obj.StopRedesignMode();
        }
    }
}
