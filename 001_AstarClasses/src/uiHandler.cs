/*
 * Back loads the PetusWorld scene; the class keeps no state.
 */
using UnityEngine;

public class uiHandler : MonoBehaviour {

    public void Back()
    {

        SceneLoadFunctions.instance.LoadLevel("PetusWorld");
    }
}
