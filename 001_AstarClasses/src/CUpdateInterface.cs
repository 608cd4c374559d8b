/*
 * Base component; subclasses override FakeUpdate, which MonoUpdater calls periodically.
 */
using UnityEngine;

public class CUpdateInterface : MonoBehaviour {
	
    public virtual void FakeUpdate()
    {

    }
	
    void OnEnable()
    {
    }
	
    void OnDisable()
    {
    }
	
}
