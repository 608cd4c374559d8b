/*
 * Runs the startup sequence on the login screen and then logs in with a typed key. Start waits for
 * the persistent root, runs the patch, checks the user agreement, runs the resource patch and
 * initializes the preloader, waiting for each stage in turn. Join connects with the text field's
 * key and loads the village or avatar select scene, depending on whether an avatar exists.
 */
using System.Collections;
using UnityEngine;
public class LoginHandler : MonoBehaviour
{
    public UITextField idField;
    bool joinning;

    bool isLoginGalrarexHub;
    bool successInitGalrarexHub;

    IEnumerator Start()
    {

        ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Login);
        joinning = false;
        while( ! DontDestroyRoot.ready ) yield return 0 ;
        
		DontDestroyRoot.StartPatch();
        while (!DontDestroyRoot.PatchCompleted) yield return 0;
        
        
        while( DontDestroyRoot.Exist == false ) yield return 0;
        
		
        
        Debug.LogWarning("CheckUserAgreement");
        UserAgreementLoader.instance.CheckUserAgreement();
        
		// The same PatchCompleted flag is polled after each of the two patch start calls.
		DontDestroyRoot.StartResourcePatch();
		while (!DontDestroyRoot.PatchCompleted) yield return 0;
        PreLoader.instance.Init();
        
		yield break ;
    }

    public void Join()
    {
        if (joinning) return;
        
        ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);
        StartCoroutine_Auto(Join_(idField.Text));
    }

    
    IEnumerator Join_(string skey)
    {
        // Set before the first yield, so any later Join call returns early.
        joinning = true;
        GalrarexHub.BlockBecauseNowLoading = true ;
        NetworkHandler.instance.ConnectLogin(skey);
        
		while(  !NetworkHandler.instance.Connected ) yield return 0 ;
        Debug.Log("AvatarCreated : " + NetworkHandler.instance.AvatarCreated);
        if (NetworkHandler.instance.AvatarCreated)
        {
			
            SceneLoadFunctions.instance.LoadLevel("PetusVillage");
        }
        else
        {
            SceneLoadFunctions.instance.LoadLevel("AvatarSelect");
        }
    }
}
