/*
 * Shows tutorial help as a paged dialog. OpenHelp or OpenHelp2 fetch a localized text for a
 * tutorial id, split it on '/' into pages and show the first page. ClickNext steps through the
 * pages and dismisses the panel after the last, and ClickSkip dismisses at once. A page may begin
 * with a tag such as <2>, which SetMessage uses to choose the character and emotion objects.
 * Completed reports whether the current help was finished or skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorMessegeHandler : MonoBehaviour
{
	static TutorMessegeHandler s_Instance = null;
	public static TutorMessegeHandler instance
	{
		// Returns null once a scene load has started, so callers must check for null.
		get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
	}

	public GameObject faceRoot ;
	public GameObject bodyRoot ;
    public GameObject happyRoot;
    public GameObject surpriseRoot;
    public GameObject badRoot;

    public GameObject MootaBodyRoot;
    public GameObject MootaHappyRoot;
    public GameObject MootaSurpriseRoot;
    public GameObject MootaBadRoot;

	public SpriteText msg ;
	public UIPanelManager panelManager ;
	public UIPanel panel;
	/// <summary>
	/// cnt is the index of the page shown and cnt_max is the number of pages.
	/// </summary>
	int cnt;
	int cnt_max;
	private bool completed ; 
	string[] tuto_msgs;

    public bool Completed
    {
        get { return completed; }
    }

    DatabaseHolder Table
    {
        get
        {
            return GlobalDataStore.instance.GetTodo();
        }
    }
    
	
	void Start()
    {
		completed = false ;

		cnt = 0;
		cnt_max = 4;
        s_Instance = this;
	}

	/// <summary>
	/// Example: the text "a/b/c" gives three pages. Clicks show b, then c, and the third click
	/// reaches cnt_max and dismisses the panel.
	/// </summary>
	public void ClickNext()
	{

		cnt++;
		if ( cnt == cnt_max )
		{
			panelManager.Dismiss( UIPanelManager.MENU_DIRECTION.Auto );
			completed = true;
			return ;

		}
		
		SetMessage( tuto_msgs[cnt] ) ;
	}
	public void ClickSkip()
	{
		panelManager.Dismiss( UIPanelManager.MENU_DIRECTION.Auto );
		completed = true;
	}

	public void OpenHelp( int tut_id )
	{
		Debug.Log( "#### OpenHelp : " + tut_id );
		// Id 1 also opens a confirm dialog, and id 608 places a treasure object, but only in the
		// player's own village.
		if (tut_id == 1){
			ConfirmController callback = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
			callback.SetHideYesBtn(false);
			callback.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(134));
		}else if (tut_id == 608 && VillageObjectManager.instance.IsMyVillage) {
            TreasureObjectManager.instance.MakeTreasureObject();
        }

		completed = false;
		cnt = 0;

		Debug.LogWarning( "Fuck Tutorial MissionTitle iid" + tut_id + "string : " + LanguagePack.Lang.Todo_MissionTitle( tut_id ) ) ;
		List<string> first_declare = new List<string>() ;
		string full_message = LanguagePack.Lang.Todo_StartExplain( tut_id ) ;
		Debug.LogWarning( "Fucking Tutorial total subTitle num "+  full_message);
		string[] tokens = full_message.Split( '/');

		foreach( string token in tokens )
		{
			first_declare.Add( token ) ;
			Debug.LogWarning( "Fucking Tutorial tokens(SubTitles)"+ token ) ;
		}

		if ( first_declare.Count > 0 )
		{
			tuto_msgs = first_declare.ToArray() ;
			SetMessage( tuto_msgs[0] );
			cnt_max = tuto_msgs.Length;
		}
		else
		{
			cnt_max = 1;
		}

		panelManager.BringIn( panel );
	}

	 /// <summary>
	 /// Pages like OpenHelp but reads the second explain text and runs no id-specific actions.
	 /// </summary>
	 public void OpenHelp2( int tut_id )
	{
		Debug.Log("#### OpenHelp : " + tut_id);

		completed = false ;
		cnt = 0;

		Debug.LogWarning( "Fuck Tutorial MissionTitle iid" + tut_id + "string : " + LanguagePack.Lang.Todo_MissionTitle( tut_id ) ) ;
		List<string> first_declare = new List<string>() ;
		string full_message = LanguagePack.Lang.Todo_StartExplain2( tut_id ) ;
		Debug.LogWarning( "Fucking Tutorial total subTitle num "+  full_message);
		string[] tokens = full_message.Split( '/');

		foreach( string token in tokens )
		{
			first_declare.Add( token ) ;
			Debug.LogWarning( "Fucking Tutorial tokens(SubTitles)"+ token ) ;
		}

		if ( first_declare.Count > 0 )
		{
			tuto_msgs = first_declare.ToArray() ;
			SetMessage( tuto_msgs[0] );
			cnt_max = tuto_msgs.Length;
		}
		else
		{
			cnt_max = 1;
		}

		panelManager.BringIn( panel );
	}

	/// <summary>
	/// Splits on '&lt;' and '&gt;', so "&lt;2&gt;Hello" gives ["", "2", "Hello"]. The number picks
	/// the emotion and only the third piece is shown as text.
	/// </summary>
	void SetMessage(string msgString)
	{
		string[] m = msgString.Split(new char[] { '<', '>' });  

        Debug.Log("Emotion full string "+msgString);
         

        // Emotion is not exist
        // just show only message.
        faceRoot.gameObject.layer = 0;
        bodyRoot.gameObject.layer = 0;
        // All emotion objects, recursively, plus the base face, body and Moota body are reset to
        // layer 0, so none keeps layer 8 from an earlier page.
        GameobjectPlaceUtil.SetLayerRecursively(happyRoot.transform, 0);
        GameobjectPlaceUtil.SetLayerRecursively(surpriseRoot.transform, 0);
        GameobjectPlaceUtil.SetLayerRecursively(badRoot.transform, 0);

        MootaBodyRoot.gameObject.layer = 0;
        GameobjectPlaceUtil.SetLayerRecursively(MootaHappyRoot.transform, 0);
        GameobjectPlaceUtil.SetLayerRecursively(MootaSurpriseRoot.transform, 0);
        GameobjectPlaceUtil.SetLayerRecursively(MootaBadRoot.transform, 0);

		// With no tag the whole string is shown, and only the base face and body move to layer 8.
		if (m.Length < 3) {
			msg.Text = msgString;
			
			faceRoot.gameObject.layer = 8;
			bodyRoot.gameObject.layer = 8;
			return;
		}

        Debug.Log("Emotion number : ]" + m[1] + "[");
        // int.Parse throws if the tag holds anything but an integer.
        int _emotionNum = int.Parse(m[1]);
        TodoInvenItem _currentTodo = TutorialSequenceManager.instance.CurrentTodo;




        // Emotions 5 to 8 use the Moota body instead of the base face and body. Emotions 2, 3 and
        // 4 add the happy, surprise and bad objects to the base, and 6, 7 and 8 add the Moota
        // versions.
        if (_emotionNum == 5 
            || _emotionNum == 6
            || _emotionNum == 7
            || _emotionNum == 8)
        { 
            MootaBodyRoot.gameObject.layer = 8;
        }
        else
        {
            faceRoot.gameObject.layer = 8;
            bodyRoot.gameObject.layer = 8;
        }

        if (_emotionNum == 2)
        {
            GameobjectPlaceUtil.SetLayerRecursively(happyRoot.transform, 8);
        }
        if (_emotionNum == 3)
        {
            GameobjectPlaceUtil.SetLayerRecursively(surpriseRoot.transform, 8);
        }
        if (_emotionNum == 4)
        {
            GameobjectPlaceUtil.SetLayerRecursively(badRoot.transform, 8);
        }

        if (_emotionNum == 6)
        {
            GameobjectPlaceUtil.SetLayerRecursively(MootaHappyRoot.transform, 8);
        }
        if (_emotionNum == 7)
        {
            GameobjectPlaceUtil.SetLayerRecursively(MootaSurpriseRoot.transform, 8);
        }
        if (_emotionNum == 8)
        {
            GameobjectPlaceUtil.SetLayerRecursively(MootaBadRoot.transform, 8);
        }
       


		msg.Text = m[2];
		
	}
	
	/// <summary>
	/// Marks the help as finished without touching the panel; the id is ignored.
	/// </summary>
	public void OpenFinish( int tut_id )
	{
		completed = true;
	}
}
