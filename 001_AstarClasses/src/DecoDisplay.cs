/*
 * Builds and drives the visible model of a decoration placed in the village. The decoInstance
 * getter lazily instantiates the prefab named by fileName_ under this display, records whether its
 * root has an Animation, and moves topCenter above it. OnRefreshState runs on each state change
 * from FuncDecoStateProcessor: it can first drop the model, then it re-fetches the model and
 * merges it through CombineManager. StartUse separates the model, attaches the avatar to a
 * "targetpos" child and picks a motion and sound from the item id, and StopUse undoes this and
 * merges again. deco__ is the one cached model that SetCombine, releaseInstance and OnDestroy all
 * act on.
 */
using UnityEngine;

public class DecoDisplay : PlaceableDisplay {

    public PlaceableObject placeableObject;
    public FuncDecoStateProcessor taskStateProcessor;

    private GameObject animObject;
    /// <summary>
    /// Cached model instance. Null means it was never built or was released, and the next read of
    /// decoInstance rebuilds it.
    /// </summary>
    private GameObject deco__;
    public GameObject topCenter;

    /// <summary>
    /// Key that refInstance and releaseInstance compare against. Any other string makes them return
    /// null or do nothing.
    /// </summary>
    public string deco = "deco";

    public GameObject TopCenter { get { return topCenter; } }

    /// <summary>
    /// Returns the model only when go equals deco. Reading decoInstance builds the model if needed,
    /// so the state handlers call this just to make sure the model exists and ignore the result.
    /// </summary>
    private GameObject refInstance(string go)
    {
        GameObject res = null;
        if(go == deco)
        {
            res = decoInstance;
        }
        return res;
    }
    private void releaseInstance(string go)
    {

        // DestroyImmediate removes the model at once, and nulling the field makes the next
        // decoInstance read build a fresh copy in the same frame.
        if(deco__ != null && go == deco)
        {
            DestroyImmediate(deco__);
            deco__ = null;
        }
        
    }

    private GameObject decoInstance
    {
        get
        {
            if (deco__ == null)
            {
                Debug.LogWarning("decoInstance : " + fileName_);
                Object obj = PlaceableObjectFactory.instance.RefObject(fileName_);
                // When the prefab lookup fails, a critical message and the device indicator stop
                // appear only in the player's own village. In every case the getter returns null
                // and caches nothing.
                if (obj == null)
                {
                    if (VillageObjectManager.instance.IsMyVillage)
                    {
                        ConfirmController cc = GlobalMessegeHandler.instance.OpenCriticalMsg(0);
                        cc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(44) + "\n(Err.[0000] Id.[Resources])");
                        GalrarexHub.DeviceStopIndicator();
                    }
                    Debug.LogError("[DecoDisplay] Null Obj");
                    return null;
                }
                deco__ = (GameObject)Instantiate(obj);
                // Zero local position and rotation put the model exactly at this display's origin.
                deco__.transform.parent = gameObject.transform;
                deco__.transform.localPosition = Vector3.zero;
                deco__.transform.localRotation = Quaternion.identity;

                // animObject is reset on every rebuild. It is set only when the prefab root itself
                // carries an Animation, and that root animation is the one StartUse plays and
                // StopUse stops.
                animObject = null;
                Animation anim = deco__.GetComponent<Animation>();
                if(anim != null)
                {
                    animObject = deco__;
                }

                // The top center is worked out from the model's bounds relative to this object's
                // BoxCollider, and topCenter is the anchor that widgets use.
                Vector3 midOffset = GameobjectPlaceUtil.RefTopCenterFromRoot(deco__, gameObject.GetComponent<BoxCollider>());

                topCenter.transform.localPosition = midOffset;
                Vector3 tcLP = topCenter.transform.localPosition;
                // Clamps the anchor height to at least 0.3, so an offset y of 0.1 becomes 0.3
                // while 0.8 is kept.
                if (tcLP.y < 0.3f) tcLP.y = 0.3f;
                topCenter.transform.localPosition = tcLP;
            }
            // This runs on every read, including cached ones: the first BoxCollider found under
            // the model goes back to the Default layer.
            BoxCollider bcTouch = deco__.GetComponentInChildren<BoxCollider>();
            if (bcTouch != null)
            {
                bcTouch.gameObject.layer = LayerMask.NameToLayer("Default");
            }
            return deco__;
        }
    }

    public override void Initialize(GeneralItem item)
    {
        base.Initialize(item);
        // The touch collider is made from the prefab object returned by the factory, not from the
        // instantiated model.
        placeableObject.MakeTouchCollider(PlaceableObjectFactory.instance.RefObject(fileName_));
    }

    public override void OnRefreshState(bool remake)
    {
        // With remake the cached model is destroyed first, so the handler below builds a new one.
        // The None state is not handled here.
        if( remake )
            releaseInstance(deco);

        if (taskStateProcessor.state_ == FDecoHelper.State.NoUse)
        {
            OnState_NoUse_();
        }
        else if (taskStateProcessor.state_ == FDecoHelper.State.Recharging)
        {
            OnState_Recharging_();
        }
        else if (taskStateProcessor.state_ == FDecoHelper.State.Usable)
        {
            OnState_Usable_();
        }
    }

    public override void OnState_None()
    {
        // In the None state the model is only made sure to exist and is not merged.
        refInstance(deco);
    }

    //큰 변화가 없는 Func Deco
    public void OnState_Usable_()
    {
        Debug.LogWarning("Deco - OnState_Usable");

        refInstance(deco);
        // The merge happens after refInstance, because SetCombine does nothing while deco__ is
        // null.
        SetCombine(true);
    }
    public void OnState_NoUse_()
    {
        Debug.LogWarning("Deco - OnState_NoUse");

        refInstance(deco);
        SetCombine(true);
    }
    public void OnState_Recharging_()
    {
        Debug.LogWarning("Deco - OnState_Recharging");

        refInstance(deco);
        SetCombine(true);
    }

    public void StartUse(AvatarController ac)
    {
        // The model is built if needed, then searched at any depth for a "targetpos" child.
        // Without that child the use ends before the model or the avatar is changed.
        Transform targetPos = GameobjectPlaceUtil.FindChildRecursively(refInstance(deco).transform, "targetpos");
        if (targetPos == null)
        {
            Debug.LogError("None targetpos : " + item_.FileName);
            return;
        }

        // The model is split back out of the combined object before the avatar is attached to it.
        SetCombine(false);

        if (animObject != null && animObject.animation != null)
        {
            animObject.animation.Play();
        }


        GameObject go = ac.avatarObject.gameObject;
        // The avatar becomes a child of targetpos with zero local offset, so it follows the model
        // as it animates.
        go.transform.parent = targetPos;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;

        // The item id picks the avatar motion. Ids 15005, 15003 and 15006 pause the BGM and play a
        // one-shot sound, while 8057 and 8059 start an instant loop that StopUse stops. An id not
        // listed gets no motion, but the avatar is still attached and the camera still switches.
        if(placeableObject.Item.iid == 15002 ||
            placeableObject.Item.iid == 15000 ||
            placeableObject.Item.iid == 15001)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Horse);
        }
        else if (placeableObject.Item.iid == 15005)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Parasol);
            SoundPoolManager.instance.PauseBgm(true);
            SoundPoolManager.instance.SoundOneShot("Village_Parasol");
        }
        else if (placeableObject.Item.iid == 15003)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Piano);
            SoundPoolManager.instance.PauseBgm(true);
            SoundPoolManager.instance.SoundOneShot("Village_Piano");
        }
        else if (placeableObject.Item.iid == 8005)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Chair);
        }
        else if (placeableObject.Item.iid == 8010)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Chair);
        }
        else if (placeableObject.Item.iid == 8081)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Chair);
        }
        else if (placeableObject.Item.iid == 8017)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Chair);
        }
        else if (placeableObject.Item.iid == 8020)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Chair);
        }
        else if (placeableObject.Item.iid == 8058)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Chair);
        }
        else if (placeableObject.Item.iid == 15004)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Seesaw);
        }
        else if (placeableObject.Item.iid == 15008)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Slide);
        }
        else if (placeableObject.Item.iid == 15009)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Trampoline);
        }
        else if (placeableObject.Item.iid == 15007)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_WoodenSwing);
        }
        else if (placeableObject.Item.iid == 15006)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Carousel);
            SoundPoolManager.instance.PauseBgm(true);
            SoundPoolManager.instance.SoundOneShot("Village_Carousel");
        }
        else if (placeableObject.Item.iid == 8029)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Mat);
        }
        else if (placeableObject.Item.iid == 8019)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Mat);
        }
        else if (placeableObject.Item.iid == 8057)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Harp);
            SoundPoolManager.instance.PauseBgm(true);
            SoundPoolManager.instance.StartInstantLoop("Village_Harp");
        }
        else if (placeableObject.Item.iid == 8059)
        {
            ac.UseDeco(AvatarMotion.MotionType.Deco_Piano);
            SoundPoolManager.instance.PauseBgm(true);
            SoundPoolManager.instance.StartInstantLoop("Village_Jembe");
        }

        // While an event sequence is active, the deco camera is left alone.
        if ( EventSequenceManager.instance.IsActive )
            return;

        if (ac.avatarCamController != null)
        {
            ac.avatarCamController.SetCamOn_Deco(placeableObject.Item.iid);
        }

    }

    /// <summary>
    /// Undoes StartUse: the camera goes off, the animation stops, the instant loop stops and the
    /// BGM resumes whatever the item was. The avatar is then restored before the model is merged
    /// again, and JobDone is called last.
    /// </summary>
    public void StopUse(AvatarController ac)
    {
        if (ac.avatarCamController != null)
        {
            ac.avatarCamController.SetCamOff_Deco(placeableObject.Item.iid);
        }
            

        if (animObject != null && animObject.animation != null)
        {
            animObject.animation.Stop();
        }

        SoundPoolManager.instance.StopInstantLoop();
        SoundPoolManager.instance.PauseBgm(false);
        
        

        ac.RestoreAvatarObject();
        SetCombine(true);
        ac.JobDone();

    }

    public override void SetCombine(bool b)
    {
        // Without a CombineManager, or before the model is built, nothing happens.
        if (CombineManager.instance == null)
        {
            return;
        }

        if (b)
        {
            if (deco__ != null)
            {
                CombineManager.instance.Merge(placeableObject, deco__);
            }
        }
        else
        {
            if (deco__ != null)
            {
                // After separating, the model is parented back under this display.
                CombineManager.instance.Separate(placeableObject, deco__);
                deco__.transform.parent = gameObject.transform;
            }
        }
    }

    private void OnDestroy()
    {
        // The model is separated from the placeable object before this display is gone.
        SetCombine(false);
    }
}
