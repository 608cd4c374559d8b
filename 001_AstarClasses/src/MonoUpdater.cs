/*
 * Keeps a list of CUpdateInterface components and calls FakeUpdate on each, in registration order,
 * at most once per UPDATE_DELAY seconds. The instance is published and the list is created in
 * Start, so Regist and UnRegist can only run after Start. The object survives scene loads, and the
 * static reference is cleared on quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonoUpdater : MonoBehaviour {

    static MonoUpdater s_Instance = null;
    static public MonoUpdater instance
    {
        get { return s_Instance; }
    }
	
    public List<CUpdateInterface> Monos;
    float lastUpdateTime = 0f;
	
    float UPDATE_DELAY = 0.1f;
	
    void OnApplicationQuit()
    {
        s_Instance = null;
    }
	
    void Start()
    {
        Monos = new List<CUpdateInterface>();
        s_Instance = this;
        DontDestroyOnLoad(this);
    }
	
    public void Regist(CUpdateInterface updateInterface)
    {
        // Duplicates are refused with an error, so each component gets at most one FakeUpdate per
        // tick.
        if (Monos.Contains(updateInterface))
        {
            Debug.LogError("Regist>>> Fucking Mono already registered !" + updateInterface.name);
            return;
        }
        Monos.Add(updateInterface);
    }
	
    public void UnRegist(CUpdateInterface updateInterface)
    {
        if (!Monos.Contains(updateInterface))
        {
            Debug.LogError("UnRegist>>> Fucking No Mono !" + updateInterface.name);
            return;
        }
        Monos.Remove(updateInterface);
    }
	
    void FixedUpdate()
    {
        // Measured in real time since startup; FixedUpdate only provides the moments at which the
        // check runs.
        float timeAfterLastUpdate = Time.realtimeSinceStartup - lastUpdateTime;
        if (timeAfterLastUpdate < UPDATE_DELAY)
        {
            return;
        }
        lastUpdateTime = Time.realtimeSinceStartup;
        foreach (CUpdateInterface mono in Monos)
        {
            mono.FakeUpdate();
        }
    }
}
