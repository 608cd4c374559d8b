/*
 * Holds a public object array and a root name; no behavior.
 */
using UnityEngine;

public class CombineSwitcher : MonoBehaviour {

    public GameObject[] objs;
    public string combineRootName;
}
