/*
 * Drives an avatar creation screen. At start it reads the user's gender and name from the hub, and
 * on the first frame it opens the matching gender panel. Button callbacks reach a handler object
 * through SendMessage as a name plus a number, and the tab-apply methods open the hair, face and
 * name tabs in turn. On the OSX editor it switches to a PC mode: OnGUI watches the active name
 * field and records accepted characters one per slot, and the Confirm methods join those slots
 * into the name. On other platforms Confirm takes the field text directly, and either way a name
 * is sent as "Confirm" only when it is 3 to 26 characters long.
 */
using UnityEngine;
using LanguagePack;

public class AvatarSelectCallbacks : MonoBehaviour {
	public GameObject handler;
	public UIPanelManager SelectGenderPenelManager;
	public UIPanelManager FemaleTabManager;
	public UIPanelManager MaleTabManager;
	
	public UIPanel Female_Hair;
	public UIPanel Male_Hair;

	/// <summary>
	/// Holds the position in the field text of each recorded character, in step with
	/// sArrayUserName. The 26 slots bound how many characters OnGUI can record.
	/// </summary>
	private int[] iArrayNameCount = new int[26];		// 각 자리수
	/// <summary>
	/// Counts the recorded characters, so it is also the next free slot; Confirm joins slots from 0
	/// up to this count.
	/// </summary>
	private int iNameCountNumber;								// 자리수
	/// <summary>
	/// Holds the field length seen on the previous OnGUI call; a longer length now means a
	/// character was typed.
	/// </summary>
	private int iBeforeTextLength;								// 이전 텍스트 길이
	
	
	public UITextField id_field_male;
	public UITextField id_field_female;
	
	public UIBtnChangePanel gender_image_male;
	public UIImageLabel gender_backimage_male;
	public UIBtnChangePanel gender_image_female;
	public UIImageLabel gender_backimage_female;
	public UIBtnChangePanel id_changeGenderBtn_male;
	public UIBtnChangePanel id_changeGenderBtn_female;

	public UIImageLabel gender_imageBtn_male;
	public UIImageLabel gender_imageBtn_back_male;
	public UIImageLabel gender_imageBtn_female;
	public UIImageLabel gender_imageBtn_back_female;
	
	public SpriteText id_warning_message_male=null;
	public SpriteText id_warning_message_female=null;
	public SpriteText id_text_male=null;
	public SpriteText id_text_female=null;
	public SpriteText gender_imageBtn_text_male=null;
	public SpriteText gender_imageBtn_text_female=null;

	/// <summary>
	/// 2 selects the female panel and field, and male() sets 1. The hub value read in Start may be
	/// anything else, such as 0, and every value but 2 is treated as male.
	/// </summary>
	private int Gender = 0;
	/// <summary>
	/// Set at the end of Start so that Update brings in the gender panel once.
	/// </summary>
	private bool ChangeGenderPanel = false;
	/// <summary>
	/// True when the hub already has a user whose gender is locked; the Confirm methods then skip
	/// writing account info back to the hub.
	/// </summary>
	private bool HubRealUser = false;
	
	void Start()
	{
		// The object found by name replaces any handler set in the inspector; if none is found,
		// send_ and the Confirm methods send nothing.
		handler = GameObject.Find("AvatarSelect_handler");

		Gender = GalrarexHub.HubGetUserGenderType();
		Debug.Log("[Unity] Avatar Select Gender = "+Gender);
		
		ConfirmController confirmCon = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		confirmCon.SetHideYesBtn(false);
		confirmCon.SetMsg(LanguagePack.Lang.MsgString(49),LanguagePack.Lang.MsgString(65));

		// Only on Android or iPhone, and only with temp-login type 1 and a nonzero gender, is the
		// gender locked: both change buttons are disabled and every gender image and label is
		// hidden.
		if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
		{
			if( BaseLoginHandlerWithHub.instance.iTypeTempUserLogin == 1 )
			{
				if( id_changeGenderBtn_male != null && Gender != 0)
					id_changeGenderBtn_male.controlIsEnabled = false;
				
				if( id_changeGenderBtn_female != null && Gender != 0  )
					id_changeGenderBtn_female.controlIsEnabled = false;
				
				// 변경불가
				if( Gender !=0 )
				{
					gender_image_female.gameObject.SetActiveRecursively(false);
					gender_backimage_female.gameObject.SetActiveRecursively(false);
					
					id_text_female.gameObject.SetActiveRecursively(false);
					
					gender_image_male.gameObject.SetActiveRecursively(false);
					gender_backimage_male.gameObject.SetActiveRecursively(false);
					
					id_text_male.gameObject.SetActiveRecursively(false);
					
					gender_imageBtn_male.gameObject.SetActiveRecursively(false);
					gender_imageBtn_back_male.gameObject.SetActiveRecursively(false);
					gender_imageBtn_female.gameObject.SetActiveRecursively(false);
					gender_imageBtn_back_female.gameObject.SetActiveRecursively(false);
					
					gender_imageBtn_text_male.gameObject.SetActiveRecursively(false);
					gender_imageBtn_text_female.gameObject.SetActiveRecursively(false);
					
					HubRealUser = true;
				}
			}
		}
		
		// The name fields start read-only; only the OSX editor branch below enables them again.
		if( id_field_male != null )
			id_field_male.controlIsEnabled = false;
		
		if( id_field_female != null )
			id_field_female.controlIsEnabled = false;
		
		// This local hides the UserName field and is used only to fill the two name fields.
		string UserName = GalrarexHub.HubGetUserName();
		ChangeGenderPanel = true;
		
		// Editor mode clears the name and HubRealUser and turns on ItsPCmode, so Confirm later
		// uses the characters tracked in OnGUI.
		if( Application.platform == RuntimePlatform.OSXEditor )
		{
			id_field_male.controlIsEnabled = true;
			id_field_female.controlIsEnabled = true;
			HubRealUser = false;
			
			ItsPCmode = true;	// 피시 버전이다
			UserName = string.Empty;
		}
		
		// Both fields get the same text, so whichever panel opens shows the name.
		id_field_male.Text = UserName;
		id_field_female.Text = UserName;
	}
	
	void Update()
	{
		// Runs only once, on the first frame after Start sets the flag.
		if( ChangeGenderPanel == false )
			return;

		// Any gender other than 2, including 0, opens the male panel.
		if( Gender == 2 )
			SelectGenderPenelManager.BringInImmediate("Female");
		else
			SelectGenderPenelManager.BringInImmediate("Male");
		
		ChangeGenderPanel = false;
	}
	
	private string sInputString;
	private string UserName = string.Empty;		// 사용될 유저 네임
	private string[] sArrayUserName = new string[26];		// 사용될 유저 네임

	private bool ItsPCmode = false;
	void OnGUI()
	{
		if( ItsPCmode == false )
			return;
		
		char[] charTemp = new char[26];
		int InputTextLength = 0;

		// When both fields are empty, the record starts over from slot 0.
		if( id_field_male.Text.Length < 1 && id_field_female.Text.Length < 1 )
		{
			sArrayUserName[0] = string.Empty;
			iArrayNameCount[0] = 0;
			iNameCountNumber = 0;
			iBeforeTextLength = 0;

			return;
		}
		
		// Once 26 characters are recorded, nothing more is tracked, deletions included, until both
		// fields are empty again.
		if( iNameCountNumber > 25 )
			return;

		// Gender 2 reads the female field and any other value, including 0, the male field. These
		// values are set by male() and female() or read from the hub in Start.
		if( Gender != 2 )			// 남자
		{
			// The last element of charTemp is the newest character, which IsCorrect checks below.
			charTemp = id_field_male.Text.ToCharArray();
			sInputString = id_field_male.Text;
			InputTextLength = id_field_male.Text.Length;
		}
		else if( Gender == 2 )		// 여자
		{
			charTemp = id_field_female.Text.ToCharArray();
			sInputString = id_field_female.Text;
			InputTextLength = id_field_female.Text.Length;
		}
		
		// 아스키 코드인지 판별하여 저장, 지우기
		if( InputTextLength > 0 && IsCorrect(charTemp[InputTextLength-1]) && (InputTextLength != iBeforeTextLength) && InputTextLength > iBeforeTextLength) // 타이핑 시 저장
		{
			Debug.Log("Save : "+sInputString.Substring(InputTextLength-1,1) + " Index : "+iNameCountNumber);
			sArrayUserName[iNameCountNumber] = sInputString.Substring(InputTextLength-1,1);
			iArrayNameCount[iNameCountNumber] = InputTextLength -1;
			
			Debug.Log(" Now Total Index : " + sInputString.Length +"Count : "+ iArrayNameCount[iNameCountNumber] +"Real Count : "+ (InputTextLength -1));
			iNameCountNumber++;
		}
		else if(iNameCountNumber > 0 && iArrayNameCount[iNameCountNumber-1] == InputTextLength)		// 지우기
		{
			Debug.Log(" Delete Index : " + sInputString.Length+"Count : "+ iArrayNameCount[iNameCountNumber]);
			sArrayUserName[iNameCountNumber]="";
			iArrayNameCount[iNameCountNumber] = 0;
			iNameCountNumber --;
		}
		
		
		// Stored on every pass that gets past the empty and cap checks, so the next call compares
		// against this one.
		iBeforeTextLength = InputTextLength;
	}
	
	/// <summary>
	/// Forwards a button event to the handler. With DontRequireReceiver, a handler without that
	/// method raises no error, and the click is logged even when there is no handler.
	/// </summary>
	void send_(string msg, int num)
	{
		if (handler != null)
		{
			handler.SendMessage(msg, num, SendMessageOptions.DontRequireReceiver);
		}
		Debug.Log("Clicked : "+msg+", "+num);
	}

	/// <summary>
	/// Besides telling the handler, it sets Gender so that OnGUI reads the male field.
	/// </summary>
	void male()
	{
		send_("male", 0);
		Gender = 1;
	}

	/// <summary>
	/// Sets Gender to 2, so OnGUI reads the female field and Update's choice would be the female
	/// panel.
	/// </summary>
	void female()
	{
		send_("female", 0);
		Gender = 2;
	}

	void hair()
	{
		send_("hair", 0);
	}
	
	void face()
	{
		send_("face", 0);
	}

	///////////////////// 남 ///////////////////////////////////
	public GameObject M_Hair_Tab;
	public GameObject M_Face_Tab;
	public GameObject M_Name_Tab;
	/// <summary>
	/// The male steps open the hair, face and name tabs in order, and each step tells the handler
	/// which category is active. The male face step sends 2, and the female one sends 0.
	/// </summary>
	void M_Gender_Apply()
	{
		M_Hair_Tab.SetActiveRecursively(true);
		send_("hair", 0);
	}
	void M_Hair_Apply()
	{
		M_Face_Tab.SetActiveRecursively(true);
		send_("face", 2);
	}
	void M_Face_Apply()
	{
		M_Name_Tab.SetActiveRecursively(true);
	}
	
	/////////////////// 여 /////////////////////////////////
	public GameObject F_Hair_Tab;
	public GameObject F_Face_Tab;
	public GameObject F_Name_Tab;
	/// <summary>
	/// The female steps follow the same order as the male ones: gender apply opens hair, hair apply
	/// opens face, and face apply opens the name tab.
	/// </summary>
	void F_Gender_Apply()
	{
		F_Hair_Tab.SetActiveRecursively(true);
		send_("hair", 0);
	}

	void F_Hair_Apply()
	{
		F_Face_Tab.SetActiveRecursively(true);
		send_("face", 0);
	}
	
	void F_Face_Apply()
	{
		F_Name_Tab.SetActiveRecursively(true);
	}

	///////////////////// 남 ///////////////////////////////////
	void Male_Confirm()
	{
		// In PC mode the name is built from the tracked slots; otherwise it comes from the male
		// field. On the field path the hub gets the name, with true for male, before any length
		// check, unless HubRealUser is set.
		UserName = string.Empty;
		
		if( ItsPCmode )
		{
			for( int i=0; i< iNameCountNumber; i++)
				UserName += sArrayUserName[i];
		}
		else
		{
			UserName = id_field_male.Text;
			
			if( HubRealUser == false )
				GalrarexHub.HubSetUserAccountInfo( true, UserName );
		}
		
		// An empty name stops here and sends nothing.
		if( UserName == string.Empty )
			return;

		Debug.Log("Clickec : Male_Confirm > "+UserName);
		
		// Under 3 characters shows "Too Short" and over 26 shows "Too Long". For example, "ab" is
		// refused, while "abc" is sent to the handler as Confirm.
		if( id_warning_message_male != null && UserName.Length == 0)
			id_warning_message_male.Text = LanguagePack.Lang.MsgString(3);

		else if( UserName.Length < 3 )
			id_warning_message_male.Text =" Too Short ";
		
		else if( UserName.Length > 26 )
			id_warning_message_male.Text =" Too Long ";
		else
		{
			if (handler != null)
			{
				handler.SendMessage("Confirm", UserName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	///////////////////// 여 ///////////////////////////////////
	void Female_Confirm()
	{
		// Works like Male_Confirm but reads the female field and passes false to the hub.
		UserName = string.Empty;
		
		if( ItsPCmode )
		{
			for( int i=0; i< iNameCountNumber; i++)
				UserName += sArrayUserName[i];
		}
		else
		{
			UserName = id_field_female.Text;
			
			if( HubRealUser == false )
				GalrarexHub.HubSetUserAccountInfo(false, UserName);
		}
		
		if( UserName == string.Empty )
			return;
		
		Debug.Log("Clickec : Female_Confirm > "+UserName);
		
		if( id_warning_message_female != null && UserName.Length == 0)
			id_warning_message_female.Text = LanguagePack.Lang.MsgString(3);
		
		else if( UserName.Length < 3 )
			id_warning_message_female.Text =" Too Short ";
		
		else if( UserName.Length > 26 )
			id_warning_message_female.Text =" Too Long ";
		else
		{
			if (handler != null)
			{
				handler.SendMessage("Confirm", UserName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	/// <summary>
	/// Each part_ method forwards its fixed part number under "part", from 7001 through 7090,
	/// matching the method's suffix.
	/// </summary>
	void part_7001(){
		send_("part", 7001);
	}
	void part_7002(){
		send_("part", 7002);
	}
	void part_7003(){
		send_("part", 7003);
	}
	void part_7004(){
		send_("part", 7004);
	}
	void part_7005(){
		send_("part", 7005);
	}
	void part_7006(){
		send_("part", 7006);
	}
	void part_7007(){
		send_("part", 7007);
	}
	void part_7008(){
		send_("part", 7008);
	}
	void part_7009(){
		send_("part", 7009);
	}
	void part_7010(){
		send_("part", 7010);
	}
	void part_7011(){
		send_("part", 7011);
	}
	void part_7012(){
		send_("part", 7012);
	}
	void part_7013(){
		send_("part", 7013);
	}
	void part_7014(){
		send_("part", 7014);
	}
	void part_7015(){
		send_("part", 7015);
	}
	void part_7016(){
		send_("part", 7016);
	}
	void part_7017(){
		send_("part", 7017);
	}
	void part_7018(){
		send_("part", 7018);
	}
	void part_7019(){
		send_("part", 7019);
	}
	void part_7020(){
		send_("part", 7020);
	}
	void part_7021(){
		send_("part", 7021);
	}
	void part_7022(){
		send_("part", 7022);
	}
	void part_7023(){
		send_("part", 7023);
	}
	void part_7024(){
		send_("part", 7024);
	}
	void part_7025(){
		send_("part", 7025);
	}
	void part_7026(){
		send_("part", 7026);
	}
	void part_7027(){
		send_("part", 7027);
	}
	void part_7028(){
		send_("part", 7028);
	}
	void part_7029(){
		send_("part", 7029);
	}
	void part_7030(){
		send_("part", 7030);
	}
	void part_7031(){
		send_("part", 7031);
	}
	void part_7032(){
		send_("part", 7032);
	}
	void part_7033(){
		send_("part", 7033);
	}
	void part_7034(){
		send_("part", 7034);
	}
	void part_7035(){
		send_("part", 7035);
	}
	void part_7036(){
		send_("part", 7036);
	}
	void part_7037(){
		send_("part", 7037);
	}
	void part_7038(){
		send_("part", 7038);
	}
	void part_7039(){
		send_("part", 7039);
	}
	void part_7040(){
		send_("part", 7040);
	}
	void part_7041(){
		send_("part", 7041);
	}
	void part_7042(){
		send_("part", 7042);
	}
	void part_7043(){
		send_("part", 7043);
	}
	void part_7044(){
		send_("part", 7044);
	}
	void part_7045(){
		send_("part", 7045);
	}
	void part_7046(){
		send_("part", 7046);
	}
	void part_7047(){
		send_("part", 7047);
	}
	void part_7048(){
		send_("part", 7048);
	}
	void part_7049(){
		send_("part", 7049);
	}
	void part_7050(){
		send_("part", 7050);
	}
	void part_7051(){
		send_("part", 7051);
	}
	void part_7052(){
		send_("part", 7052);
	}
	void part_7053(){
		send_("part", 7053);
	}
	void part_7054(){
		send_("part", 7054);
	}
	void part_7055(){
		send_("part", 7055);
	}
	void part_7056(){
		send_("part", 7056);
	}
	void part_7057(){
		send_("part", 7057);
	}
	void part_7058(){
		send_("part", 7058);
	}
	void part_7059(){
		send_("part", 7059);
	}
	void part_7060(){
		send_("part", 7060);
	}
	void part_7061(){
		send_("part", 7061);
	}
	void part_7062(){
		send_("part", 7062);
	}
	void part_7063(){
		send_("part", 7063);
	}
	void part_7064(){
		send_("part", 7064);
	}
	void part_7065(){
		send_("part", 7065);
	}
	void part_7066(){
		send_("part", 7066);
	}
	void part_7067(){
		send_("part", 7067);
	}
	void part_7068(){
		send_("part", 7068);
	}
	void part_7069(){
		send_("part", 7069);
	}
	void part_7070(){
		send_("part", 7070);
	}
	void part_7071(){
		send_("part", 7071);
	}
	void part_7072(){
		send_("part", 7072);
	}
	void part_7073(){
		send_("part", 7073);
	}
	void part_7074(){
		send_("part", 7074);
	}
	void part_7075(){
		send_("part", 7075);
	}
	void part_7076(){
		send_("part", 7076);
	}
	void part_7077(){
		send_("part", 7077);
	}
	void part_7078(){
		send_("part", 7078);
	}
	void part_7079(){
		send_("part", 7079);
	}
	void part_7080(){
		send_("part", 7080);
	}
	void part_7081(){
		send_("part", 7081);
	}
	void part_7082(){
		send_("part", 7082);
	}
	void part_7083(){
		send_("part", 7083);
	}
	void part_7084(){
		send_("part", 7084);
	}
	void part_7085(){
		send_("part", 7085);
	}
	void part_7086(){
		send_("part", 7086);
	}
	void part_7087(){
		send_("part", 7087);
	}
	void part_7088(){
		send_("part", 7088);
	}
	void part_7089(){
		send_("part", 7089);
	}
	void part_7090(){
		send_("part", 7090);
	}
	/// <summary>
	/// Each opt_ method forwards its number under "opt", from 1 through 17.
	/// </summary>
	void opt_1(){
		send_("opt", 1);
	}
	void opt_2(){
		send_("opt", 2);
	}
	void opt_3(){
		send_("opt", 3);
	}
	void opt_4(){
		send_("opt", 4);
	}
	void opt_5(){
		send_("opt", 5);
	}
	void opt_6(){
		send_("opt", 6);
	}
	void opt_7(){
		send_("opt", 7);
	}
	void opt_8(){
		send_("opt", 8);
	}
	void opt_9(){
		send_("opt", 9);
	}
	void opt_10(){
		send_("opt", 10);
	}
	void opt_11(){
		send_("opt", 11);
	}
	void opt_12(){
		send_("opt", 12);
	}
	void opt_13(){
		send_("opt", 13);
	}
	void opt_14(){
		send_("opt", 14);
	}
	void opt_15(){
		send_("opt", 15);
	}
	void opt_16(){
		send_("opt", 16);
	}
	void opt_17(){
		send_("opt", 17);
	}

	/// <summary>
	/// Accepts only ASCII letters in either case, digits and underscore. Spaces, punctuation and
	/// any non-ASCII character return false, so OnGUI never records them.
	/// </summary>
	bool IsCorrect(char InputKeyCode)
	{
		if( InputKeyCode == 'a' ||
		    InputKeyCode == 'b' ||
		    InputKeyCode == 'c' ||
		    InputKeyCode == 'd' ||
		    InputKeyCode == 'e' ||
		    InputKeyCode == 'f' ||
		    InputKeyCode == 'g' ||
		    InputKeyCode == 'h' ||
		    InputKeyCode == 'i' ||
		    InputKeyCode == 'j' ||
		    InputKeyCode == 'k' ||
		    InputKeyCode == 'l' ||
		    InputKeyCode == 'm' ||
		    InputKeyCode == 'n' ||
		    InputKeyCode == 'o' ||
		    InputKeyCode == 'p' ||
		    InputKeyCode == 'q' ||
		    InputKeyCode == 'r' ||
		    InputKeyCode == 's' ||
		    InputKeyCode == 't' ||
		    InputKeyCode == 'u' ||
		    InputKeyCode == 'v' ||
		    InputKeyCode == 'w' ||
		    InputKeyCode == 'x' ||
		    InputKeyCode == 'y' ||
		    InputKeyCode == 'z' ||
			InputKeyCode == 'A' ||
			InputKeyCode == 'B' ||
			InputKeyCode == 'C' ||
			InputKeyCode == 'D' ||
			InputKeyCode == 'E' ||
			InputKeyCode == 'F' ||
			InputKeyCode == 'G' ||
			InputKeyCode == 'H' ||
			InputKeyCode == 'I' ||
			InputKeyCode == 'J' ||
			InputKeyCode == 'K' ||
			InputKeyCode == 'L' ||
			InputKeyCode == 'M' ||
			InputKeyCode == 'N' ||
			InputKeyCode == 'O' ||
			InputKeyCode == 'P' ||
			InputKeyCode == 'Q' ||
			InputKeyCode == 'R' ||
			InputKeyCode == 'S' ||
			InputKeyCode == 'T' ||
			InputKeyCode == 'U' ||
			InputKeyCode == 'V' ||
			InputKeyCode == 'W' ||
			InputKeyCode == 'X' ||
			InputKeyCode == 'Y' ||
			InputKeyCode == 'Z' ||
			InputKeyCode == '0' ||
			InputKeyCode == '1' ||
			InputKeyCode == '2' ||
			InputKeyCode == '3' ||
			InputKeyCode == '4' ||
			InputKeyCode == '5' ||
			InputKeyCode == '6' ||
			InputKeyCode == '7' ||
			InputKeyCode == '8' ||
			InputKeyCode == '9' ||
			InputKeyCode == '_' )
			return true;
		
		return false;
	}
}
