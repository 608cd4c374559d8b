/*
 * Holds a static reference to the scene's MonsterManager, set when Start runs and cleared on
 * application quit, next to monster attack and effect entry points.
 */
using UnityEngine;
using System.Collections;

public class MonsterManager : MonoBehaviour {

    static MonsterManager s_Instance = null;
    /// <summary>
    /// Returns null while a scene load is under way, so callers must check for null before use.
    /// </summary>
    static MonsterManager instance
    {
        get
        {
            if (SceneLoadFunctions.LoadStarted == true)
            {
                return null;
            }
            return MonsterManager.s_Instance;
        }
    }
    void OnApplicationQuit()
    {
        s_Instance = null;
    }
    void Start()
    {
        MonsterManager.s_Instance = this;
    }


    bool inAttack = false;
    public bool InAttack
    {
        get
        {
            return inAttack;
        }
    }
    
    public MonsterScript monster;

    public void OnLoad()
    {

    }

    public void OnCreation()
    {
    }

    public void OnAttack(AvatarDataAccess avatAccess, MonsterDisplay monsterDisplay)
    {
    }
    IEnumerator OnAttack_(AvatarDataAccess avatAccess)
    {
        yield return 0;
    }

    

    public void RefreshEffect()
    {

    }
    public bool IsAffected(PlaceableObject po)
    {
        return false;
    }
    
}
