/*
 * Fills an animal list widget when it starts. It finds tagged scene objects that carry a
 * PlaceableObjectAnimal component and are not in Create mode, and shows their count against 6. It
 * then parents a pooled icon for each animal into the button slots, in order. GoBuyAnimal opens
 * the market page on the animal category.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalListWidget_handler : WidgetHandlerBase
{
	public SpriteText animalNum;
	
	public UIButton[] animalButtons;
	// Use this for initialization
	void Start ()
	{
		List<PlaceableObjectAnimal> livingAnimals = new List<PlaceableObjectAnimal> ();
		
		GameObject[] animals = GameObject.FindGameObjectsWithTag ("PlaceableObjectAnimal");
		
		foreach (GameObject animal in animals) {
			PlaceableObjectAnimal po = animal.GetComponent<PlaceableObjectAnimal> ();
			
			// Animals still in Create mode are skipped, so they are neither counted nor given an
			// icon.
			if (po != null && po.mode != PlaceableObject.Mode.Create) {
				livingAnimals.Add (po);
			}
		}
		
		// For example, three placed animals show as "3/6".
		animalNum.Text = string.Empty + livingAnimals.Count + "/6";
		
		if (livingAnimals.Count == 0) {
			return;
		}
		
		int m_CurrId = 0;
		
		foreach (PlaceableObjectAnimal po in livingAnimals) {
			// Only slots 0 to 5 get icons; any further animals are still counted in the text
			// above.
			if (m_CurrId > 5)
				break;
			GameObject id_go = po.gameObject;
			GameObject buttonObject = animalButtons [m_CurrId].gameObject;
		    //ID의 Avatar Icon 을 가져 와서 GO에 껴준다
		    GeneralItem pItem = po.Item;
				
			UIImageLabel tempIcon = IconPool.instance.GetIcon (pItem);
			// When the pool returns no icon the slot index is not advanced, so the next animal
			// takes the same button.
			if(tempIcon==null){
				continue;
			}
				
			tempIcon.gameObject.transform.parent = buttonObject.transform;
			tempIcon.gameObject.transform.localPosition = Vector3.zero;
			tempIcon.gameObject.transform.localScale = Vector3.one;
			tempIcon.gameObject.transform.localRotation = Quaternion.identity;
			tempIcon.offset = new Vector3 (0, 0, -0.02f);
			m_CurrId++;
		}
	}
	
	public void GoBuyAnimal ()
	{
		EventBroadCaster.instance.RefMainUI.OpenEvenPage_market (MarketCategory.Animal);
	}
}
