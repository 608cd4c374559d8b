/*
 * Creates the MoPub ad plugin, picks ad unit IDs by store, and offers static switches that show,
 * hide, move or refresh the ads through one shared plugin instance. Start must run before any
 * switch, since it assigns the static mopub field they all use. The switches read and write shared
 * flags on GalrarexHub. On a phone the single banner moves between the market and friend-village
 * positions; on a tablet the pad ad is toggled instead. Plugin events come back to MopubCallback,
 * which only logs them.
 */
using UnityEngine;
using System;

/// <summary>
/// This sets up the phone banner for every device, and the pad ad only on tablets. Other screens
/// call the static switches, and each switch returns at once while GalrarexHub.bIsIdiot is set.
/// </summary>
public class DRATADEXMopubScript : MonoBehaviour
{	
	public static DRATADEXMopubPlugin mopub = null;
	
	private bool isShow = false;
	
	private int startPosY = 100;
	private int offsetY = 10;
	private int height = 70;
	private int width = 320;
	
	private string message = string.Empty;
	
	void Start() 
	{
		mopub = new DRATADEXMopubPlugin();
		// DRATADEXMopubPlugin.conversionTracking ignores its argument and only calls
		// reportAppDownload, so null is passed here.
		mopub.conversionTracking(null);
		
		// getVersion logs the real version itself and always returns -1, so this line prints -1.
		Debug.Log("Module Version : " + mopub.getVersion());
		
		// Registers this GameObject's name and the method name MopubCallback as the target for
		// plugin events, so renaming either changes where events are delivered.
		mopub.setNotifier(gameObject.name, "MopubCallback");
		
		
		// Market names are matched exactly and case-sensitively, and any name not listed falls
		// through to the default IDs. Each branch sets the pad ID only on tablets, matching the
		// create and setAdProperty calls below.
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("tstore"  ))
		{
			mopub.setMopubID( DRATADEXMopubPlugin.AD_BANNER_ID , "YOUR_MOPUB_TSTORE_BANNER_ID" );
			if ( AndroidDevice.IsPad )
			{
				mopub.setMopubID( DRATADEXMopubPlugin.AD_PAD_ID , "YOUR_MOPUB_TSTORE_PAD_ID" );
			}
		}
		else if (DRATADEXHubAndroid.MARKET_NAME.Equals("olleh"  ))
		{
			mopub.setMopubID( DRATADEXMopubPlugin.AD_BANNER_ID , "YOUR_MOPUB_OLLEH_BANNER_ID" );
			if ( AndroidDevice.IsPad )
			{
				mopub.setMopubID( DRATADEXMopubPlugin.AD_PAD_ID , "YOUR_MOPUB_OLLEH_PAD_ID" );
			}
		}
		else if (DRATADEXHubAndroid.MARKET_NAME.Equals("oz"  ))
		{
			mopub.setMopubID( DRATADEXMopubPlugin.AD_BANNER_ID , "YOUR_MOPUB_OZ_BANNER_ID" );
			if ( AndroidDevice.IsPad )
			{
				mopub.setMopubID( DRATADEXMopubPlugin.AD_PAD_ID , "YOUR_MOPUB_OZ_PAD_ID" );
			}
		}
		else if( DRATADEXHubAndroid.MARKET_NAME.Equals("google.global"))
		{
			mopub.setMopubID( DRATADEXMopubPlugin.AD_BANNER_ID , "YOUR_MOPUB_GOOGLE_GLOBAL_BANNER_ID" );
			if ( AndroidDevice.IsPad )
			{
				mopub.setMopubID( DRATADEXMopubPlugin.AD_PAD_ID , "YOUR_MOPUB_GOOGLE_GLOBAL_PAD_ID" );
			}
		}		
		else
		{
			mopub.setMopubID( DRATADEXMopubPlugin.AD_BANNER_ID , "YOUR_MOPUB_DEFAULT_BANNER_ID" ); // with Google play store
			if ( AndroidDevice.IsPad )
			{
				mopub.setMopubID( DRATADEXMopubPlugin.AD_PAD_ID , "YOUR_MOPUB_DEFAULT_PAD_ID" );
			}
		}
		
		// Runs after the IDs are set above; the pad ad is created only on tablets, which is why
		// every later pad call in this class is guarded by AndroidDevice.IsPad.
		mopub.create( DRATADEXMopubPlugin.AD_BANNER_ID );
		if ( AndroidDevice.IsPad )
		{
			mopub.create( DRATADEXMopubPlugin.AD_PAD_ID );
		}
		
		// DRATADEXMopubPlugin.setAdProperty also sends the current Screen.height before the
		// position, so each placement uses the screen height at the moment of the call.
		mopub.setAdProperty( DRATADEXMopubPlugin.AD_BANNER_ID, AndroidDevice.MopubPosition.InMarket.X, AndroidDevice.MopubPosition.InMarket.Y, DRATADEXMopubPlugin.ALIGN_CC );
		if ( AndroidDevice.IsPad )
		{
			mopub.setAdProperty( DRATADEXMopubPlugin.AD_PAD_ID, AndroidDevice.MopubPosition.InFriendVillage.X, AndroidDevice.MopubPosition.InFriendVillage.Y, DRATADEXMopubPlugin.ALIGN_CC );
		}
	}
	
	void OnApplicationPause(bool isPause) 
	{
		if (isPause) 
		{	
			mopub.pause();
		}
		else 
		{	
			mopub.resume();
		}
	}
	
	public static void DeviceMoPubInit()
	{
		if( GalrarexHub.bIsIdiot )
		{
			return;
		}
	}
	
	/// <summary>
	/// Unlike the other switches, this ignores the loading, switch and popup locks and never
	/// touches the pad ad. Showing first moves the banner back to the market position, undoing any
	/// friend-village move.
	/// </summary>
	public static void DeviceMoPubIsHidden( bool _Hidden )
	{
		if( GalrarexHub.bIsIdiot )
		{
			return;
		}
		
		if( _Hidden == false )
		{
			mopub.setAdProperty( DRATADEXMopubPlugin.AD_BANNER_ID, AndroidDevice.MopubPosition.InMarket.X, AndroidDevice.MopubPosition.InMarket.Y, DRATADEXMopubPlugin.ALIGN_CC );
			mopub.setVisible( DRATADEXMopubPlugin.AD_BANNER_ID, DRATADEXMopubPlugin.AD_VISIBLE_BOTH );
		}
		else
		{
			mopub.setVisible( DRATADEXMopubPlugin.AD_BANNER_ID, DRATADEXMopubPlugin.AD_VISIBLE_NONE );
		}
	}
	
	public static void DeviceMoPubIsFriendVillage( bool _IsFriendVillage )
	{
		if( GalrarexHub.bIsIdiot )
		{
			return;
		}
		
		if( GalrarexHub.BlockBecauseNowLoading )
		{
			return;
		}
		
		// Stored before the switch and popup locks are checked, so the requested state is kept
		// even when a lock stops the change below.
		GalrarexHub.adMoPubOnDisplay = _IsFriendVillage;
		
		if( GalrarexHub.adMoPubSwitchLock )
		{
			return;
		}
		
		if( GalrarexHub.abMopubLockedBecauseShowingPopup )
		{
			Debug.LogError( "[GalrarexHub] abMopubLockedBecauseShowingPopup : " + GalrarexHub.abMopubLockedBecauseShowingPopup );
			return;
		}

		Debug.Log( "!!!! Mopub is friendVillage : " + _IsFriendVillage );
		
		// 일단 동시 출력 공지되었음.
		if( AndroidDevice.IsPad )
		{
			if( _IsFriendVillage )
			{
				mopub.setVisible( DRATADEXMopubPlugin.AD_PAD_ID, DRATADEXMopubPlugin.AD_VISIBLE_BOTH );	
			}
			else
			{
				mopub.setVisible( DRATADEXMopubPlugin.AD_PAD_ID, DRATADEXMopubPlugin.AD_VISIBLE_NONE );
			}
		}
		else
		{
			// On a phone the single banner is moved to the friend-village position before it is
			// shown; hiding leaves it there until DeviceMoPubIsHidden(false) moves it back.
			if( _IsFriendVillage )
			{
				mopub.setAdProperty( DRATADEXMopubPlugin.AD_BANNER_ID, AndroidDevice.MopubPosition.InFriendVillage.X, AndroidDevice.MopubPosition.InFriendVillage.Y, DRATADEXMopubPlugin.ALIGN_CC );
				mopub.setVisible( DRATADEXMopubPlugin.AD_BANNER_ID, DRATADEXMopubPlugin.AD_VISIBLE_BOTH );
			}
			else
			{
				mopub.setVisible( DRATADEXMopubPlugin.AD_BANNER_ID, DRATADEXMopubPlugin.AD_VISIBLE_NONE );	
			}
		}
	}
	
	/// <summary>
	/// Here true shows and false hides, the reverse of DeviceMoPubIsHidden's parameter. A value
	/// equal to the stored adMoPubIsRestore returns early, so repeated calls with the same value
	/// make no plugin calls.
	/// </summary>
	public static void DeviceMoPubSetHide( bool _flag )
	{
		if( GalrarexHub.bIsIdiot )
		{
			return;
		}
		
		if( GalrarexHub.BlockBecauseNowLoading )
		{
			return;
		}
		
		if( GalrarexHub.adMoPubSwitchLock )
		{
			return;
		}
		
		if( GalrarexHub.adMoPubIsRestore == _flag )
		{
			return;
		}
		
		if( GalrarexHub.abMopubLockedBecauseShowingPopup )
		{
			Debug.LogError( "[GalrarexHub] abMopubLockedBecauseShowingPopup" );
			return;
		}
		
		// Written only after every guard passes, unlike adMoPubOnDisplay above, so a call blocked
		// by a lock can be repeated with the same value and still take effect later.
		GalrarexHub.adMoPubIsRestore = _flag;
		
		// 일단 동시 출력 공지되었음.
		if( AndroidDevice.IsPad )
		{
			if( _flag )
			{
				mopub.setVisible( DRATADEXMopubPlugin.AD_PAD_ID, DRATADEXMopubPlugin.AD_VISIBLE_BOTH );	
			}
			else
			{
				mopub.setVisible( DRATADEXMopubPlugin.AD_PAD_ID, DRATADEXMopubPlugin.AD_VISIBLE_NONE );
			}
		}
		else
		{
			if( _flag )
			{
				mopub.setAdProperty( DRATADEXMopubPlugin.AD_BANNER_ID, AndroidDevice.MopubPosition.InFriendVillage.X, AndroidDevice.MopubPosition.InFriendVillage.Y, DRATADEXMopubPlugin.ALIGN_CC );
				mopub.setVisible( DRATADEXMopubPlugin.AD_BANNER_ID, DRATADEXMopubPlugin.AD_VISIBLE_BOTH );
			}
			else
			{
				mopub.setVisible( DRATADEXMopubPlugin.AD_BANNER_ID, DRATADEXMopubPlugin.AD_VISIBLE_NONE );	
			}
		}
	}
	
	/// <summary>
	/// Only bIsIdiot stops this call; it refreshes even while loading or while the popup lock is
	/// set.
	/// </summary>
	public static void DeviceMoPubForceRefreshAD()
	{
		if( GalrarexHub.bIsIdiot )
		{
			return;
		}
		
		mopub.refreshAdBanner( DRATADEXMopubPlugin.AD_BANNER_ID );
		if ( AndroidDevice.IsPad )
		{
			mopub.refreshAdBanner( DRATADEXMopubPlugin.AD_PAD_ID );
		}
	}
	
	private void MopubCallback(string callbackMsg) 
	{
		#region AD
		Debug.Log( "DRATADEXMopubScript MopubCallback : " + callbackMsg );
		// A non-numeric message throws FormatException here, and a null one becomes 0, which is
		// handled as AD_BANNER_ID. Numbers with no matching case are logged only by the line
		// above.
		int result = Convert.ToInt32(callbackMsg);
		switch ( result )
		{
			case DRATADEXMopubPlugin.AD_BANNER_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_BANNER_ID" );
				break;
			case DRATADEXMopubPlugin.AD_RECT_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_RECT_ID" );
				break;
			case DRATADEXMopubPlugin.AD_PAD_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_PAD_ID" );
				break;
			case DRATADEXMopubPlugin.AD_FULL_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_FULL_ID" );
				break;
			case DRATADEXMopubPlugin.AD_FULL_LOADED:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_FULL_LOADED" );
				break;
			case DRATADEXMopubPlugin.AD_DEFAULT_BANNER_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_DEFAULT_BANNER_ID" );
				break;
			case DRATADEXMopubPlugin.AD_DEFAULT_RECT_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_DEFAULT_RECT_ID" );
				break;
			case DRATADEXMopubPlugin.AD_DEFAULT_PAD_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_DEFAULT_PAD_ID" );
				break;
			case DRATADEXMopubPlugin.AD_DEFAULT_FULL_ID:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_DEFAULT_FULL_ID" );
				break;
			case DRATADEXMopubPlugin.AD_NETWORK_DISCONNECT_BANNER:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_NETWORK_DISCONNECT_BANNER" );
				break;
			case DRATADEXMopubPlugin.AD_NETWORK_DISCONNECT_RECT:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_NETWORK_DISCONNECT_RECT" );
				break;
			case DRATADEXMopubPlugin.AD_NETWORK_DISCONNECT_FULL:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_NETWORK_DISCONNECT_FULL" );
				break;
			case DRATADEXMopubPlugin.AD_NETWORK_DISCONNECT_PAD:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_NETWORK_DISCONNECT_PAD" );
				break;
			case DRATADEXMopubPlugin.AD_FULL_FAILED:
				Debug.Log( "DRATADEXMopubScript MopubCallback AD_FULL_FAILED" );
				break;
			case DRATADEXMopubPlugin.RESULT_AD_CLOSE_WEBVIEW:
				Debug.Log( "DRATADEXMopubScript MopubCallback RESULT_AD_CLOSE_WEBVIEW" );
				break;
		}
		#endregion
	}
}
