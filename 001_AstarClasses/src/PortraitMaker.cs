/*
 * Renders avatar portraits for every combination of costume items and saves each one as a PNG. The
 * make button starts MakeAll_, which loads the sorted item lists, sets a base male avatar and
 * walks nested loops over hair, face, accessories, hat, body and their options. For each
 * combination it swaps the avatar parts, waits for loading, then starts make_ and waits on the
 * made flag, so captures run one after another. make_ renders the camera into the shared render
 * texture and copies a 100x100 block into resTex for saving.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class PortraitMaker : MonoBehaviour
{
	public Camera cam;
	
	private RenderTexture rtex;
	private Texture2D resTex;
	private bool made = false;
	
	public AvatarObject avatarObject;

	/// <summary>
	/// Item ids of the current combination; they form the saved file name, with 0 standing for a
	/// left-out hat or accessory.
	/// </summary>
	public int hair, hair_opt, face, face_opt, acc1, acc2, body, hat;
		
	private MarketItem[] hairItems;
	private MarketItem[] faceItems;
	private MarketItem[] acc1Items;
	private MarketItem[] acc2Items;
	private MarketItem[] hatItems;
	private MarketItem[] bodyItems;
		
	private int count = 1;

	// Use this for initialization
	void Start ()
	{
		// The camera draws into this 480x320 target, but only a 100x100 block is read back into
		// resTex.
		rtex = new RenderTexture(480, 320, 0, RenderTextureFormat.Default);
		rtex.Create();
		RenderTexture.active = rtex;
		
		resTex = new Texture2D(100, 100, TextureFormat.RGB24, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnGUI(){
		if(GUI.Button(new Rect(10f, 10f, 200f, 40f), "make")){
			MakeAll();
		}
	}
	
	void Save(Texture2D tex, string path){
		byte[] jpgData = tex.EncodeToPNG();	
		using(var fileStream = File.Create(path))
			fileStream.Write(jpgData,0,jpgData.Length);
		jpgData = null;
	}
	
	void make(string iconName)
	{
		StartCoroutine(make_(iconName));
	}
	
	IEnumerator make_(string iconName){
		// made is cleared here and set only after the file is written; MakeAll_ polls it so that
		// only one capture runs at a time.
		made = false;
		rtex.Create();
		// Create is called again for every capture, and reading waits until IsCreated reports the
		// texture ready.
		while(!rtex.IsCreated()){
			yield return 0;
		}
		if(cam != null)
		{
			// The camera renders once into rtex and then gets its previous target back; with no
			// camera, whatever rtex already holds is read.
			RenderTexture prevTarget = cam.targetTexture;
			cam.targetTexture = rtex;
			cam.Render();
			cam.targetTexture = prevTarget;
		}
		RenderTexture.active = rtex;
		// ReadPixels reads from RenderTexture.active, which is set to rtex just before; it takes a
		// 100 by 100 block starting at pixel (0,0).
		resTex.ReadPixels(new Rect(0f, 0f, 100f, 100f), 0, 0, false);
		// Files go to a PortraitIcons folder one level above Application.dataPath; File.Create
		// throws if that folder does not exist.
		Save(resTex, Application.dataPath + "/../PortraitIcons/" +  iconName + ".png");
		made = true;
	}	
	
	/// <summary>
	/// Hair part names are PrefabName plus the option, so a PrefabName of P with opt 3 gives P_3.
	/// </summary>
	string GetPartName(int type, int opt){
		GeneralItem item = MarketDataInterface.GetGeneralItem(type);
		return item.database("PrefabName") + "_" + opt;
	}
	
	string GetPartNameFace(int type){
		Debug.Log("flaksjf   " + type);
		GeneralItem item = MarketDataInterface.GetGeneralItem(type);
		string ret = item.database("PrefabName");
		return ret;
	}
	/// <summary>
	/// ("male", 2) gives male_skin-1_2.
	/// </summary>
	string GetPartNameSkin(string gender_, int faceOpt){
		return gender_ + "_skin-1_" + faceOpt;
	}
	
	void MakeAll(){
		StartCoroutine(MakeAll_());
	}
	
	IEnumerator MakeAll_(){
		hairItems = MarketDataInterface.GetItems_Costume_sorted(MarketCategory.Cloth, MarketSubCategory.Hair, true);
		faceItems = MarketDataInterface.GetItems_Costume_sorted(MarketCategory.Cloth, MarketSubCategory.Face, true);
		acc1Items = MarketDataInterface.GetItems_Costume_sorted(MarketCategory.Cloth, MarketSubCategory.Acc1, true);
		acc2Items = MarketDataInterface.GetItems_Costume_sorted(MarketCategory.Cloth, MarketSubCategory.Acc2, true);
		hatItems = MarketDataInterface.GetItems_Costume_sorted(MarketCategory.Cloth, MarketSubCategory.Hat, true);
		bodyItems = MarketDataInterface.GetItems_Costume_sorted(MarketCategory.Cloth, MarketSubCategory.Cloth, true);
		avatarObject.SetAvatar(AvatarObject.AvatarType.A_Male, "acc1|male_acc1-0|acc2|male_acc2-0|body|male_body-1|face|male_face_1|hair|male_hair-1_1|hat|male_hat-0|skin|male_skin-1_1", false);
		
		
		for(int hair_index = 0; hair_index < hairItems.Length; hair_index++){
			for(int face_index = 0; face_index < faceItems.Length; face_index++){
				// The accessory and hat loops start at -1, a pass in which no part for that slot
				// is changed and its id is recorded as 0.
				for(int acc1_index = -1; acc1_index < acc1Items.Length; acc1_index++){
					for(int acc2_index = -1; acc2_index < acc2Items.Length; acc2_index++){
						// Hair uses options 1 to 15 and skin options 1 to 5. With 2 hair, 2 face,
						// 1 body and empty accessory and hat lists, the count is 2·2·1·1·15·5·1·1
						// = 300 images.
						for(int hair_opt_index = 1; hair_opt_index <= 15; hair_opt_index++){
							for(int face_opt_index = 1; face_opt_index <= 5; face_opt_index++){
								for(int hat_index = -1; hat_index < hatItems.Length; hat_index++){
									for(int body_index = 0; body_index < bodyItems.Length; body_index++){
										hair = hairItems[hair_index].iid;
										hair_opt = hair_opt_index;
										face = faceItems[face_index].iid;
										face_opt = face_opt_index;
										body = bodyItems[body_index].iid;
										acc1 = acc1_index == -1 ? 0 : acc1Items[acc1_index].iid;
										acc2 = acc2_index == -1 ? 0 : acc2Items[acc2_index].iid;
										hat = hat_index == -1 ? 0 : hatItems[hat_index].iid;
										
										avatarObject.ChangePart(GetPartName(hairItems[hair_index].iid, hair_opt_index));
										avatarObject.ChangePart(GetPartNameFace(faceItems[face_index].iid));
										// face_opt_index selects the skin variant; the face part
										// itself takes no option.
										avatarObject.ChangePart(GetPartNameSkin("male", face_opt_index));
										avatarObject.ChangePart(bodyItems[body_index].database("PrefabName"));
										if(hat_index != -1)
											avatarObject.ChangePart(hatItems[hat_index].database("PrefabName"));
										if(acc1_index != -1)
											avatarObject.ChangePart(acc1Items[acc1_index].database("PrefabName"));
										if(acc2_index != -1)
											avatarObject.ChangePart(acc2Items[acc2_index].database("PrefabName"));
										
										
										// Captures wait until the avatar no longer reports
										// Loading, and then for the end of the frame.
										avatarObject.RefreshParts(true);
										while(avatarObject.Loading){
											yield return 0;
										}
										
										
										yield return new WaitForEndOfFrame();
										
										// Name order is
										// hair_hairopt_face_faceopt_body_acc1_acc2_hat, for
										// example 5_3_7_2_9_0_0_0.
										make(string.Empty + hair + "_" + hair_opt + "_" + face + "_" + face_opt + "_" + body + "_" + acc1 + "_" + acc2 + "_" + hat);
										// Waiting here keeps the next combination from being
										// applied before this one is saved.
										while(!made){
											yield return 0;
										}
										
									}
								}
							}
						}
					}
				}
			}
		}
	}
	

}
