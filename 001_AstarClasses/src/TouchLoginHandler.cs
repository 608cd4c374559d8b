/*
 * Runs hub login as a small state machine. It first tries hub auto login, and if that leaves no
 * session it waits for a touch to open the hub login screen. Once logged in, JoinGame sends the
 * login request, loads the full inventory and connects the magic inventory. It then loads the
 * world scene if an avatar is already selected, otherwise the avatar select scene. A failed manual
 * login goes back to waiting for a touch.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class TouchLoginHandler : MonoBehaviour
{
    private enum LoginState
    { 
        HUB_AUTO_LOGIN,
		HUB_LOGIN_INPUT,
        JOIN_GAME,
    }

    private LoginState m_eLoginState;
    /// <summary>
    /// Touches are counted only while this is true. HubLogin clears it before its first yield, so
    /// one touch starts just one login attempt.
    /// </summary>
    private bool m_bTouchInput;

	void Awake()
    {
    
    }

	void Start()
    {
        m_eLoginState   = LoginState.HUB_AUTO_LOGIN;
        m_bTouchInput   = false;
 
        StartCoroutine_Auto(HubAutoLogin());
    }

    void Update()
    {
        int Touchcount = 0;
        if (m_bTouchInput)
        {
            foreach (Touch touch in Input.touches)
            {
                // Ended and canceled touches are not counted, so only a finger still on the screen
                // triggers login.
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                    Touchcount ++;
            }
        }

        if (m_eLoginState == LoginState.HUB_LOGIN_INPUT && Touchcount > 0)
            StartCoroutine_Auto(HubLogin());
    }

    IEnumerator HubAutoLogin()
    {
        GalrarexHub.HubAutoLogin();
        Debug.Log("[Unity] HubAutoLogin()");
        // Waits while the hub is still connecting, then branches on whether auto login succeeded.
        while (GalrarexHub.HubIsLoginConnect())
			yield return 0;
       
		
        if (GalrarexHub.HubIsLogin())
        {
            m_eLoginState = LoginState.JOIN_GAME;
            StartCoroutine_Auto(JoinGame());
        }
        else
        {
            m_bTouchInput = true;
            m_eLoginState = LoginState.HUB_LOGIN_INPUT;
        }
		yield break ;
    }

    IEnumerator JoinGame()
    {
       	GalrarexHub.StartProgress(false, 0);
		yield return 0;

        Debug.Log("[Unity] UID:" + GalrarexHub.HubGetUniqueUserID() + ", DID:" + GalrarexHub.HubGetUniqueDeviceID());
        
		ServerReply reply = RequestInterface.Req_LoginHub(GalrarexHub.HubGetUniqueUserID(),
                                    GalrarexHub.HubGetUniqueDeviceID(),
                                    GalrarexHub.HubGetSessionKey(),
                                    GalrarexHub.DeviceCurrentDeviceUniqueIdentifier(),
                                    GalrarexHub.DeviceGetMacAddress(),
                                    1,string.Empty);
        
        while (reply.packetBundle == null) 
			yield return 0;
		Debug.LogWarning("Connected account "+reply.packetBundle.avatar.hair);
		ServerReply inventory = StackedPackets.instance.GetAllInventory();
		while (inventory.packetBundle == null) yield return 0;
		MagicsInventory.instance.Connect(false) ;
		while( !MagicsInventory.instance.Connected ) yield return 0 ;
		
		if (AvatarDataStore.SelectedAvatar != null)
			SceneLoadFunctions.instance.LoadLevel("PetusWorld");
		else
			SceneLoadFunctions.instance.LoadLevel("AvatarSelect");
	}
	IEnumerator HubLogin()
	{
		m_bTouchInput = false;

		GalrarexHub.HubShowMain(null);
        while (GalrarexHub.HubIsLoginConnect())
        {
			yield return 0;
		}
        // GalrarexHub loginUI show and login
        if (GalrarexHub.HubIsLogin())
        {
            // If already logged in, destroys the hub main view when it reports closed, then joins.
            if( GalrarexHub.HubIsMainClose() )
                GalrarexHub.HubDestoryMain();

            m_eLoginState = LoginState.JOIN_GAME;
            StartCoroutine_Auto(JoinGame());
            yield break;
        }
        // Otherwise waits for the user to close the hub view, then checks the login state again.
        while (!GalrarexHub.HubIsMainClose())
        {
            yield return 0;
        }
        // check login state
        if (GalrarexHub.HubIsLogin())
        {
            m_eLoginState = LoginState.JOIN_GAME;
          
			StartCoroutine_Auto(JoinGame());
			
            yield break;
        }

        // Login fail
        m_bTouchInput = true;
        m_eLoginState = LoginState.HUB_LOGIN_INPUT;
    }
	
}
