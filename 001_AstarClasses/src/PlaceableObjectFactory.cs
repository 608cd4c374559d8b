/*
 * Creates the GameObjects for village placeables from inspector templates and loads their display
 * prefabs from the resource bundle. The component registers itself as the shared instance in Start
 * and clears that instance on quit. The instance accessor returns null while
 * SceneLoadFunctions.LoadStarted is set, so callers get nothing during a scene load. GetObject
 * picks a template by item type. GetAnimalLoader clones the mover prefab anew on each call.
 */
using UnityEngine;

public class PlaceableObjectFactory : MonoBehaviour {

	public GameObject TreeTemplate;
	public GameObject MagicTreeTemplate;
	public GameObject CropTemplate;
	public GameObject DecoTemplate;
	public GameObject BuildingTemplate;
	public GameObject ObstacleTemplate;
	public GameObject AnimalTemplate;
	public GameObject MonsterTemplate;
	public GameObject AnimalMover;

	#region variable

	static PlaceableObjectFactory s_Instance = null;
	public static PlaceableObjectFactory instance {
		get {
			return SceneLoadFunctions.LoadStarted ? null : s_Instance;
		}
	}
	#endregion

	// MonoBehaviour functions begin
	void OnApplicationQuit() {
		s_Instance = null;
	}

	void Start() {
		s_Instance = this;
	}

	#region function

	/// <summary>
	/// AnimalMover must carry an AnimalLoader, because that component on the new copy is what is
	/// returned.
	/// </summary>
	public AnimalLoader GetAnimalLoader() {
		GameObject returnValue = null;
		returnValue = (GameObject)GameObject.Instantiate(AnimalMover);
		return returnValue.GetComponent<AnimalLoader>();
	}

	public GameObject GetObject(GeneralItem item) {
		GameObject returnValue = null;

		// Types are tested one after another. Decoration and FunctionalityDeco share DecoTemplate,
		// and any other type returns null.
		if (item.type == MainType.Monster) {
			returnValue = (GameObject)GameObject.Instantiate(MonsterTemplate);
		}
		
		if (item.type == MainType.Obstacle) {
			returnValue = (GameObject)GameObject.Instantiate(ObstacleTemplate);
		}
			
		if (item.type == MainType.Animal) {
			returnValue = (GameObject)GameObject.Instantiate(AnimalTemplate);
		}
		
		if (item.type == MainType.MagicTree) {
			returnValue = (GameObject)GameObject.Instantiate(MagicTreeTemplate);
		}

		if (item.type == MainType.Tree) {
			returnValue = (GameObject)GameObject.Instantiate(TreeTemplate);
		}
		
		if (item.type == MainType.Crop) {
			returnValue = (GameObject)GameObject.Instantiate(CropTemplate);
		}
		
		if (item.type == MainType.Building) {
			returnValue = (GameObject)GameObject.Instantiate(BuildingTemplate);
		}
		
		if (item.type == MainType.Decoration) {
			returnValue = (GameObject)GameObject.Instantiate(DecoTemplate);
		}

		if (item.type == MainType.FunctionalityDeco) {
			returnValue = (GameObject)GameObject.Instantiate(DecoTemplate);
		}
		
		// New objects are named from the item's FileName entry and parked at y = 5000 until they
		// are placed.
		if (returnValue != null) {
			returnValue.name = item.database("FileName");
			returnValue.transform.position = new Vector3(0, 5000, 0);
		}

		return returnValue;
	}

	public GameObject RefObject(string name) {
		string loadPath = "Village/PlaceableDisplays/" + name;
		GameObject returnValue = (GameObject)ResourcesBundle.Load(loadPath, typeof(GameObject));
		// A missing MagicTree display falls back to the Tree_Dummy_ prefab; other missing names
		// return null.
		if(returnValue == null && name.Contains("MagicTree"))
		{
			returnValue = (GameObject)ResourcesBundle.Load("Village/PlaceableDisplays/Tree_Dummy_", typeof(GameObject));
		}
		return returnValue;
	}

	#endregion
}
