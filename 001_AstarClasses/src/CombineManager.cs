/*
 * Routes placeable objects into one of eight CombineHandler groups by item type so that their
 * meshes can be merged or split, and keeps one shared list of the objects it has merged. Start
 * publishes the singleton and initialises every handler, so instance is null and no merge should
 * be requested before Start runs. Merge records an object in combinedList after dispatch and
 * Separate removes it, so an object is merged at most once until it is separated. MergeFruit and
 * SeparateFruit share that list but always use the fruit handler. SetBlock and ForcedRefresh pass
 * one call on to all eight handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start and cleared on quit; if another instance runs Start later, it overwrites
    /// this reference.
    /// </summary>
    private static CombineManager s_Instance = null;

    public static CombineManager instance
    {
        get {
            return s_Instance;
        }
    }
			
    ////! 나무
    public CombineHandler treeCombine;
    public CombineHandler magicTreeCombine;
    public CombineHandler magicFruitCombine;
    ////! 밭
    public CombineHandler cropCombine;
    ////! 일반장식
    public CombineHandler decoCombine;
    ////! 기능성장식(움직이는)
    public CombineHandler decoAnimCombine;
    ////! 건물
    public CombineHandler buildingCombine;
    ////! 장애물
    public CombineHandler obstacleCombine;

    private bool dirty;

    void OnApplicationQuit()
    {
        // After quit, instance returns null instead of a component that is shutting down.
        s_Instance = null;
    }

    ////! 업데이트에 언로드 에셋이 필요할때 호출함
    public void NeedUnloadAssets()
    {
        // Re-enables the component; CombineRoot calls this after each combine it performs.
        this.enabled = true;
    }

    void Start ()
    {
        s_Instance = this;

        // Each handler field is used without a null check, so an unassigned one throws here and
        // the handlers after it are not initialised.
        this.treeCombine.Init();
        this.magicTreeCombine.Init();
        this.magicFruitCombine.Init();
        this.cropCombine.Init();
        this.decoCombine.Init();
        this.decoAnimCombine.Init();
        this.buildingCombine.Init();
        this.obstacleCombine.Init();
    }

    public void SetBlock(bool b)
    {
        this.treeCombine.SetBlock(b);
        this.magicTreeCombine.SetBlock(b);
        this.magicFruitCombine.SetBlock(b);
        this.cropCombine.SetBlock(b);
        this.decoCombine.SetBlock(b);
        this.decoAnimCombine.SetBlock(b);
        this.buildingCombine.SetBlock(b);
        this.obstacleCombine.SetBlock(b);

        Debug.LogError("CombineManager SetBlock : " + b);
    }

    public void ForcedRefresh()
    {
        this.treeCombine.RefreshAll();
        this.magicTreeCombine.RefreshAll();
        this.magicFruitCombine.RefreshAll();
        this.cropCombine.RefreshAll();
        this.decoCombine.RefreshAll();
        this.decoAnimCombine.RefreshAll();
        this.buildingCombine.RefreshAll();
        this.obstacleCombine.RefreshAll();

        Debug.LogError("CombineManager ForcedRefresh");
    }

    /// <summary>
    /// Objects currently merged through this manager, shared by the fruit path and the typed path;
    /// Contains makes each check linear in the list's size.
    /// </summary>
    private List<GameObject> combinedList = new List<GameObject>();

    public void MergeFruit(GameObject obj)
    {
        // An object already merged by any path is ignored, so an object merged through Merge
        // cannot also be merged as fruit.
        if (this.combinedList.Contains(obj)) {
            return;
        }

        // Fruit always goes to magicFruitCombine, without a scale and whatever its item type.
        this.magicFruitCombine.Merge(obj);
        this.combinedList.Add(obj);
    }

    public void SeparateFruit(GameObject obj)
    {
        if (!this.combinedList.Contains(obj)) {
            return;
        }

        this.magicFruitCombine.Separate(obj);
        this.combinedList.Remove(obj);
    }

    ////! 오브젝트를 붙인다.
    public void Merge(PlaceableObject po, GameObject obj, float scale)
    {
        // Already-merged objects return before the type check, so a second Merge call for the same
        // object has no effect.
        if (this.combinedList.Contains(obj)) {
            return;
        }

        // Without an item there is no type to route by, and the object is not recorded, so a later
        // call can still merge it.
        if (po.Item == null) {
            return;
        }

        // The checks are separate ifs, but a type matches only one branch; the object is recorded
        // below whichever branch ran.
        if (po.Item.type == MainType.Tree) {
            this.treeCombine.Merge(obj, scale);
        }
        if (po.Item.type == MainType.MagicTree) {
            this.magicTreeCombine.Merge(obj, scale);
        }
        if (po.Item.type == MainType.Crop) {
            this.cropCombine.Merge(obj, scale);
        }
        if (po.Item.type == MainType.FunctionalityDeco) {
            this.decoAnimCombine.Merge(obj, scale);
        }
        if (po.Item.type == MainType.Decoration) {
            // Decorations whose ResourceType entry equals "2" join functional decorations in
            // decoAnimCombine; any other value sends them to decoCombine.
            if (po.Item.database("ResourceType") == "2") {
                this.decoAnimCombine.Merge(obj, scale);
            } else {
                this.decoCombine.Merge(obj, scale);
            }
        }
        if (po.Item.type == MainType.Building) {
            this.buildingCombine.Merge(obj, scale);
        }
        if (po.Item.type == MainType.Obstacle) {
            this.obstacleCombine.Merge(obj, scale);
        }
        // Animals share the plain decoration group.
        if (po.Item.type == MainType.Animal) {
            this.decoCombine.Merge(obj, scale);
        }

        this.combinedList.Add(obj);
        Debug.LogError("CombineManager Merge : " + po.name);
        this.dirty = true;
    }

    ////! 오브젝트를 붙인다.
    public void Merge(PlaceableObject po, GameObject obj)
    {
        // Same dedup, null check and routing as the overload above, but each handler's Merge is
        // called without a scale.
        if (this.combinedList.Contains(obj)) {
            return;
        }

        if (po.Item == null) {
            return;
        }
        if (po.Item.type == MainType.Tree) {
            this.treeCombine.Merge(obj);
        }
        if (po.Item.type == MainType.MagicTree) {
            this.magicTreeCombine.Merge(obj);
        }
        if (po.Item.type == MainType.Crop) {
            this.cropCombine.Merge(obj);
        }
        if (po.Item.type == MainType.FunctionalityDeco) {
            this.decoAnimCombine.Merge(obj);
        }
        if (po.Item.type == MainType.Decoration) {
            if (po.Item.database("ResourceType") == "2") {
                this.decoAnimCombine.Merge(obj);
            } else {
                this.decoCombine.Merge(obj);
            }
        }
        if (po.Item.type == MainType.Building) {
            this.buildingCombine.Merge(obj);
        }
        if (po.Item.type == MainType.Obstacle) {
            this.obstacleCombine.Merge(obj);
        }
        if (po.Item.type == MainType.Animal) {
            this.decoCombine.Merge(obj);
        }

        this.combinedList.Add(obj);
        Debug.LogError("CombineManager Merge : " + po.name);
        this.dirty = true;
    }

    ////! 오브젝트를 줄인다.
    public void Separate(PlaceableObject po, GameObject obj)
    {
        // Only objects recorded by Merge are separated, and the handler is chosen again from the
        // current item type, so the type must still route to the handler the object was merged
        // into.
        if (!this.combinedList.Contains(obj)) {
            return;
        }

        if (po.Item == null) {
            return;
        }

        if (po.Item.type == MainType.Tree) {
            this.treeCombine.Separate(obj);
        }
        if (po.Item.type == MainType.MagicTree) {
            this.magicTreeCombine.Separate(obj);
        }
        if (po.Item.type == MainType.Crop) {
            this.cropCombine.Separate(obj);
        }
        if (po.Item.type == MainType.FunctionalityDeco) {
            this.decoAnimCombine.Separate(obj);
        }
        if (po.Item.type == MainType.Decoration) {
            if (po.Item.database("ResourceType") == "2") {
                this.decoAnimCombine.Separate(obj);
            } else {
                this.decoCombine.Separate(obj);
            }
        }
        if (po.Item.type == MainType.Building) {
            this.buildingCombine.Separate(obj);
        }
        if (po.Item.type == MainType.Obstacle) {
            this.obstacleCombine.Separate(obj);
        }
        if (po.Item.type == MainType.Animal) {
            this.decoCombine.Separate(obj);
        }

        // Dropping the record lets the same object be merged again later.
        this.combinedList.Remove(obj);
        Debug.LogError("CombineManager Seperate : " + po.name);
        this.dirty = true;
    }

    private AsyncOperation aso = null;

    private int blockkey = 0;
    ////! 플레이 도중에 렌더러가 disable 된 경우 메모리 빠진게 회복되지 않는 문제가 있어 이렇게 급하게 땜빵함
    private void LateUpdate_() {
        if (SceneLoadFunctions.LoadStarted) {
            this.aso = null;
            this.blockkey = 0;
            this.dirty = false;
            this.enabled = false;
        }
        if (this.aso != null) {
            if (this.aso.isDone) {
                this.aso = null;
                InputDataManagerReal.instance.UnBlockInput(this.blockkey);
                this.blockkey = 0;
                this.enabled = false;
                this.dirty = false;
            }

            return;
        }

        this.blockkey = InputDataManagerReal.instance.BlockInput();
        {
            Resources.UnloadUnusedAssets();
            Debug.LogError("CombineManager : UnloadUnusedAssets " + Time.renderedFrameCount);
        }
        this.aso = Resources.UnloadUnusedAssets();
    }

    public bool IsRefreshing {
        get {
            return false;
        }
    }
}
