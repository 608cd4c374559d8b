/*
 * Shows the user agreement screen when the stored agreement number differs from the last one the
 * user accepted, and records acceptance when it is closed. Both numbers live in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class UserAgreementLoader : MonoBehaviour
{

	AssetBundle bundle;
	AssetBundleManager.PatchedFile pfile;

	static UserAgreementLoader s_Instance = null;
	
	public static UserAgreementLoader instance {
		get {
			return s_Instance;
		}
	}

	// Use this for initialization
	void Start () {
		s_Instance = this;
		DontDestroyOnLoad( this );
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	/// <summary>
	/// Returns false when NewAgreement is missing. It shows the agreement and returns true when
	/// OldAgreement is missing or differs. For example, New=3 and Old=2 shows it.
	/// </summary>
	public bool CheckUserAgreement() {
		int oldAgreement = 0  	;
		int newAgreement = 0;

		if( !PlayerPrefs.HasKey("NewAgreement") ) {
			return false;
		} else {
			newAgreement = PlayerPrefs.GetInt("NewAgreement");
		}

		if( PlayerPrefs.HasKey("OldAgreement")) {
			oldAgreement = PlayerPrefs.GetInt("OldAgreement" );
			if( oldAgreement != newAgreement ) {
				StartCoroutine_Auto( LoadAgreement_() );
				return true;
			}
		} else {
			StartCoroutine_Auto( LoadAgreement_() );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Touch input is blocked only for the frame before the prefab is instantiated.
	/// </summary>
	IEnumerator LoadAgreement_() {
		int key = InputDataManagerReal.instance.OnlyTouchBlockInput();

		yield return 0;
		
		GameObject go = GameObject.Instantiate( ResourcesBundle.Load("_UIPrefabs/UserAgreement", typeof(GameObject)), Vector3.zero, Quaternion.identity ) as GameObject;
		
		InputDataManagerReal.instance.UnBlockInput(key);

	}


	public void CloseAgreement()
	{
		// Copying NewAgreement into OldAgreement makes the next CheckUserAgreement return false
		// until NewAgreement changes.
		PlayerPrefs.SetInt("OldAgreement", PlayerPrefs.GetInt("NewAgreement"));
		PlayerPrefs.Save();
	}
}
