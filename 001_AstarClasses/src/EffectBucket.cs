/*
 * Spawns particle and marker effects at world positions through static helpers. Each particle
 * helper loads its prefab by name through FxPrefab and places a new copy at the given point. Most
 * of them spawn nothing on devices rated LOW. The moving indicator keeps a single live instance in
 * a static field, and the reserve marker is taken from a shared widget pool.
 */
using UnityEngine;

public class EffectBucket : MonoBehaviour
{
    private float lastRunningTime;
	
    public static void Effect_Powder(Vector3 pos)
	{
        // On LOW devices the method returns before loading anything, so no effect object exists
        // for the caller to clean up.
        if (SizeSelectorForUICamera.DeviceSpeed == RefPerformance.LEVEL.LOW)
            return;

        GameObject obj = (GameObject)Instantiate(FxPrefab("MagicPowder"));
        obj.transform.position = pos;
	}
	
	public static void Effect_Revive(Vector3 pos)
	{
        if (SizeSelectorForUICamera.DeviceSpeed == RefPerformance.LEVEL.LOW)
            return;

        GameObject obj = (GameObject)Instantiate(FxPrefab("Revive"));
        obj.transform.position = pos;
	}
	
	public static void Effect_Smoke(Vector3 pos)
	{
        if (SizeSelectorForUICamera.DeviceSpeed == RefPerformance.LEVEL.LOW)
            return;

		GameObject obj = (GameObject)Instantiate( FxPrefab("TreeCreating") );
		obj.transform.position = pos;
	}
	public static void Effect_TreeCreating(Vector3 pos)
	{
        if (SizeSelectorForUICamera.DeviceSpeed == RefPerformance.LEVEL.LOW)
            return;

		GameObject obj = (GameObject)Instantiate( FxPrefab("TreeCreating") );
		obj.transform.position = pos;
	}

    static GameObject lastMovingIndicator = null;
	/// <summary>
	/// This helper is not gated by device speed. Any earlier indicator is destroyed at once before
	/// the new one is made, so at most one indicator from this method is alive at a time.
	/// </summary>
	public static void Effect_MovingIndicator(Vector3 pos)
	{
        if (lastMovingIndicator != null)
            DestroyImmediate(lastMovingIndicator);

		lastMovingIndicator = (GameObject)Instantiate( FxPrefab("MovingIndicator") );
		lastMovingIndicator.transform.position = pos;
	}

    public static void Effect_TreeCutDeath(Vector3 pos)
    {
        if (SizeSelectorForUICamera.DeviceSpeed == RefPerformance.LEVEL.LOW)
            return;

        GameObject obj = (GameObject)Instantiate(FxPrefab("Tree_Death"));
        obj.transform.position = pos;
        SoundPoolManager.instance.SoundOneShot("UI_Die");
    }

	public static GameObject Effect_Reserve_Task(PlaceableObject po)
	{
	    // This helper is not gated by device speed either. The marker is placed at the object's
	    // top centre, and the pooled widget's game object is returned.
	    IWidgetHandler widget = EzTagWidgetPool.instance.GetWidget("StateReservedWidget", po.TopCenter);
        return widget.RefGameObject;
	}

    static EffectBucket bucket = null;

    public static GameObject Get_Effect_Summon(Vector3 pos)
    {
        // Callers must handle null, which comes back in place of an effect on LOW devices.
        if (SizeSelectorForUICamera.DeviceSpeed == RefPerformance.LEVEL.LOW)
            return null;

        GameObject obj = (GameObject)Instantiate(FxPrefab("Summon"), pos, Quaternion.identity);
        return obj;
    }

    static GameObject FxPrefab(string name)
    {
        // The name is appended to the folder path, so "Summon" loads "_ParticleEffects/Summon".
        GameObject fxObj = (GameObject) ResourcesBundle.Load("_ParticleEffects/" + name, typeof(GameObject));
        return fxObj;
    }
    // Use this for initialization
    void Start()
    {
        bucket = this;
    }
 
}
