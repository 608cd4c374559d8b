/*
 * Swaps one avatar part for the clicked item and then reloads the avatar's parts.
 */
using UnityEngine;

public class AvatarSalon_handler : MonoBehaviour {

	public AvatarObject avatarObject;

	void Awake()
	{
	}

	public void ItemClicked(GeneralItem item)
	{
		// A click is ignored while the avatar is still loading.
		if(avatarObject.Loading){ 
			return;
		}
		
		string partName = item.database("PrefabName");
		
		avatarObject.ChangePart(partName);
		
		avatarObject.RefreshParts(true);
	}


}
