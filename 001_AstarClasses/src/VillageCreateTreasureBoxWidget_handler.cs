/*
 * Places and turns this widget like the Moota handler: outside scene loads, each LateUpdate copies
 * the space camera's rotation and sets the position to TagObject's position plus a camera-relative
 * offset. Start attaches the StateMootaWidget prefab only for the village owner whose account
 * level is above 5.
 */
using UnityEngine;

public class VillageCreateTreasureBoxWidget_handler : MonoBehaviour
{
	public Camera SpaceCamera;
	private Vector3 screenOffset;

	public GameObject TagObject;

	public Vector3 offset;

	void Awake()
	{
		screenOffset = new Vector3(Screen.currentResolution.width / 2f, Screen.currentResolution.height / 2f, 0f);

		if(GlobalCameraReference.instance != null && SpaceCamera == null) SpaceCamera = GlobalCameraReference.instance.SpaceCamera;

		offset.z -= 5;
	}

	void Start()
	{
		// 마을주인의 경우에만 보여줌.
		if (VillageObjectManager.instance.IsMyVillage == true && AccountDataStore.accountData.Level > 5)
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
		// The scale is set again every frame, so any scale set elsewhere is overwritten.
		gameObject.transform.localScale = new Vector3(0.02f, 0.02f, 1f);

		Vector3 os = SpaceCamera.transform.right * offset.x + SpaceCamera.transform.up * offset.y + SpaceCamera.transform.forward * offset.z;

		if (TagObject != null)
		{
			gameObject.transform.localPosition = TagObject.transform.position + os;
		}

		gameObject.transform.rotation = SpaceCamera.transform.rotation;
	}
}
