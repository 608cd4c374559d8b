using UnityEngine;
using System.Collections.Generic;

public class CollisionDetecter : MonoBehaviour {

PlaceableObject po = null;
bool rayDetected_ = false;

List<GameObject> rayPos = new List<GameObject>();
Rigidbody rb;

public bool RayDetected
{
	get {
		return rayDetected_;
	}
}

/// <summary>
/// Reading this runs a sweep and raycasts and sets RayDetected; it has side effects.
/// </summary>
public GameObject Detected
{
	#region Original
	get 
	{
		rayDetected_ = false;
		
		// Sweeps the body 5 units down; needs MakeCollider to have created rb first.
		RaycastHit[] hits = rb.SweepTestAll(Vector3.down, 5f);
		
		// 일반적으로 layer29에 해당하는 strictMesh의 인식범위는 형태를 충실히 따라간다. 여기에는 겹침에러를 발생시킬 수 있는 메쉬가 붙어있어야 올바르기 때문이다.
		// mesh
		// layer 31에 위치한 meshframe 또한 layer29만큼의 능력은 없으나, 다른 방이나 마당과의 겹침에러를 체크하는 매우 중요한 레이어이다. 따라서
		// 마당이나 방 오브젝트에 붙어있는 meshframe으로만 채워져있는 구조메쉬어야
		// strictmesh
		foreach(RaycastHit hit in hits)
		{
			PlaceableObject po_new = 
				PlaceableObject.RefScript(hit.collider.gameObject);

			// Hits on this object's own placeable are skipped.
			if(po_new != null && po_new == po) continue;
						
			// The first other placeable, or a layer 27 collider, is reported as the blocker.
			if(po_new != null && po_new != po)
				return po_new.gameObject;
			else if(hit.collider.gameObject.layer == 27)
				return hit.collider.gameObject;
		}
		
		// sweeptestall로 감지되지 못한 파츠들이 충돌하고 있는 건지 확인하기 위한 부분 ( but 어짜피 막기 때문에 무의미한부분 )
		int layer;
		layer = 262144; // layer 18의 마스크값

		// True only when every corner ray hits layer 18 ground; with no corners it stays true.
		rayDetected_ = true;

		foreach(GameObject rayStart in rayPos)
		{
			Vector3 rayStartPos = rayStart.transform.position;
			RaycastHit rayHit;
			Ray ray = new Ray(rayStartPos, Vector3.down);
			if(Physics.Raycast(ray, out rayHit, 10000.0f, layer) == false)
			{
				rayDetected_ = false;
				break;
			}
		}

		return null;
	}
	#endregion
}

void Start() {}

public void MakeCollider(Renderer renderer, PlaceableObject _po)
{
	// A temporary collider on the renderer fits its bounds; its size is copied here and it is
	// removed.
	BoxCollider col = renderer.gameObject.AddComponent<BoxCollider>();
		
	BoxCollider colClone = gameObject.AddComponent<BoxCollider>();
	colClone.size = col.size;
	colClone.center = col.center;
	
	DestroyImmediate(col);
	
	rb = gameObject.AddComponent<Rigidbody>();
	rb.freezeRotation = true;
	rb.useGravity = false;
	rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
	
	gameObject.layer = 29;
	
	po = _po;
}

public void MakeCollider(BoxCollider col_source, PlaceableObject _po)
{
	BoxCollider col = GetComponent<BoxCollider>();
	if(col == null)
		col = gameObject.AddComponent<BoxCollider>();
	col.size = col_source.size;
	col.center = col_source.center;
	
	// Corner markers are created once and reused on later calls.
	if(rayPos.Count == 0)
	{
		for(int i = 0; i < 4; i++)
		{
			GameObject tempObj = new GameObject("r" + i);
			tempObj.transform.parent = transform;
			rayPos.Add(tempObj);
		}
	}
	
	float x = (col.size.x)/2;
	float z = (col.size.z)/2;
	
	// Markers sit at the four box corners, 5 units above, for downward rays.
	rayPos[0].transform.localPosition = new Vector3(x, 5, z) + col.center;
	rayPos[1].transform.localPosition = new Vector3(-x, 5, z) + col.center;
	rayPos[2].transform.localPosition = new Vector3(x, 5, -z) + col.center;
	rayPos[3].transform.localPosition = new Vector3(-x, 5, -z) + col.center;
	
	rb = GetComponent<Rigidbody>();
	if(rb == null)
		rb = gameObject.AddComponent<Rigidbody>();
	rb.freezeRotation = true;
	rb.useGravity = false;
	rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
	
	// The detector itself sits on layer 29.
	gameObject.layer = 29;
	
	po = _po;
}

}
