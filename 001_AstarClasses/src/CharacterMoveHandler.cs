/*
 * Moves the player avatar. MoveTo raycasts a screen point onto the walkable layer and sends the
 * avatar there, and Drop places the avatar's character at a transform. The singleton is set in
 * Start, and the getter returns null while a scene load is under way.
 */
using UnityEngine;

public class CharacterMoveHandler : MonoBehaviour {

public AvatarDataAccess avatarDataAccess;
public AvatarController avatarController;

bool isactive_;

// singleton
static CharacterMoveHandler s_Instance = null;
public static CharacterMoveHandler instance {
	get {
		// periscience root가 로드안된 상황.... use carefully
		if(SceneLoadFunctions.LoadStarted == true)
			return null;

		return s_Instance;
	}
}  

void OnApplicationQuit()
{
	s_Instance = null;
}

void Start()
{
	Debug.LogWarning("CharacterMoveHandler Created "+gameObject.name);
	
	isactive_ = true;
	s_Instance = this;
}

public void Initialize()
{
		PlaceableObjectHouse placeable = BagsInventory.instance.CurrentMainHouse;
		Drop(placeable.AvatarPosition.transform, Vector3.zero);
}

public void Drop(Transform target, Vector3 offset)
{
	Drop(avatarController, target, offset);
}

public void Drop(AvatarController ac, Transform target, Vector3 offset)
{
	GameObject charGO = ac.gameObject.transform.parent.gameObject;
	CharacterController charController = charGO.GetComponent<CharacterController>();
	
	// The character starts 10 units above the target plus offset. The 20-unit downward Move then
	// settles the CharacterController onto whatever collider lies below.
	charGO.transform.position = target.position + new Vector3(0, 10f, 0) + offset;
	
	charGO.transform.rotation = target.transform.rotation;
	
	charController.Move(Vector3.down * 20f);
}

public AvatarController MoveTo(Vector3 mousePos)
{
	if(!isactive_) return avatarController;
	
	Ray ray;
	RaycastHit hit;
	
	ray = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(mousePos);
	
	int layer;
	layer = 262144; // Layer 18 >> 계단과 마주쳐도 그 안쪽의 반절 마당이 피킹되는 현상.
	
	// The move is skipped when nothing on the mask is hit or the avatar is reserved; the
	// controller is returned either way.
	if(Physics.Raycast(ray, out hit, 10000.0f, layer) &&	
		!avatarController.IsReserved
	)
	{
		avatarController.DoMove(hit.point);
		EffectBucket.Effect_MovingIndicator(hit.point);
	}
	
	return avatarController;
}

public void SetActive(bool b)
{
	isactive_ = b;
}

}
