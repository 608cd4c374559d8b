/*
 * Drives the avatar creation screen. It shows a male or female avatar built from hair, face and
 * body item ids, lets UI callbacks swap parts and options, and sends the result to the server.
 * Start picks the gender and the first ids from the hub or from a saved avatar, and then SetGender
 * rebuilds the whole avatar. The part and opt callbacks each change one field, and RefreshPart
 * then reloads only the current tab's parts. Each coroutine blocks input with its own key and
 * unblocks with that key after the avatar finishes loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarSelect_handler : MonoBehaviour {

    /// <summary>
    /// Holds "male" or "female". GetPartNameSkin builds the skin name from it, so it must be set
    /// before any avatar rebuild.
    /// </summary>
    string gender_ ;
    /// <summary>
    /// Chooses what part and opt edit: hair ids, or face ids, where the face option also picks the
    /// skin.
    /// </summary>
    SelState currentTab;

	GameObject uiInstance;
	public AvatarObject avatar;
	public UIManager uimanager;

	/// <summary>
	/// Male and female picks are kept in separate fields, so switching gender and back restores the
	/// earlier picks. Type values are item ids that are looked up through MarketDataInterface.
	/// </summary>
	public int m_hairType = 7001 , m_hairOpt = 1;
	public int m_faceType = 7017 , m_faceOpt = 1;
	public int m_bodyType = 7049 , m_bodyOpt = 1;
	
	public int f_hairType = 7009 , f_hairOpt = 1;
	public int f_faceType = 7025 , f_faceOpt = 1;
	public int f_bodyType = 7058 , f_bodyOpt = 1;

	
	void Awake ()
	{
		currentTab = SelState.Hair;
	}

	IEnumerator Start ()
	{
        // Waits until the progress panel singleton exists, then touches the screen blocker and
        // loads the page.
        while (ProgressPanelHandler.instance == null)
            yield return 0;
        
		ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.None);
        uimanager = UIManager.instance;
		uiInstance = SizeDependentPageLoader.LoadPage("AvatarSelectUI");
		// Without a NetworkHandler the screen runs offline: it shows the default male avatar and
		// never blocks input.
		if(NetworkHandler.instance == null)
		{
			while(!PetusCharacter.PetusCharacterGenerator.ReadyToUse )	yield return 0;
			gender_ = "male";
			SetGender("male");
			while(avatar.Loading ) yield return 0;
			yield break;
		}
		// Touch Input Block
		int blockKey = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		while(!PetusCharacter.PetusCharacterGenerator.ReadyToUse )	yield return 0;
		while(!NetworkHandler.instance.Connected) yield return 0;
		
		// Hub gender code 2 means female and any other value means male, which matches the 1/2 sex
		// field sent in Confirm_.
		int GendetType = GalrarexHub.HubGetUserGenderType();
		Debug.Log("[Unity] Gender = " + GendetType);
		if(GendetType == 2){
			gender_ = "female";
		} else {
			gender_ = "male";
		}
			
		AvatarData avat = AvatarDataStore.SelectedAvatar;
		// A saved avatar overrides the hub gender and copies its ids into that gender's fields.
		// The body option is always reset to 1.
		if(avat == null ) SetGender(gender_);
		else
		{
			if(avat.gender == Gender.Male) 
			{
				gender_ = "male";
				m_hairType = avat.hair;
				m_hairOpt = avat.hairOpt;
				m_faceType = avat.face;
				m_faceOpt = avat.faceOpt;
				m_bodyType = avat.body;
				m_bodyOpt = 1;
				SetGender("male");
			}
			else
			{
				gender_ = "female";
				f_hairType = avat.hair;
				f_hairOpt = avat.hairOpt;
				f_faceType = avat.face;
				f_faceOpt = avat.faceOpt;
				f_bodyType = avat.body;
				f_bodyOpt = 1;
				SetGender("female");
			}
		}

		while(avatar.Loading ) yield return 0;
		InputDataManagerReal.instance.UnBlockInput(blockKey);
	}
	
	void SetGender(string gen)
	{
        StartCoroutine_Auto(SetGender_(gen));
	}

	/// <summary>
	/// Rebuilds the full avatar from a key|value list joined with '|'. Body and face are bare
	/// prefab names, hair is the prefab name plus its option, and accessories and hat are fixed
	/// names. For female with face option 1 the string ends in "|skin|female_skin-1_1".
	/// </summary>
	IEnumerator SetGender_(string gen)
	{
         Debug.Log("Select Gender = " + gen);
        int blockKey = InputDataManagerReal.instance.BlockInput();

        if (gen == "male")
		{
		
		
		avatar.SetAvatarForced(  AvatarObject.AvatarType.A_Male,  "acc1|"  + "male_acc1-0|acc2|male_acc2-0|body|"+ GetPartNameFace(m_bodyType)  + "|face|" + GetPartNameFace(m_faceType) + "|hair|" + GetPartName(m_hairType,m_hairOpt) + "|hat|male_hat-1_1|skin|"+GetPartNameSkin(m_faceOpt) , true);
		
		}
		else
		{
		avatar.SetAvatarForced(  AvatarObject.AvatarType.A_Female,  "acc1|female_acc1-0|acc2|female_acc2-0|body|"+GetPartNameFace(f_bodyType)  + "|face|" + GetPartNameFace(f_faceType) + "|hair|" + GetPartName(f_hairType,f_hairOpt) + "|hat|female_hat-1_1|skin|"+GetPartNameSkin(f_faceOpt),true);
		}
        while (avatar.Loading)
            yield return 0;

        // The Stand clip can be missing right after loading ends, so this polls until the
        // animation component and the clip both exist before playing it.
        while (avatar.AvatarGameObject.animation == null || avatar.AvatarGameObject.animation["Stand"] == null)
            yield return 0;
        avatar.AvatarGameObject.animation.Play("Stand");
		
        yield return 0;
        InputDataManagerReal.instance.UnBlockInput(blockKey);
        
	}

	void RefreshPart()
	{
        StartCoroutine_Auto(RefreshPart_());
	}

	/// <summary>
	/// Changes only the current tab's parts and reloads them. The face tab also sets skin, because
	/// skin follows the face option.
	/// </summary>
	IEnumerator RefreshPart_()
	{

        int blockKey = InputDataManagerReal.instance.BlockInput();


		if (currentTab == SelState.Hair)
		{
            if (gender_ == "male")
            {
                avatar.ChangePart("hair", GetPartName(m_hairType, m_hairOpt));
                avatar.RefreshParts(true);
            }
            else
            {
                avatar.ChangePart("hair", GetPartName(f_hairType, f_hairOpt));
                avatar.RefreshParts(true);
            }
		} 
		else if (currentTab == SelState.Face)
		{
            if (gender_ == "male")
            {
                avatar.ChangePart("face", GetPartNameFace(m_faceType));
                avatar.ChangePart("skin", GetPartNameSkin(m_faceOpt));
                avatar.RefreshParts(true);
            }
            else
            {
                avatar.ChangePart("face", GetPartNameFace(f_faceType));
                avatar.ChangePart("skin", GetPartNameSkin(f_faceOpt));
                avatar.RefreshParts(true);
            }
		}
        
		while (avatar.Loading) yield return 0;

        // Sends ReturnIdle to the avatar's components once the new parts have loaded.
        avatar.BroadcastMessage("ReturnIdle");

        InputDataManagerReal.instance.UnBlockInput(blockKey);
	}

    /// <summary>
    /// Switches to male unless the avatar is already male. The argument is ignored.
    /// </summary>
    public void male(int i)
    {
        if (gender_ == "male") return;

        gender_ = "male";
        SetGender("male");
    }

    public void female(int i)
    {
        if (gender_ == "female") return;

        gender_ = "female";
        SetGender("female");
    }

    public void hair(int i)
    {
        currentTab = SelState.Hair;
    }
    public void face(int i)
    {
        currentTab = SelState.Face;
    }

    /// <summary>
    /// Stores an item id for the current tab and gender, then reloads. Body ids are never changed
    /// here.
    /// </summary>
    public void part(int num)
    {
        if (gender_ == "male")
        {
            if (currentTab == SelState.Hair)
            {
                m_hairType = num;
            }
            else if (currentTab == SelState.Face)
            {
                m_faceType = num;
            }
        }
        else
        {
            if (currentTab == SelState.Hair)
            {
                f_hairType = num;
            }
            else if (currentTab == SelState.Face)
            {
                f_faceType = num;
            }
        }
        RefreshPart();
    }

    /// <summary>
    /// Works like part but stores the option number. On the face tab this picks the skin variant.
    /// </summary>
    public void opt(int num)
    {
        if (gender_ == "male")
        {
            if (currentTab == SelState.Hair)
            {
                m_hairOpt = num;
            }
            else if (currentTab == SelState.Face)
            {
                m_faceOpt = num;
            }
        }
        else
        {
            if (currentTab == SelState.Hair)
            {
                f_hairOpt = num;
            }
            else if (currentTab == SelState.Face)
            {
                f_faceOpt = num;
            }
        }
        RefreshPart();
    }

    public void Confirm(string name)
    {
        StartCoroutine_Auto(Confirm_(name));
    }
    
	/// <summary>
	/// Sends the name and the ids of the current gender, with accessories and hat as 0, and waits
	/// for a reply packet.
	/// </summary>
	IEnumerator Confirm_(string name)
    {
        int blockKey = InputDataManagerReal.instance.BlockInput();

        WWWForm form = new WWWForm();
        form.AddField("ownercid", NetworkHandler.instance.CID);
        form.AddField("name", name);

		form.AddField("sex", gender_ == "male" ? 1:2);
        form.AddField("hair", gender_ == "male" ? m_hairType : f_hairType);
        form.AddField("hair_opt", gender_ == "male" ? m_hairOpt : f_hairOpt);
        form.AddField("face", gender_ == "male" ? m_faceType : f_faceType);
        form.AddField("face_opt", gender_ == "male" ? m_faceOpt : f_faceOpt);
        form.AddField("body", gender_ == "male" ? m_bodyType : f_bodyType);
        form.AddField("acc1", 0);
        form.AddField("acc2", 0);
        form.AddField("hat", 0);

        ServerReply reply = NetworkHandler.instance.Request("ReqSetAvatar.php", form);
        while (reply.packetBundle == null) yield return 0;
        
        // After a fixed two-second pause, cached packets are cleared, and inventory, village
        // avatar and village list are fetched again in that order.
        yield return new WaitForSeconds(2.0f);
        reply = null;
       
        StackedPackets.instance.Reset() ;
        reply = StackedPackets.instance.GetAllInventory() ;
		while(reply.packetBundle == null) yield return 0;
			
		reply = StackedPackets.instance.GetVillageAvatar( NetworkHandler.instance.CID );
        while (reply.packetBundle == null) yield return 0;
        while( StackedPackets.instance.MyVillageAvatar == null ) yield return 0;
		           
        reply = StackedPackets.instance.GetVillageDataList( NetworkHandler.instance.CID , StackedPackets.instance.MyVid );
        while (reply.packetBundle == null) yield return 0;
        
        
        
         // Each inventory connects using the login handler's loginIn_ flag.
         BagsInventory.instance.Connect(BaseLoginHandlerWithHub.instance.loginIn_ ? true : false);
         MagicsInventory.instance.Connect(BaseLoginHandlerWithHub.instance.loginIn_ ? true : false);
         ClothesInventory.instance.Connect(BaseLoginHandlerWithHub.instance.loginIn_ ? true : false);
         CollectionsInventory.instance.Connect(BaseLoginHandlerWithHub.instance.loginIn_ ? true : false);

		// Shows the loading layer and releases input just before the village scene loads.
		ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);
		        InputDataManagerReal.instance.UnBlockInput(blockKey);
        SceneLoadFunctions.instance.LoadLevel("PetusVillage");
       
        

    }
    
   
    
    /// <summary>
    /// Returns the item's PrefabName plus an option suffix: prefab "P" with option 2 gives "P_2".
    /// </summary>
    string GetPartName(int type, int opt)
    {
        GeneralItem a = MarketDataInterface.GetGeneralItem(type);
        return (string)a.database("PrefabName") + "_" + opt;
    }
    /// <summary>
    /// Returns the bare PrefabName. It is used for both face ids and body ids.
    /// </summary>
    string GetPartNameFace(int type)
    {
        Debug.Log("flaksjf   " + type);
        GeneralItem a = MarketDataInterface.GetGeneralItem(type);
        string b = (string)a.database("PrefabName");
        return b;
    }

    /// <summary>
    /// Builds the skin name from gender_ and the face option, so male with option 3 gives
    /// "male_skin-1_3".
    /// </summary>
    string GetPartNameSkin(int faceOpt)
    {
        return gender_ + "_skin-1_" + faceOpt;
    }

    enum SelState
    {
        Hair, 
        Face

    }
}
