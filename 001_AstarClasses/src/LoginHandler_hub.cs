/*
 * Logs in through the hub, either at once when a hub session already exists or after the user
 * enters an id and password. Join sends the credentials and starts a single polling coroutine that
 * calls the hub callback handler each frame until it reports success. If the hub is then logged
 * in, Join_ connects to the game server with the hub ids and loads the village or avatar select
 * scene. A failed hub login clears both text fields.
 */
using System.Collections;
using UnityEngine;

public class LoginHandler_hub : MonoBehaviour
{
    public UITextField idField;
    public UITextField pwField;
    bool joinning;
    /// <summary>
    /// Keeps a second polling coroutine from starting when Join is pressed several times.
    /// </summary>
    bool pollingHub;

    bool isLoginGalrarexHub;
    bool successConnectGalrarexHub;

    void Start()
    {
		joinning = false;
        isLoginGalrarexHub = false;
        successConnectGalrarexHub = false;

		GalrarexHub.StartProgress(false, 0);
		GalrarexHub.HubShowHubIcon();

        isLoginGalrarexHub = GalrarexHub.HubIsLogin();
        if (isLoginGalrarexHub)
        {
            // Login By HUB
            StartCoroutine_Auto(Join_(GalrarexHub.HubGetUniqueUserID(),
                                            GalrarexHub.HubGetUniqueDeviceID(),
                                            GalrarexHub.HubGetSessionKey(),
                                            GalrarexHub.DeviceCurrentDeviceUniqueIdentifier(),
                                            GalrarexHub.DeviceGetMacAddress(),
                                            1)
                            );
        }
    }

    public void Join()
    {
        if (joinning) return;

        // Login with HUB Manually
        GalrarexHub.HubLSendUserData(idField.Text, pwField.Text);// send user data to manager
        GalrarexHub.HubStartLogin();// start

		if (!pollingHub)
		{
			pollingHub = true;
			StartCoroutine_Auto(ConnectedHub_()) ; 
		}
		}

		IEnumerator ConnectedHub_(){
			
			while(!successConnectGalrarexHub){
				successConnectGalrarexHub = GalrarexHub.HubCallbackHandler();
				yield return 0; // Waiting for Hub Login & Go Next Scene
			}
			pollingHub = false;
			
			isLoginGalrarexHub = GalrarexHub.HubIsLogin();
			if (isLoginGalrarexHub)
			{
				Debug.Log("[Unity] Connected Galrarex HUB");
        // Login By HUB
        StartCoroutine_Auto(Join_(GalrarexHub.HubGetUniqueUserID(),
                                            GalrarexHub.HubGetUniqueDeviceID(),
                                            GalrarexHub.HubGetSessionKey(),
                                            GalrarexHub.DeviceCurrentDeviceUniqueIdentifier(),
                                            GalrarexHub.DeviceGetMacAddress(),
                                            1)
                            );
			}
			else
			{
				idField.Text = string.Empty;
				pwField.Text = string.Empty;
				// Resetting the success flag lets the next Join poll the hub again.
				successConnectGalrarexHub = false;
				Debug.Log("[Unity] Not Connected Galrarex HUB");
			}
			
		}

		IEnumerator Join_(int uid, int did, string skey, string udid, string macaddress, int type)
		{
			
			joinning = true;
			
			// Logs in with type 1 and an empty last argument, and shows the progress panel while
			// it waits for the connection.
			NetworkHandler.instance.ConnectLoginHub(uid, did, skey, udid, macaddress, type, string.Empty);
			ProgressPanelHandler.instance.OpenProgress("Downloading", 10);
			while( !NetworkHandler.instance.Connected ) yield return 0;

			GalrarexHub.HubHideHubIcon();
			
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
