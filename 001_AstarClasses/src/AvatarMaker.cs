/*
 * Turns an AvatarData record into a slot and prefab string and applies it to an AvatarObject.
 * MakeAvatar starts a coroutine that waits each frame for PetusCharacterGenerator.ReadyToUse.
 * SetGender then looks up each item id's PrefabName in the market data and passes the joined
 * string to SetAvatarForced. The instance getter finds or creates the singleton, but returns null
 * while a scene load has started.
 */
using UnityEngine;
using System.Collections;

public class AvatarMaker : MonoBehaviour {

// singleton
static AvatarMaker s_Instance = null;
public static AvatarMaker instance {
	get {
		if(s_Instance == null) 
		{
			s_Instance = FindObjectOfType(typeof (AvatarMaker)) as AvatarMaker; 
		}
		
		if(s_Instance == null)
		{
			var gObject = new GameObject("AvatarMaker");
			s_Instance = gObject.AddComponent(typeof(AvatarMaker)) as AvatarMaker;
			Debug.Log("Could not locate an AvatarMaker object.  AvatarMaker was Generated Automaticly.");
		}
		// npc의 링크과정에서 periscienceroots에 있므질 않아서 log에 뛰워주는 에러문제 수정을 위해 추가한 과정.
		if(SceneLoadFunctions.LoadStarted == true)
			return null;

		return s_Instance;
	}
}   

void OnApplicationQuit()
{
	s_Instance = null;
}

///////////////////////////////////////////////////////////////


public void MakeAvatar(AvatarObject avatar, AvatarData data, bool atlas) 
{
	StartCoroutine_Auto(Make_(avatar, data, atlas));
}

IEnumerator Make_(AvatarObject avatar, AvatarData data, bool atlas)
{
	while(PetusCharacter.PetusCharacterGenerator.ReadyToUse == false) 
	{
		yield return 0;
	}
	// startviewonly

	if (data.gender == Gender.Male)
	{
		SetGender(avatar, "male", data, atlas);
	}
	if (data.gender == Gender.Female)
	{
		SetGender(avatar, "female", data, atlas);
	}
	// endstartviewonly
	yield break;
}

string GetPartName(int type)
{
	GeneralItem ge = MarketDataInterface.GetGeneralItem(type);
Debug.LogWarning("GetPartName : " + type);

	return ge.database("PrefabName");
}

string GetPartName(int type, int opt)
{
	GeneralItem ge = MarketDataInterface.GetGeneralItem(type);
	return ge.database("PrefabName")+"_"+opt;
}

string GetPartNameFace(int type)
{
	GeneralItem ge = MarketDataInterface.GetGeneralItem(type);
	string pn = ge.database("PrefabName");
	return pn;
}

string GetPartNameSkin(string gen, int faceOpt)
{
	return gen + "_skin-1_" + faceOpt;
}

void SetGender(AvatarObject avatar, string gen, AvatarData data, bool atlas)
{
	// Slot names and prefab names alternate, separated by '|'. An id of 0 for acc1, acc2 or hat
	// picks the gender default, such as male_acc1-0. Hair adds its option, so hairOpt 2 adds "_2",
	// and faceOpt 3 gives the skin female_skin-1_3. The gender enum is cast to AvatarType by its
	// underlying value.
	avatar.SetAvatarForced(
		(AvatarObject.AvatarType)data.gender,
		"acc1|" 	+ (data.acc1 == 0 ? gen+"_acc1-0" : GetPartName(data.acc1)) 
		+ "|acc2|" + (data.acc2 == 0 ? gen+"_acc2-0" : GetPartName(data.acc2)) 
		+ "|body|" + GetPartName(data.body)
		+ "|face|" + GetPartNameFace(data.face)
		+ "|hair|" + GetPartName(data.hair, data.hairOpt) 
		+ "|hat|"  + (data.hat == 0 ? gen+"_hat-0" : GetPartName(data.hat)) 
		+ "|skin|" + GetPartNameSkin(gen, data.faceOpt),
		atlas
	);
}

}
