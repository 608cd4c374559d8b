/*
 * Drives an avatar's Animation component from gameplay actions. StartMotion maps each action to an
 * animation state name, a tool to show and a repeat count, then restarts the PlayMotion coroutine.
 * Stand and Move clips come from the inspector and are added at Start. Every other state is
 * registered as a LoadReservedMotion entry: its clip is loaded from Resources, under the avatar's
 * gender folder, only when first played, and removed once it stops. Looping states become the base
 * motion. One-shot or repeated states play out, hide the tool and fall back to the base motion,
 * while motionState exposes the current state name to readers such as AvatarMotionState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one lazily loaded clip. The Resources path and wrap mode are fixed at construction, Load
/// adds the clip to an Animation under stateName, and Release removes it and forgets both the clip
/// and the Animation.
/// </summary>
public class LoadReservedMotion
{
    string      clip_fullpath_;
    AnimationClip   animationClip_;
    WrapMode        wrapMode_;
    string      stateName_;
    Animation   anim_;

    /// <summary>
    /// maleFlag picks the folder, so clipname "Event_Bye" for a male avatar resolves to
    /// DontPreloadMotions/male/Event_Bye. The flag is read once here, so renaming the avatar object
    /// later does not change the path.
    /// </summary>
    public LoadReservedMotion(bool maleFlag, string clipname, string statename, WrapMode wrapmode)
    {
        string dir = maleFlag ? "male/" : "female/" ;
        clip_fullpath_ = "DontPreloadMotions/" + dir + clipname;
        wrapMode_   = wrapmode;
        stateName_  = statename;
    }

    public WrapMode wrapMode {
        get { return wrapMode_; }
    }

    public string stateName {
        get { return stateName_; }
    }

    /// <summary>
    /// Remembers anim so Release can undo the add. The state then stays in anim until Release,
    /// which ReservedMotionStoping calls once the state stops playing.
    /// </summary>
    public void Load(Animation anim)
    {
        anim_ = anim;
        animationClip_ = (AnimationClip)Resources.Load(clip_fullpath_ , typeof(AnimationClip));

        anim_.AddClip(animationClip_ , stateName_);
        anim_[stateName_].wrapMode = wrapMode_;
    }

    /// <summary>
    /// Does nothing if Load never ran or Release already ran, so a second call is harmless; GetClip
    /// is checked before RemoveClip.
    /// </summary>
    public void Release()
    {
        if (anim_ == null)
            return;

        if (anim_.GetClip(stateName_)) 
            anim_.RemoveClip(stateName_);

        animationClip_ = null;
        anim_ = null;
    }
}

public class AvatarMotion : MonoBehaviour
{
    const int typeWidth = 120;
    const int buttonWidth = 20;

    /// <summary>
    /// StartMotion handles every member except None and Motion_Type_Num; those two fall through its
    /// switch and change nothing.
    /// </summary>
    public enum MotionType
    {
        None,
        Stand,
        Move,
        Tree_Water,
        Tree_Harvest,
        Tree_Clean,
        Tree_Remove,
        Tree_MagicPowder,
        Tree_Revive,

        Crop_Plant,
        Crop_Harvest,
        Crop_Clean,

        Animal_Feed,
        Animal_Gather,

        Remove_ToolAxe,
        Remove_ToolHammer,
        Remove_ToolPickax,
        Remove_ToolGoldenAxe,
        Remove_ToolGoldenHammer,
        Remove_ToolGoldenPickax,

        Deco_Chair,
        Deco_Horse,
        Deco_Parasol,
        Deco_Piano,
        Deco_Seesaw,
        Deco_Slide,
        Deco_Trampoline,
        Deco_WoodenSwing,
        Deco_Carousel,
        Deco_Mat,
        Deco_Harp,

        Event_Bye,
        Event_Hungry,
        Event_Levelup,
        Event_Lookaround,
        Event_Surprise,
        Event_ShopBody,
        Event_ShopHat,
        Event_ShopAcc1,
        Event_ShopAcc2,

        Build_hammering,

        Monster_HitAxe,
        Monster_HitHammer,
        Monster_HitPickax,
        Monster_HitGoldenAxe,
        Monster_HitGoldenHammer,
        Monster_HitGoldenPickax,
        Motion_Type_Num
    }

    enum ToolType
    {
        None,
        Axe,
        GoldenAxe,
        Basket,
        Hammer,
        GoldenHammer,
        SHammer,
        Pickax,
        GoldenPickax,
        Rake,
        Waterpot,
    }

    /// <summary>
    /// Carries PlayMotion's arguments, because StartCoroutine by string name passes a single value.
    /// loop is a repeat count, and 0 selects the single-play path.
    /// </summary>
    struct MotionStruct
    {
        public string name;
        public ToolType type;
        public int loop ;
    }

    /// <summary>
    /// Decides the Resources folder for every reserved clip, so motionObject must already carry its
    /// final name when Start runs.
    /// </summary>
    bool IsMale
    {
        get { return motionObject.name == "male"; }
    }

    private Vector2 scroll;

    public GameObject motionObject;

    public string BaseMotionName;

    public GameObject Tool_Axe;
    public GameObject Tool_GoldenAxe;
    public GameObject Tool_Basket;
    public GameObject Tool_Hammer;
    public GameObject Tool_GoldenHammer;
    public GameObject Tool_SHammer;
    public GameObject Tool_Pickax;
    public GameObject Tool_GoldenPickax;
    public GameObject Tool_Rake;
    public GameObject Tool_Waterpot;
		
    public AnimationClip StandClip;
    public AnimationClip MoveClip;
    public string motionState;

    /// <summary>
    /// Built in Start with one entry per tool except None. ToolSet returns before indexing with
    /// None, since None is never a key.
    /// </summary>
    Dictionary<ToolType, GameObject> Tools;
    string currentMotionName;

    /// <summary>
    /// Keyed by animation state name, the same name PlayMotion looks up. A duplicate state name in
    /// Start would make Add throw.
    /// </summary>
    Dictionary<string, LoadReservedMotion>      loadReservedMotions = new Dictionary<string , LoadReservedMotion>();

    void Start()
    {
        // Keeps the animation advancing while the avatar's renderers are not visible.
        motionObject.animation.animateOnlyIfVisible = false;

        InitMotions(StandClip, "Stand", WrapMode.Loop);
        InitMotions(MoveClip, "Move", WrapMode.Loop);

        // Only records the path, state and wrap mode; no clip is loaded until PlayMotion first
        // needs the state. The first argument is the clip file and the second is the state name
        // that StartMotion uses.
        InitMotionsDontPreload("Deco_Chair" , "DecoChair" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Horse_Cycle" , "DecoHorse" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Parasol" , "DecoParasol" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Piano" , "DecoPiano" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Seesaw" , "DecoSeesaw" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Slide" , "DecoSlide" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Trampoline" , "DecoTrampoline" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_WoodenSwing" , "DecoWoodenSwing" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Carousel" , "DecoCarousel" , WrapMode.Loop);
		
        InitMotionsDontPreload("Animal_feeding" , "AnimalFeed" , WrapMode.Loop);
        InitMotionsDontPreload("Animal_gather" , "AnimalGather" , WrapMode.Loop);
        InitMotionsDontPreload("Tool_HarvestCrop" , "CleanTree" , WrapMode.Loop);
        InitMotionsDontPreload("Tool_CleanCrop" , "CleanCrop" , WrapMode.Loop);
        InitMotionsDontPreload("Tool_CutTree" , "Cut" , WrapMode.Once);
        InitMotionsDontPreload("Tool_HarvestCrop" , "HarvestCrop" , WrapMode.Loop);
        InitMotionsDontPreload("Tool_HarvestTree" , "HarvestTree" , WrapMode.Loop);
        InitMotionsDontPreload("Tool_ObstacleStoneRemove" , "RemoveStone" , WrapMode.Once);
        InitMotionsDontPreload("Tool_ObstacleCrystalRemove" , "RemoveCrystal" , WrapMode.Once);
        InitMotionsDontPreload("Tool_Water" , "Water" , WrapMode.Loop);
        InitMotionsDontPreload("Tool_SHammer" , "Building" , WrapMode.Loop);
        InitMotionsDontPreload("Effect_MagicPowder" , "Powder" , WrapMode.Loop);
        InitMotionsDontPreload("Effect_Revive" , "Revive" , WrapMode.Loop);

        InitMotionsDontPreload("Event_Bye" , "Bye" , WrapMode.Once);
        InitMotionsDontPreload("Event_Hungry" , "Hungry" , WrapMode.Loop);
        InitMotionsDontPreload("Event_Levelup" , "Levelup" , WrapMode.Once);
        InitMotionsDontPreload("Event_LookAround" , "Lookaround" , WrapMode.Loop);
        InitMotionsDontPreload("Surprise" , "Surprise" , WrapMode.Once);

        InitMotionsDontPreload("Body" , "ShopBody" , WrapMode.Once);
        InitMotionsDontPreload("Hat" , "ShopHat" , WrapMode.Once);
        InitMotionsDontPreload("Acc1" , "ShopAcc1" , WrapMode.Once);
        InitMotionsDontPreload("Acc2" , "ShopAcc2" , WrapMode.Once);

        InitMotionsDontPreload("Deco_Mat" , "DecoMat" , WrapMode.Loop);
        InitMotionsDontPreload("Deco_Harp" , "DecoHarp" , WrapMode.Loop);

        Tools = new Dictionary<ToolType, GameObject>();
        Tools.Add(ToolType.Axe,             Tool_Axe);
        Tools.Add(ToolType.GoldenAxe,       Tool_GoldenAxe);
        Tools.Add(ToolType.Basket,          Tool_Basket);
        Tools.Add(ToolType.Hammer,          Tool_Hammer);
        Tools.Add(ToolType.GoldenHammer,    Tool_GoldenHammer);
        Tools.Add(ToolType.SHammer,         Tool_SHammer);
        Tools.Add(ToolType.Pickax,          Tool_Pickax);
        Tools.Add(ToolType.GoldenPickax,    Tool_GoldenPickax);
        Tools.Add(ToolType.Rake,            Tool_Rake);
        Tools.Add(ToolType.Waterpot,        Tool_Waterpot);

        // Hides every tool so the avatar starts empty-handed.
        ToolSet(ToolType.None);

        // Stand is the motion that one-shot motions fall back to, until a looping motion replaces
        // it.
        BaseMotionName = "Stand";
    }

    void InitMotionsDontPreload(string clipname , string stateName , WrapMode mode)
    {
        loadReservedMotions.Add(stateName , new LoadReservedMotion(IsMale , clipname , stateName , mode));
    }

    /// <summary>
    /// A null clip is skipped, leaving the state absent. An existing state of the same name is
    /// removed first so that the new clip replaces it.
    /// </summary>
    void InitMotions(AnimationClip clip, string stateName, WrapMode mode)
    {
        if (clip == null)
            return;

        if (motionObject.animation.GetClip(stateName))
            motionObject.animation.RemoveClip(stateName);
		
        motionObject.animation.AddClip(clip, stateName);
        motionObject.animation[stateName].wrapMode = mode;
    }

    /// <summary>
    /// Hides every assigned tool, then shows only the requested one. None or an unassigned slot
    /// leaves all tools hidden.
    /// </summary>
    void ToolSet(ToolType type)
    {
        // 자신을 제외한 모든 툴 SetActiveRecursively(false)
        foreach (var obj in Tools.Values)
            if (obj != null)
                obj.SetActiveRecursively(false);

        if (type == ToolType.None)
            return;

        if (Tools[type] == null)
            return;

        // 자신만 True
        Tools[type].SetActiveRecursively(true);
    }

    /// <summary>
    /// Started right after a reserved state begins. It polls each frame until the state stops
    /// playing, then removes its clip, so a looping reserved state keeps its clip until another
    /// motion replaces it.
    /// </summary>
    IEnumerator ReservedMotionStoping(string name)
    {
        while (motionObject.animation.IsPlaying(name))
            yield return 0;

        loadReservedMotions[name].Release();
    }

    IEnumerator PlayMotion(MotionStruct ms)
    {
        string motionName = ms.name;
        ToolType type = ms.type;

        bool    instantMotion = false;

        // 만약 모션이 없으면 읽어서 추가 했다가 끝나면 삭제한다.
        if (motionObject.animation[motionName] == null)
        {
            // A state missing from the Animation is looked up among the reserved entries; Load
            // adds it and instantMotion schedules its removal. A name found in neither place makes
            // the dictionary lookup throw.
            loadReservedMotions[motionName].Load(motionObject.animation);
            instantMotion = true;
        }

        // The tool appears before the clip starts. For looping motions it stays shown until a
        // later motion calls ToolSet again.
        ToolSet(type);

        if (motionName == "Move")
        {
            AvatarController ac = CharacterMoveHandler.instance.avatarController;
            // Walking speed scales playback: a CurrentSpeed of 5 gives 1 + 5/5 = 2, twice the
            // clip's normal rate.
            motionObject.animation[motionName].speed = (1 + ac.CurrentSpeed() / 5f);
            Debug.LogError("Current Motion Speed = " + motionObject.animation[motionName].speed);
        }

        // Looping clips, and one-shot clips requested with loop 0, crossfade in while stopping
        // every other state.
        if (motionObject.animation[motionName].wrapMode == WrapMode.Loop || ms.loop == 0)
        {
            motionObject.animation.CrossFade(motionName, 0.1f, PlayMode.StopAll);

            if (instantMotion)
                StartCoroutine(ReservedMotionStoping(motionName));

            // A looping motion becomes the new base motion and the coroutine ends here, leaving
            // the tool visible.
            if (motionObject.animation[motionName].wrapMode == WrapMode.Loop)
            {
                motionState = motionName;
                BaseMotionName = motionName;
                yield break;
            }

            // A one-shot clip is waited out frame by frame, then the tool is hidden before the
            // avatar falls back to the base motion.
            while (motionObject.animation.IsPlaying(motionName))
                yield return 0;

            ToolSet(ToolType.None);
        }
        else
        {
            // 동작의 반복이 1회 이상인 경우
            motionObject.animation.CrossFade(motionName, 0.1f);


            // Queues loop - 1 extra plays after the first crossfade, so loop 3 plays the clip 3
            // times and loop 10 plays it 10 times.
            for (int i = 1; i < ms.loop; i++)
                motionObject.animation.CrossFadeQueued(motionName, 0.1f);

            if (instantMotion)
                StartCoroutine(ReservedMotionStoping(motionName));

            while (motionObject.animation.IsPlaying(motionName))
                yield return 0;

            ToolSet(ToolType.None);
        }

        // The base motion may be a reserved looping clip that its ReservedMotionStoping removed
        // once this motion stopped it. In that case it is reloaded and given a fresh release
        // watcher.
        motionState = BaseMotionName;
        if (motionObject.animation[motionState] == null)
        {
            loadReservedMotions[motionState].Load(motionObject.animation);
            motionObject.animation.Play(motionState);
            StartCoroutine(ReservedMotionStoping(motionState));
        }
        else
            motionObject.animation.Play(motionState);

        Debug.LogWarning("Play : " + motionState);
    }

    /// <summary>
    /// Loop 0 plays a non-looping clip once through the StopAll path.
    /// </summary>
    void SetMotion(string motionName , ToolType type) {
        SetMotion(motionName, type,0);
    }

    void SetMotion(string motionName , ToolType type,int loop) 
    {
        // Stops only the PlayMotion coroutine started by name. Running ReservedMotionStoping
        // watchers continue and still release their clips.
        StopCoroutine("PlayMotion");
        // Set before the coroutine starts, so readers see the requested state immediately.
        motionState = motionName;
        StartCoroutine("PlayMotion", new MotionStruct { name = motionName , type = type , loop = loop});
    }

    /// <summary>
    /// Maps each gameplay action to a state name, a tool and an optional repeat count. Tree_Remove
    /// and the Monster_Hit cases repeat 3 times, and the Remove_Tool cases 10 times.
    /// </summary>
    public void StartMotion(MotionType type)
    {
        Debug.LogWarning("StartMotion " + type.ToString());

        switch (type)
        {
            case MotionType.Stand:              SetMotion("Stand", ToolType.None); break;
            case MotionType.Move:               SetMotion("Move", ToolType.None); break;
            case MotionType.Tree_Water:         SetMotion("Water", ToolType.Waterpot); break;
            case MotionType.Tree_Harvest:       SetMotion("HarvestTree", ToolType.Basket); break;
            case MotionType.Tree_Clean:         SetMotion("CleanTree", ToolType.Basket); break;
            case MotionType.Tree_Remove:        SetMotion("Cut", ToolType.Axe,3); break;
            case MotionType.Tree_MagicPowder:   SetMotion("Powder", ToolType.Basket);break;
            case MotionType.Tree_Revive:        SetMotion("Revive", ToolType.Basket); break;

            case MotionType.Crop_Plant:         SetMotion("PlantCrop", ToolType.Pickax); break;
            case MotionType.Crop_Harvest:       SetMotion("HarvestCrop", ToolType.Basket); break;
            case MotionType.Crop_Clean:         SetMotion("CleanCrop", ToolType.Rake); break;

            case MotionType.Deco_Chair:         SetMotion("DecoChair", ToolType.None); break;
            case MotionType.Deco_Horse:         SetMotion("DecoHorse", ToolType.None); break;
            case MotionType.Deco_Parasol:       SetMotion("DecoParasol", ToolType.None); break;
            case MotionType.Deco_Piano:         SetMotion("DecoPiano", ToolType.None); break;
            case MotionType.Deco_Seesaw:        SetMotion("DecoSeesaw", ToolType.None); break;
            case MotionType.Deco_Slide:         SetMotion("DecoSlide", ToolType.None); break;
            case MotionType.Deco_Trampoline:    SetMotion("DecoTrampoline", ToolType.None); break;
            case MotionType.Deco_WoodenSwing:   SetMotion("DecoWoodenSwing", ToolType.None); break;
            case MotionType.Deco_Carousel:      SetMotion("DecoCarousel", ToolType.None); break;
            case MotionType.Deco_Mat:           SetMotion("DecoMat", ToolType.None); break;
            case MotionType.Deco_Harp:          SetMotion("DecoHarp", ToolType.None); break; 

            case MotionType.Event_Bye:          SetMotion("Bye", ToolType.None); break;
            case MotionType.Event_Hungry:       SetMotion("Hungry", ToolType.None); break;
            case MotionType.Event_Levelup:      SetMotion("Levelup", ToolType.None); break;
            case MotionType.Event_Lookaround:   SetMotion("Lookaround", ToolType.None); break;
            case MotionType.Event_Surprise:     SetMotion("Surprise", ToolType.None); break;
            case MotionType.Event_ShopBody:     SetMotion("ShopBody", ToolType.None); break;
            case MotionType.Event_ShopHat:      SetMotion("ShopHat", ToolType.None); break;
            case MotionType.Event_ShopAcc1:     SetMotion("ShopAcc1", ToolType.None); break;
            case MotionType.Event_ShopAcc2:     SetMotion("ShopAcc2", ToolType.None); break;

            case MotionType.Build_hammering:    SetMotion("Building", ToolType.SHammer); break;

            // Resetting the base to Stand makes the avatar return to Stand after the ten plays,
            // instead of to any looping motion that was playing before.
            case MotionType.Remove_ToolAxe:     { BaseMotionName = "Stand"; SetMotion("Cut", ToolType.Axe, 10); break;}
            case MotionType.Remove_ToolHammer:  { BaseMotionName = "Stand"; SetMotion("RemoveStone", ToolType.Hammer, 10); break;}
            case MotionType.Remove_ToolPickax:  { BaseMotionName = "Stand"; SetMotion("RemoveCrystal", ToolType.Pickax, 10); break;}

            case MotionType.Remove_ToolGoldenAxe:    { BaseMotionName = "Stand"; SetMotion("Cut", ToolType.GoldenAxe, 10); break;}
            case MotionType.Remove_ToolGoldenHammer: { BaseMotionName = "Stand"; SetMotion("RemoveStone", ToolType.GoldenHammer, 10); break;}
            case MotionType.Remove_ToolGoldenPickax: { BaseMotionName = "Stand"; SetMotion("RemoveCrystal", ToolType.GoldenPickax, 10); break;}

            case MotionType.Animal_Feed:        SetMotion("AnimalFeed", ToolType.Basket); break;
            case MotionType.Animal_Gather:      SetMotion("AnimalGather", ToolType.None); break;

            case MotionType.Monster_HitAxe:           SetMotion("Cut", ToolType.Axe, 3); break;
            case MotionType.Monster_HitHammer:        SetMotion("RemoveStone", ToolType.Hammer, 3); break;
            case MotionType.Monster_HitPickax:        SetMotion("RemoveCrystal", ToolType.Pickax, 3); break;
            case MotionType.Monster_HitGoldenAxe:     SetMotion("Cut", ToolType.GoldenAxe, 3); break;
            case MotionType.Monster_HitGoldenHammer:  SetMotion("RemoveStone", ToolType.GoldenHammer, 3); break;
            case MotionType.Monster_HitGoldenPickax:  SetMotion("RemoveCrystal", ToolType.GoldenPickax, 3); break;
        }
    }


    /// <summary>
    /// Same as StartMotion(MotionType.Stand) without the log line.
    /// </summary>
    public void ReturnIdle()
    {
        SetMotion("Stand", ToolType.None);
    }

    /// <summary>
    /// 0 selects Stand and any other value selects Move, which also recomputes the Move playback
    /// speed from the current walking speed.
    /// </summary>
    public void RefreshMotion(int type)
    {
        Debug.LogError("RefreshMotion RefreshMotion RefreshMotion RefreshMotion RefreshMotion ");
        StartMotion(type == 0 ? MotionType.Stand : MotionType.Move);
    }
}
