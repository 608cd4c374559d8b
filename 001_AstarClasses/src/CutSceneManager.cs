/*
 * Holds a scene-wide singleton published in Start, and instance returns null whenever a scene load
 * has started.
 */
using UnityEngine;


public class CutSceneManager : MonoBehaviour
{
    private static CutSceneManager s_Instance = null;

    public static CutSceneManager instance
    {
        get
        {
            return SceneLoadFunctions.LoadStarted ? null : s_Instance;
        }
    }

    void Start()
    {
        Debug.Log("CutSceneManager Created");

        s_Instance = this;
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }
}
