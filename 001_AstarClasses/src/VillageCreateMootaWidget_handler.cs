/*
 * Keeps this widget facing the space camera and places it at TagObject's position plus an offset
 * measured along the camera's right, up and forward axes. This is redone every LateUpdate except
 * while a scene load is running. For the village owner, Start also attaches a StateMootaWidget
 * child.
 */
using UnityEngine;

public class VillageCreateMootaWidget_handler : MonoBehaviour
{
	public Camera SpaceCamera;
	private Vector3 screenOffset;

	public GameObject TagObject;

	public Vector3 offset;

	void Awake()
	{
		screenOffset = new Vector3(Screen.currentResolution.width / 2f, Screen.currentResolution.height / 2f, 0f);

		if(GlobalCameraReference.instance != null && SpaceCamera == null) SpaceCamera = GlobalCameraReference.instance.SpaceCamera;

		// The offset is shifted once, in Awake: with offset (0,1,0), the widget sits 1 unit along
		// camera up and 5 units against camera forward from the tag.
		offset.z -= 5;
	}

	void Start()
	{
		// 마을주인의 경우에만 보여줌.
		if (VillageObjectManager.instance.IsMyVillage == true)
		{
			GameObject stateMootaWidget = (GameObject)Instantiate(ResourcesBundle.Load("FloatingWidgets/StateMootaWidget", typeof(GameObject)));
			stateMootaWidget.name = "StateMootaWidget";
			stateMootaWidget.transform.parent = transform;
			stateMootaWidget.transform.localPosition =  new Vector3(0f, 0.5f, 0f);

			LateUpdate_();
		}
	}

	void LateUpdate()
	{
		if (SceneLoadFunctions.LoadStarted)
			return;

		LateUpdate_();
	}

	public void LateUpdate_()
	{
		gameObject.transform.localScale = new Vector3(0.02f, 0.02f, 1f);

		Vector3 os = SpaceCamera.transform.right * offset.x + SpaceCamera.transform.up * offset.y + SpaceCamera.transform.forward * offset.z;

		if (TagObject != null)
		{
			gameObject.transform.localPosition = TagObject.transform.position + os;
		}

		gameObject.transform.rotation = SpaceCamera.transform.rotation;
	}
}
