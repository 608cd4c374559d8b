using UnityEngine;

/// <summary>
/// Ad IDs, default-ad codes, disconnect and failure codes and RESULT_AD_CLOSE_WEBVIEW share one int
/// space. MopubCallback switches on all of them, so a new code must not reuse an existing value.
/// </summary>
public abstract class DRATADEXMopubPluginInterface
{
	/// <summary>
	/// This is the only screen type that setAdProperty sends.
	/// </summary>
	public const int SCREEN_DEVICE = 1;
	
	/// <summary>
	/// SIZE_WIDTH/SIZE_HEIGHT go in the bandwidth parameter and SIZE_* sizes in adSize. Their equal
	/// values therefore do not clash.
	/// </summary>
	public const int SIZE_WIDTH = 0;
	public const int SIZE_HEIGHT = 1;
	public const int SIZE_320_50 = 0;
	public const int SIZE_300_250 = 1;
	public const int SIZE_728_90 = 2;
	public const int SIZE_FULL = 3;
	
	public const int ALIGN_LT = 0;
	public const int ALIGN_CT = 1;
	public const int ALIGN_RT = 2;
	public const int ALIGN_LC = 3;
	public const int ALIGN_CC = 4;   // default
	public const int ALIGN_RC = 5;
	public const int ALIGN_LB = 6;
	public const int ALIGN_CB = 7;
	public const int ALIGN_RB = 8;
	
	public const int AD_VISIBLE_NONE = 0;
	public const int AD_VISIBLE_BOTH = 1;
	public const int AD_VISIBLE_C2SAD = 2;
	
	public const int AD_BANNER_ID = 0;
	public const int AD_RECT_ID = 1;
	public const int AD_PAD_ID = 2;
	public const int AD_FULL_ID = 3;
	public const int AD_FULL_LOADED = 4;
	
	public const int AD_DEFAULT_BANNER_ID = 21;
	public const int AD_DEFAULT_RECT_ID = 22;
	public const int AD_DEFAULT_PAD_ID = 23;
	public const int AD_DEFAULT_FULL_ID = 24;
	
	public const int AD_NETWORK_DISCONNECT_BANNER = 26;
	public const int AD_NETWORK_DISCONNECT_RECT = 27;
	public const int AD_NETWORK_DISCONNECT_FULL = 28;
	public const int AD_NETWORK_DISCONNECT_PAD = 29;
	public const int AD_FULL_FAILED = 30;
	
	public const int RESULT_AD_CLOSE_WEBVIEW = 35;
	
	public abstract int getVersion();
	public abstract int getAdSize( int adSize, int screenType, int bandwidth );
	public abstract int getScreenSize( int bandwidth );
	
	public abstract void conversionTracking( string trackingID );
	public abstract void setLog( bool isLog );
	public abstract void setNotifier( string unityObjName, string unityFuncName );
	public abstract void setMopubID( int adSize, string mopubID );
	public abstract void create( int adSize );
	public abstract void setAdProperty( int adSize, int x, int y, int align );
	public abstract void setVisible( int adSize, int isVisible );
	public abstract void refreshAdBanner( int adSize );
	public abstract void setAutoRefreshState( bool enable );
	public abstract void destroy( int adSize );
	public abstract void pause();
	public abstract void resume();
}

/// <summary>
/// DRATADEX Mopup 모듈을 제어하는 클래스입니다.
/// </summary>
public class DRATADEXMopubPlugin : DRATADEXMopubPluginInterface
{
	/// <summary>
	/// Every method forwards to this Java object, so the class works only in an Android player.
	/// </summary>
	private AndroidJavaObject mopub;
	
	/// <summary>
	/// DRATADEX Mopup 모듈 처리를 위한 UnityPlayer 객체 생성.
	/// (내부 생성)
	/// </summary>
	public DRATADEXMopubPlugin() 
	{
		// The Java plugin is bound to the activity that is current at construction time.
		AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity");     		

        //Create a MopubPluginClass
		mopub = new AndroidJavaObject("com.galrarex.ad.mopub.plugin.MopubUnityPlugin", activity);
	}
	
	/// <summary>
	/// 모듈의 버전을 로그로 출력합니다.
	/// </summary>
	/// <returns>
	/// 항상 -1.
	/// </returns>
	public override int getVersion()
	{
		// The version string is only logged. This method always returns -1, so callers that print
		// the result see -1.
		string moduleVersion = mopub.Call<string>("getVersion");
        Debug.Log("Mopub module version : " + moduleVersion);
		
		return -1;
	}
	
	/// <summary>
	/// adSize에 따라 사용할 광고 사이즈를 반환합니다.
	/// </summary>
	/// <param name='adSize'>
	/// 광고 바의 사이즈.
	/// SIZE_320_50 = 0;
	/// SIZE_300_250 = 1;
	/// SIZE_728_90 = 2;
	/// SIZE_FULL = 3;
	/// </param>
	/// <param name='screenType'>
	/// 화면 타입.
	/// SCREEN_DEVICE = 1;
	/// </param>
	/// <param name='bandwidth'>
	/// 가로 또는 세로 구분.
	/// SIZE_WIDTH = 0;
	/// SIZE_HEIGHT = 1;
	/// </param>
	/// <returns>
	/// 지정된 사이즈 광고 바를 출력할 경우의 사이즈.
	/// </returns>
	public override int getAdSize(int adSize, int screenType, int bandwidth)
	{
		return mopub.Call<int>("getAdSize", adSize, screenType, bandwidth);
	}
	
	/// <summary>
	/// bandwidth에 따라 단말의 세로 또는 가로 사이즈를 반환합니다.
	/// </summary>
	/// <param name='bandwidth'>
	/// 가로 또는 세로 구분.
	/// SIZE_WIDTH = 0;
	/// SIZE_HEIGHT = 1;
	/// </param>
	/// <returns>
	/// 단말의 세로 또는 가로 사이즈.
	/// </returns>
	public override int getScreenSize(int bandwidth)
	{
		return mopub.Call<int>("getScreenSize", bandwidth);
	}
	
	/// <summary>
	/// 앱 다운로드를 리포트하여 앱 전환율을 측정합니다.
	/// </summary>
	/// <param name='trackingID'>
	/// 사용하지 않습니다.
	/// </param>
	public override void conversionTracking( string trackingID )
	{
		// trackingID is never forwarded. reportAppDownload takes no arguments.
		mopub.Call( "reportAppDownload");
	}
	
	
	/// <summary>
	/// 콘솔로그를 on/off합니다.
	/// </summary>
	/// <param name='isLog'>
	/// 콘솔로그를 on/off 여부.
	/// true = 콘솔로그 on;
	/// false = 콘솔로그 off;
	/// </param>
	public override void setLog(bool isLog)
	{
		mopub.Call("setLog", isLog);
	}
	
	/// <summary>
	/// SDK 2.0 부터는 광고 탭 동작을 위해 노티피어가 반드시 필요합니다.
	/// </summary>
	/// <param name='unityObjName'>
	/// Unity 오브젝트명.
	/// </param>
	/// <param name='unityFuncName'>
	/// Unity 함수명.
	/// </param>
	public override void setNotifier(string unityObjName, string unityFuncName) 
	{
		mopub.Call("setNotifier", unityObjName, unityFuncName);
	}
	
	/// <summary>
	/// 광고 플랫폼에서 잇는 앱의 Mopup ID를 설정합니다.
	/// </summary>
	/// <param name='mopubID'>
	/// ID
	/// </param>
	public override void setMopubID(int adSize, string mopubID)
	{
		mopub.Call("setMopubID", adSize, mopubID);
	}
	
	/// <summary>
	/// 광고를 화면에 보여줄 수 있도록 설정합니다.
	/// 배너 광고 : create(AD_BANNER_ID);
	/// 전면 광고 : create(AD_FULL_ID);
	/// </summary>
	/// <param name='adSize'>
	/// 광고 바의 사이즈.
	/// AD_BANNER_ID = 0;
	/// AD_RECT_ID = 1;
	/// AD_PAD_ID = 2;
	/// AD_FULL_ID = 3;
	/// AD_FULL_LOADED = 4;
	/// </param>
	public override void create(int adSize) 
	{
		// The leading 0 is the same fixed value that setAdProperty and the setVisible calls send.
		mopub.Call("adCreate", 0, adSize);
	}
	
	/// <summary>
	/// 광고가 출력될 위치 및 배열에 대한 설정입니다.
	/// x, y : 화면 상에서 광로가 출력될 x, y 절대 좌표.
	/// align : 광고가 출력 되는 방향. (기본값 : ALIGN_CC).
	/// </summary>
	/// <param name='adSize'>
	/// 광고 바의 사이즈.
	/// AD_BANNER_ID = 0;
	/// AD_RECT_ID = 1;
	/// AD_PAD_ID = 2;
	/// AD_FULL_ID = 3;
	/// AD_FULL_LOADED = 4;
	/// </param>
	/// <param name='x'>
	/// 광고가 출력될 X 절대 좌표.
	/// </param>
	/// <param name='y'>
	/// 광고가 출력될 Y 절대 좌표.
	/// </param>
	/// <param name='align'>
	/// 광고가 출력 되는 방향.
	/// ALIGN_LT = 0;
	/// ALIGN_CT = 1;
	/// ALIGN_RT = 2;
	/// ALIGN_LC = 3;
	/// ALIGN_CC = 4;   기본값
	/// ALIGN_RC = 5;
	/// ALIGN_LB = 6;
	/// ALIGN_CB = 7;
	/// ALIGN_RB = 8;
	/// </param>
	public override void setAdProperty(int adSize, int x, int y, int align)
	{
		// The current Unity screen height is sent before each placement, so the Java side gets a
		// fresh value every time.
		mopub.Call("setUnityGameScreenHeight", Screen.height);
		// x and y are absolute coordinates. The screen type is always SCREEN_DEVICE and the last
		// argument is always 0.
		mopub.Call("setAdProperty", 0, adSize, SCREEN_DEVICE, x, y, align, 0);
	}
	
	/// <summary>
	/// 광고의 출력 여부를 설정합니다.
	/// </summary>
	/// <param name='adSize'>
	/// 광고 바의 사이즈.
	/// AD_BANNER_ID = 0;
	/// AD_RECT_ID = 1;
	/// AD_PAD_ID = 2;
	/// AD_FULL_ID = 3;
	/// AD_FULL_LOADED = 4;
	/// </param>
	/// <param name='visibleType'>
	/// 광고 출력 여부.
	/// AD_VISIBLE_NONE = 0;
	/// AD_VISIBLE_BOTH = 1;
	/// AD_VISIBLE_C2SAD = 2;
	/// </param>
	public override void setVisible(int adSize, int visibleType)
	{
		// Only AD_BANNER_ID through AD_FULL_ID reach Java. AD_FULL_LOADED or any other value is
		// ignored without error.
		switch(adSize) {
		case AD_BANNER_ID:
			mopub.Call("setVisibleAdBanner", 0, visibleType);
			break;
		case AD_RECT_ID:
			mopub.Call("setVisibleAdRect", 0, visibleType);
			break;
		case AD_PAD_ID:
			mopub.Call("setVisibleAdPad", 0, visibleType);
			break;
		case AD_FULL_ID:
			mopub.Call("setVisibleAdFull", 0, visibleType);
			break;
		}
	}
	
	/// <summary>
	/// 광고 사이즈에 따라 광고를 다시 로드합니다.
	/// 광고를 다시로드하는 이유. 
	/// 첫 광고 로드 후 1분이 경과하면 새로운 광고를 요청해 지속적으로 수입 효과를 냅니다.
	/// 어차피 이후부턴 신규 광고가 40초 주기로 붙지만 우선 1분이 경과하면 덧 붙이는 형태입니다.
	/// </summary>
	/// <param name='adSize'>
	/// 광고 바의 사이즈.
	/// AD_BANNER_ID = 0;
	/// AD_RECT_ID = 1;
	/// AD_PAD_ID = 2;
	/// AD_FULL_ID = 3;
	/// AD_FULL_LOADED = 4;
	/// </param>
	public override void refreshAdBanner(int adSize)
	{
		// Unlike create and setVisible, this call has no leading 0 before adSize.
		mopub.Call("refreshAdBanner", adSize);
	}
	
	/// <summary>
	/// Mopub 광고는 광고 출력 공지후 1분이 경과하면 새로운 광고를 요청해 지속적으로 수입효과를 냅니다. 어차피 이후부턴 신규광고가 40초 주기로 불지만 우선 1분이 경과하면 덧 붙이는 형태입니다. 상황에 맞게 이용해 주세요.
	/// </summary>
	/// <param name='enable'>
	/// 광고 주기적 변경 여부를 설정.
	/// true = 사용; 기본값
	/// false = 사용하지 않음;
	/// </param>
	public override void setAutoRefreshState(bool enable)
	{
		mopub.Call("setAutoRefreshState", enable);
	}
	
	/// <summary>
	/// 광고를 포함한 플러그인의 모든 자원을 해제합니다.
	/// </summary>
	/// <param name='adSize'>
	/// 광고 바의 사이즈.
	/// AD_BANNER_ID = 0;
	/// AD_RECT_ID = 1;
	/// AD_PAD_ID = 2;
	/// AD_FULL_ID = 3;
	/// AD_FULL_LOADED = 4;
	/// </param>
	public override void destroy(int adSize)
	{
		// Only the ad named by adSize is passed to the Java side.
		mopub.Call("destroy", adSize);
	}
	
	/// <summary>
	/// 광고의 일시 정지합니다.
	/// </summary>
	public override void pause()
	{
		// The sample scripts call pause and resume from OnApplicationPause.
		mopub.Call("pause");
	}
	
	/// <summary>
	/// 광고를 다시 시작합니다.
	/// </summary>
	public override void resume()
	{
		mopub.Call("resume");
	}
}
