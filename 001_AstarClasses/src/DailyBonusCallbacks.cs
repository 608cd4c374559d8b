/*
 * Drives the daily-bonus calendar panel in one coroutine: it parses an eight-token,
 * underscore-separated day string and sends the daily-bonus request. It then fills the month grid
 * and reward slots from the daily-bonus table and waits for the server reply. From the reply it
 * grants new items, stamps attended days and hides rewards already collected. Today's stamp is
 * placed last with an animation. If the reply lists bonuses for today, a second coroutine shows a
 * greeting dialog and then one dialog per bonus, each waiting for its yes button, before Close
 * marks the panel completed and has DailyBonusHandler destroy it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class DailyBonusCallbacks : MonoBehaviour
{

	public GameObject dayGridRoot;

	public BonusDisplay[] bonusDisplays;
	public BonusDisplay monthlyBonusDisplay;
	public UIPanelManager panelManager;
	public UIPanel panel;

	public SpriteText month_ui;
	
	public GameObject dailyStamp;
	
	private bool completed_ = false;
	
	/// <summary>
	/// Keyed by day of month (1..totalDays), valued by that day's grid label; filled in Setup_ only
	/// for cells that fall inside the month.
	/// </summary>
	private Dictionary< int, SpriteText > gridMap = new Dictionary< int, SpriteText >();
	/// <summary>
	/// Keyed by grid cell number, taken from the cell's object name, not by day of month, so
	/// ShowConfirms walks cell positions.
	/// </summary>
	private Dictionary< int, GameObject > stampMap = new Dictionary< int, GameObject >();
	
	/// <summary>
	/// Index 0 is filler, so the month token (1..12) indexes its name directly.
	/// </summary>
	private string[] monthString = new string[13] {
		"zero",
		"January",
		"February",
		"March",
		"April",
		"May",
		"June",
		"July",
		"August",
		"September",
		"October",
		"November",
		"December"
	};
	
	/// <summary>
	/// Cleared by NextConfirm when a dialog's yes button fires; ShowConfirms sets it true before
	/// each dialog and spins until it drops.
	/// </summary>
	private bool inConfirm = true;
  	public bool Completed { get { return completed_; } }

	public void Setup( string dayinfo )
	{
		StartCoroutine_Auto( Setup_( dayinfo ) );
	}
	
	private IEnumerator Setup_( string dayinfo )
	{

		// Input stays blocked until the reply is processed, so each exit path must call
		// UnBlockInput with this key, as the token-count check below does.
		int blockkey = InputDataManagerReal.instance.BlockInput();
		
		string[] toks = dayinfo.Split( '_' );

	
		// Tokens in order: year, month, day, hour, minute, offset, first grid cell of the month,
		// days in the month; any other count marks the panel completed without showing it.
		if ( toks.Length != 8)
		{
			Debug.LogError("Day string info is wrong " + dayinfo + "  tokens : " + toks.Length);
			completed_ = true;
			InputDataManagerReal.instance.UnBlockInput(blockkey);
			yield break;
		}

		yield return 0;
		
		int year = int.Parse( toks[0] );
		int month = int.Parse( toks[1] );
		int day = int.Parse( toks[2] );
		int hour = int.Parse( toks[3] );
		int min = int.Parse( toks[4] );
		int offset = int.Parse( toks[5] );
		int firstDay = int.Parse( toks[6] );
		int totalDays = int.Parse( toks[7] );
		
		// The first five tokens are joined with no separator to form the request parameter.
		string todayparam = toks[0] + toks[1] + toks[2] + toks[3] + toks[4];
		
		// The request goes out before the grid is built and is only polled further down, so the
		// layout work overlaps the wait.
		ServerReply reply = RequestInterface.Req_DayBonusGet( todayparam, offset );

		Debug.LogError("TotalDay : " + totalDays);
		
		// 그리드를 초기화 한다 : 오늘 및 해당 월의 날짜를 표현함.
		int cnt = dayGridRoot.transform.childCount;
		
		for( int i=0; i<cnt; ++i )
		{
			Transform tr = dayGridRoot.transform.GetChild( i );
			Debug.LogWarning("Tr day : " + tr.gameObject.name );
			// Each child cell is named by its cell number. With firstDay 3 and totalDays 30, cell
			// 3 maps to day 1 and cell 32 to day 30, while cells 1, 2 and 33 onward are skipped.
			int nameNum = int.Parse( tr.gameObject.name );
			
			if ( nameNum < firstDay ) continue;
			if ( nameNum - firstDay + 1 > totalDays ) continue;
			
			SpriteText spt = tr.gameObject.GetComponent< SpriteText >();
			gridMap.Add( nameNum - firstDay + 1 , spt );
			Debug.LogError("Add Day : " + (nameNum - firstDay + 1) );
		}
		
		// 현재 월
		month_ui.Text = monthString[month];

		// 모든 그리드 내용 초기화
		for( int i=1; i<=31; ++i )
		{
			if ( false == gridMap.ContainsKey( i ) )  continue;
			
			gridMap[i].Text = string.Empty + i;
		}

		// 보상 아이템 구축
		DatabaseHolder holder = GlobalDataStore.instance.GetDailybonusHolder();
		// A key equal to month+14 fills the monthly slot; key 0 and other keys above 14 are
		// skipped; the remaining keys fill bonusDisplays at index key-2, so key 9 fills slot 7. An
		// item that is not found leaves its slot unchanged.
		foreach( KeyValuePair<int, Dictionary< string, string >> pair in holder._database )
		{
			// 현재 월과 동일하면 이 아이템을 월간 보상으로 표시.
			if ( (pair.Key-14) == month )
			{
				GeneralItem monthlyBonusItem = MarketDataInterface.GetGeneralItem( int.Parse( pair.Value["ItemBonus"] ) );
				monthlyBonusDisplay.SetItem( monthlyBonusItem );
			}
			else if ( 0 == pair.Key ) continue;
			else if ( 14 < pair.Key ) continue;
			else
			{
				GeneralItem bonusItem = MarketDataInterface.GetGeneralItem( int.Parse( pair.Value["ItemBonus"] ) );
				
				if ( null == bonusItem ) continue;
				if ( pair.Key - 2 < bonusDisplays.Length )
				{
					bonusDisplays[ pair.Key - 2 ].SetItem( bonusItem );
				}
			}
		}

		panelManager.BringInImmediate( panel, UIPanelManager.MENU_DIRECTION.Forwards );

		yield return 0;

		// Polls once per frame, with no timeout, until the reply's bundle arrives.
		while ( reply.packetBundle == null )
			yield return 0;

		PacketBundle.calendar_ cal = reply.packetBundle.calendar;
		PacketBundle.dayrewards_ dayrewards = reply.packetBundle.dayrewards;
		
		List< int > todayBids = new List< int >();

		// 새로 받은 보상 처리
		if ( dayrewards != null )
		{
			// Each bid in the reply is kept for the confirm dialogs. Bid 1 is the greeting and
			// grants nothing; other bids found in the table grant that row's ItemBonus to the
			// inventory.
			foreach( PacketBundle.dailyBonus dbonus in dayrewards.drs )
			{
				todayBids.Add( dbonus.bid );
				
				// 1번은 인삿말 처리임
				if ( dbonus.bid == 1 )
				{
					
					continue;
				}
				else if ( holder._database.ContainsKey( dbonus.bid ) )
				{
					string s_iid = holder.Column( dbonus.bid ).Cell("ItemBonus");
					int b_iid = int.Parse( s_iid );
					InvenInterface.InsertItem( b_iid, false );
				}	
			}	
			
		}
		
		// 이전 체크된 날짜 스티커 붙이기
		foreach( int checkedDay in cal.attend )
		{
			// Today is skipped here because its stamp is placed after input is unblocked and a 0.3
			// s delay, so it can be animated on its own.
			if ( checkedDay == day ) continue;
			
			
			
			int gridNum = int.Parse( gridMap[ checkedDay ].gameObject.name );
			
			Vector3 pos = gridMap[ checkedDay ].gameObject.transform.position;
			
			// Shifts the stamp 2 units along negative z from the cell so it does not sit in the
			// label's plane.
			pos.z = pos.z - 2;
			
			GameObject stamp = (GameObject)Instantiate( dailyStamp, pos, Quaternion.identity );
			
			stamp.transform.parent =  transform ;
			
			// Stamps are keyed by cell number, the same key ShowConfirms looks up.
			stampMap.Add( int.Parse( gridMap[ checkedDay ].gameObject.name ), stamp );
		}
		
		if ( cal.recv != null )
		{
			foreach( int recvBid in cal.recv )
			{
				// Bids 2..14 that were received earlier and not granted in this reply get their
				// reward slot hidden; bonuses granted today are left for ShowConfirms to reveal.
				if ( recvBid > 1 && recvBid < 15 && ! todayBids.Contains( recvBid ) )
				{
					if ( (recvBid-2) < bonusDisplays.Length ) bonusDisplays[ recvBid - 2 ].Show( false );
				}
			}
		}
		
		InputDataManagerReal.instance.UnBlockInput(blockkey);
		
		yield return new WaitForSeconds( 0.3f );
		
		// Today's stamp is added only here, which is why the loop above skipped it; adding it
		// twice would throw on the duplicate stampMap key.
		Vector3 pos2 = gridMap[ day ].gameObject.transform.position;
		
		pos2.z = pos2.z - 2;
		
		GameObject stamp2 = (GameObject)Instantiate( dailyStamp, pos2, Quaternion.identity );
		
		stamp2.transform.parent =  transform ;
		
		stampMap.Add( int.Parse( gridMap[ day ].gameObject.name ), stamp2 );
		
		yield return 0;
		
		UIButtonAnimateControl acont = stamp2.GetComponent< UIButtonAnimateControl >();
		
		acont.OnAnimate( UIButton.CONTROL_STATE.OVER );	
		
		// 오늘 획득한 이벤트 표시 
		if ( todayBids.Count > 0 )
		{
			yield return new WaitForSeconds( 0.6f );

			// Started only when the reply granted something; ShowConfirms ends by calling Close,
			// which sets Completed.
			StartCoroutine_Auto( ShowConfirms( todayBids.ToArray(), firstDay, totalDays) ) ;
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Shows the greeting dialog (bid 1) first. Then, for each other bid, it animates the stamps
	/// tied to that bid, makes the reward slot visible and shows a bingo dialog with a share
	/// button.
	/// </summary>
	private IEnumerator ShowConfirms( int[] bids, int firstday, int totaldays )
	{
		inConfirm = true;
		{
			// 인삿말 표시하기

			BonusConfirmController con = ConfirmWidgetManager.instance.ShowConfirmBonus( "Confirm_DailyBonus");
			con.SetDelegate_yes( new EZValueChangedDelegate( NextConfirm ) );
			con.SetBid ( 1 );
		}
						
		while( inConfirm ) { yield return 0; }
		
		inConfirm = true;
		
		foreach( int bid in bids )
		{
			if ( bid == 1 ) continue; // 인삿말


			if ( bid > 1 && bid < 8 ) // 특정 요일 보상
			{
				// Bids 2..7 animate a run of cells starting at (bid-2)*7+1, touching only stamped
				// cells, 0.1 s apart; bid 3 walks cells 8 through 15.
				int i = (bid-2)*7 + 1;
				for( ; i< (bid-2)*7 + 1 + 8; ++i )
				{
					if ( false == stampMap.ContainsKey( i ) ) continue;
					
					GameObject stamp = stampMap[i];
					
					UIButtonAnimateControl acon = stamp.GetComponent< UIButtonAnimateControl >();
					
					acon.OnAnimate( UIButton.CONTROL_STATE.OVER );

					yield return new WaitForSeconds( 0.1f );
				}
				
				if ( (bid-2) < bonusDisplays.Length ) bonusDisplays[ bid - 2].Show( true );
			}
			else if ( bid > 7 && bid < 15 ) // 특정 날짜 보상.
			{
				// Bids 8..14 walk one column, starting at cell bid-2+firstday and stepping by 7 up
				// to cell 35; with firstday 3, bid 8 visits cells 9, 16, 23 and 30.
				int i = (bid-2) + firstday;
				
				// 7칸씩 건너 뜀.
				for( ; i<36; i+= 7 )
				{
					if ( false == stampMap.ContainsKey( i ) ) continue;
					
					GameObject stamp = stampMap[i];
					
					UIButtonAnimateControl acon = stamp.GetComponent< UIButtonAnimateControl >();
					
					acon.OnAnimate( UIButton.CONTROL_STATE.OVER );

					yield return new WaitForSeconds( 0.1f );
				}
				
				if ( (bid-2) < bonusDisplays.Length ) bonusDisplays[ bid - 2].Show( true );
			}
			else
			{
				// 한달 동안 출석한 보상!
				// 모두 띄움.
				
				int i = 1; // 최대 출력가능 칸 수 6*7 = 42
				// Any bid outside 2..14 animates every stamped cell 0.05 s apart and then hides
				// the monthly slot.
				for( ; i<=42; ++i )
				{
					if ( false == stampMap.ContainsKey( i ) ) continue;
					
					GameObject stamp = stampMap[i];
					
					UIButtonAnimateControl acon = stamp.GetComponent< UIButtonAnimateControl >();
					
					acon.OnAnimate( UIButton.CONTROL_STATE.OVER );

					yield return new WaitForSeconds( 0.05f );
				}

				monthlyBonusDisplay.Show( false );
			}
			
			// A one-second pause follows the animation; the publish delegate wires the dialog's
			// share button to OnClick_Publish.
			yield return new WaitForSeconds( 1 );
			inConfirm = true;
			BonusConfirmController con = ConfirmWidgetManager.instance.ShowConfirmBonus( "Confirm_DailyBingo");
			con.SetDelegate_yes( new EZValueChangedDelegate( NextConfirm ) );
			con.SetDelegate_publish( new EZValueChangedDelegate( OnClick_Publish ) );
			con.SetBid( bid );

			// Re-armed before each dialog and cleared by the yes handler, so every dialog waits
			// for the player.
			while( inConfirm ) { yield return 0; }
			
		}
			
		// Reached after the yes on the last dialog.
		Close();
	}
	
	private void NextConfirm( IUIObject obj )
	{
		inConfirm = false;
	}

	/// <summary>
	/// Sets completed_ before the handler destroys this object, then removes the background shadow.
	/// </summary>
	public void Close()
	{
		completed_ = true;
		DailyBonusHandler.instance.Close();
		BackgroundShadowManager.instance.DestroyShadow();
	}

    private void OnClick_Publish(IUIObject obj)
    {
		// Builds the share post from localized texts, replaces the [FacebookName] placeholder with
		// the account name, and passes it to SnsManager with a fixed image and fixed links.
		string title = LanguagePack.Lang.Publish_Title(1);

		string FB_body = LanguagePack.Lang.Publish_Description(1);

		FB_body = FB_body.Replace( "[FacebookName]", AccountDataStore.accountData.Name );

		string IMGURL = "http://cdn.example/magictree/Texture/Publish.png";

		string CAPTION = LanguagePack.Lang.Publish_InfoText(1);
		string ACTIONLINK_NAME = LanguagePack.Lang.Publish_ActionlinksText(1);

		SnsManager.SnsFacebookPublish(title, "http://links.example/r?c=1548", FB_body, IMGURL, CAPTION, "http://links.example/r?c=1550", ACTIONLINK_NAME, "http://links.example/r?c=1551");
    }

    private void OnClick_TwitterPublish(IUIObject obj)
    {
		SnsManager.SnsTwitterPublish();
    }
	
	private void FixedUpdate()
	{
		// On each physics step while the panel exists, reports input activity to
		// PlaceableTouchManager when one is present.
		if ( null != PlaceableTouchManager.instance ) PlaceableTouchManager.instance.InputOccured();
	}
}
