using UnityEngine;

/// <summary>
/// Mercury 모듈 샘플입니다.
/// </summary>
public class MercurySample : MonoBehaviour
{
	public static DRATADEXMercuryPlugin mercuryPlugin = null;
	
	private static string uid = "12345678";
	
	/// <summary>
	/// This selects the live server, since staging is false. The uid is set last, after creation
	/// and logging.
	/// </summary>
	void Start()
	{
		Debug.Log("tester - start Mercury");
		//야후 모듈 객체 생성.
		mercuryPlugin = new DRATADEXMercuryPlugin();
		//야후 모듈 초기화.
		mercuryPlugin.createPlugin();
		//DRATADEX 로그 설정.
		mercuryPlugin.setLog(true);
		//빌드 환경 설정. 
		//true 일 땐 테스트 및 QA용 서버를 사용합니다.
		//false 일 땐 라이브 서버를 사용합니다.
		mercuryPlugin.setIsUsingStaging(false);
		//유저 UID 설정.
		mercuryPlugin.setUid( uid );
	}
	
	void OnApplicationPause(bool isPause)
	{
		if (isPause) 
		{
			mercuryPlugin.setPaused();
		}
		else
		{
			mercuryPlugin.setResumed();
		}
	}

	void OnGUI() 
	{
	}
}
