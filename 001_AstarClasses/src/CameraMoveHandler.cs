/*
 * Pans and zooms the village camera by moving a lookat object over the ground and calling
 * VillageCameraController.Update_ after each change. Drags raycast the screen point onto
 * cameraDragCollider and shift the lookat by the difference between hit points, clamped to a
 * radius that grows with the village level. FocusOnCharacter runs a Unity coroutine that tracks a
 * character every frame. SetFocusForced instead stores an iterator that Update steps by hand to
 * glide to a point. isactive_ gates only zooming.
 */
using UnityEngine;
using System.Collections;

public class CameraMoveHandler : MonoBehaviour {

public VillageCameraController villCameraController;
public Collider cameraDragCollider;

public GameObject lookatObject;

private Vector2 lastDragPoint;
private Vector3 lastLookatPosition;

bool dragFlag;

bool isactive_;

bool isrotated_;

public float lookatInitialAngle;

IEnumerator focusRoutine;

float dragLimitMag = 0;

/// <summary>
/// Pan radius per village level, indexed by level minus one: level 3 allows 4.8 units from the
/// origin on the XZ plane.
/// </summary>
float[] radiusLimitLevel = new float[] {4f, 4.4f, 4.8f, 5.2f, 5.6f};

public float MouseWheelRatio = 30f;

void Awake()
{
	isactive_ = true;
	
	lastDragPoint = Vector2.zero;
}

void Start()
{
	Debug.Log("CameraMoveHandler started");
}

void Update()
{
	// focusRoutine is advanced here by hand rather than through StartCoroutine, so
	// StopAllCoroutines does not end it; it ends by nulling itself.
	if(focusRoutine == null)
		return;

	focusRoutine.MoveNext();
}

public void SetActive(bool b)
{
	isactive_ = b;
}

public void Initialize()
{
	// 다른 씬에서 그림자 변경 현상이 발생해서 추가한 코드
	
	isactive_ = true;
	
	lastDragPoint = Vector2.zero;
	
	// The initial turn is applied once only, so calling Initialize again on a scene change does
	// not add lookatInitialAngle a second time.
	if(isrotated_ == false) {
		lookatObject.transform.Rotate(Vector3.up, lookatInitialAngle);
	}
	
	// 빌리지 씬에서 마을로 넘어갈 때 카메라 관련 이슈해결(기존 점들과 관련된 풍경 회전사라짐.)
	
	EzTagWidgetPool.instance.Initialize();
	villCameraController.Initialize();
	VillageSceneHandler.instance.Initialize();
	
	villCameraController.Update_(lookatObject.transform);
	
	isrotated_ = true;
}

public bool IsDraggingGround {
	get { return dragFlag; }
}

Vector3 last_pos = Vector3.zero;

Vector2 lastMousePos = Vector2.zero;

public void FocusOnCharacter(bool b)
{
	AvatarController ac = CharacterMoveHandler.instance.avatarController;
	FocusOnCharacter(b, ac);
}

public void FocusOnPosition(Vector3 pos)
{
	lookatObject.transform.position = pos;
	villCameraController.Update_(lookatObject.transform);
}

public void FocusOnCharacter(bool b, AvatarController ac)
{
	if(b)
	{
		if(ac == null)
		{
			return;
		}
		villCameraController.SetOrthoSize(1f);
		// Stops any earlier follow so only one FocusOn_ drives the lookat.
		this.StopAllCoroutines();
		this.StartCoroutine("FocusOn_", ac.gameObject.transform);
	}
	else
	{
		this.StopCoroutine("FocusOn_");
	}
	
}

public bool IsFocusing {
	get { return focusRoutine != null; }
}

public void SetFocusForced(GameObject target, bool interpolate)
{
	Vector3 pos = target.transform.position;
	// Keeps the lookat's height so the glide moves only across the ground plane.
	pos.y = lookatObject.transform.position.y;
	focusRoutine = null;
	// Replacing the iterator drops any glide in progress; the new glide starts from the lookat's
	// current position.
	focusRoutine = SetFocusForced_(pos);
}

public void SetFocusForced(Vector3 pos, bool interpolate)
{
	pos.y = lookatObject.transform.position.y;
	focusRoutine = null;
	focusRoutine = SetFocusForced_(pos);
}

IEnumerator SetFocusForced_(Vector3 pos)
{
	Vector3 currentPos = lookatObject.transform.position;
	Vector3 targetPos = pos;

	Vector3 dirVec = targetPos - currentPos;
	
	float distance = dirVec.magnitude;
	
	dirVec.Normalize();
	
	
	// Uses real time, so the 0.6 s glide runs at the same speed whatever Time.timeScale is.
	float startTime = Time.realtimeSinceStartup;
	float scrollTime = 0.6f;
	
	Vector3 newPos = Vector3.zero;
	
	float vel = 0f;
	
	while (Time.realtimeSinceStartup - startTime <= scrollTime)
	{
		float elapsedTime = Time.realtimeSinceStartup - startTime;
		// Linear move: at 0.3 s the lookat is halfway, for example 5 units along a 10-unit path.
		newPos = currentPos + dirVec * (distance * (elapsedTime / scrollTime));
				
		lookatObject.transform.position = newPos;
		villCameraController.Update_(lookatObject.transform);
		yield return 0;
	}
	
	focusRoutine = null;
	yield break;
}

public void DragHere(Vector2 mousePos)
{
	// The first call of a drag only records the ground point under the cursor; movement starts
	// with the next call.
	if(dragFlag == false)
	{
		dragFlag = true;
		lastLookatPosition = lookatObject.transform.position;
		lastDragPoint = mousePos;
		
		lastMousePos = mousePos;
		
		Ray ray = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(mousePos);
	
		RaycastHit hit;
		
		if(cameraDragCollider.Raycast(ray, out hit, 10000.0f))
		{
			last_pos = hit.point;
		}
		
		return;
	}
	
	Vector3 now_pos = Vector3.zero;
	
	Ray ray2 = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(mousePos);
	
	RaycastHit hit2;
		
	if(cameraDragCollider.Raycast(ray2, out hit2, 10000.0f))
	{
		now_pos = hit2.point;
	}
	
	// Moving the lookat by last hit minus current hit keeps the grabbed ground point under the
	// cursor. If the ray misses, now_pos stays zero and the move equals last_pos itself.
	Vector3 diff_pos = last_pos - now_pos;
	
	Vector3 futurePos = lookatObject.transform.position + diff_pos;

	float newY = futurePos.y;
	futurePos.y = 0;
	
	// The level comes from the first village ground's type and must be 1 to 5 to index
	// radiusLimitLevel.
	int villageLevel = VillageObjectManager.instance.VillageGrounds[0].type;
	
	float limitRadius = radiusLimitLevel[villageLevel - 1];
	
	
	
	// Clamps XZ only: with limit 4.8, a target (3, 4) of length 5 is scaled to (2.88, 3.84), and
	// the saved y is put back afterwards.
	if(futurePos.magnitude > limitRadius)
	{
		float gap = futurePos.magnitude - limitRadius;
		futurePos.Normalize();
		futurePos = futurePos * limitRadius;
	}

		futurePos.y = newY;
		lookatObject.transform.position = futurePos;
		villCameraController.Update_(lookatObject.transform);
	
	// now_pos + diff_pos equals last_pos, so the anchor stays the point grabbed when the drag
	// began.
	last_pos = now_pos + diff_pos;
	lastMousePos = mousePos;
}

/// <summary>
/// Pans by the ground distance between startPos and startPos + delta in a single call, without
/// touching dragFlag or last_pos.
/// </summary>
public void DragNew(Vector2 startPos, Vector2 delta)
{
	RaycastHit hit;
	
	Vector3 startHitPos = Vector3.zero;
	Vector3 endHitPos = Vector3.zero;
	
	Ray startRay = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(startPos);
	Ray endRay = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(startPos + delta);
	
	if(cameraDragCollider.Raycast(startRay, out hit, 10000.0f))
	{
		startHitPos = hit.point;
	}
	
	if(cameraDragCollider.Raycast(endRay, out hit, 10000.0f))
	{
		endHitPos = hit.point;
	}
	
	Vector3 diff_pos = startHitPos - endHitPos;
	
	Vector3 futurePos = lookatObject.transform.position + diff_pos;
	
	float newY = futurePos.y;
	futurePos.y = 0;
	
	int villageLevel = VillageObjectManager.instance.VillageGrounds[0].type;
	
	float limitRadius = radiusLimitLevel[villageLevel - 1];
	
	if(futurePos.magnitude > limitRadius)
	{
		futurePos.Normalize();
		futurePos = futurePos * limitRadius;
	}
	
	futurePos.y = newY;
	lookatObject.transform.position = futurePos;
	villCameraController.Update_(lookatObject.transform);
}

public void DragEnd(Vector2 vec)
{
	dragFlag = false;
}


public void ZoomDelta(bool zoomIn, float delta, Vector2 center)
{
	if(!isactive_) return;
	
	// Caps each zoom step to the range 0 to 80.
	if(delta > 80)
		delta = 80;
	else if(delta < 0)
		delta = 0;
	
	villCameraController.SetZoom(zoomIn, lookatObject.transform, delta);
	// Feeding the pinch center into DragHere makes the zoom pan around that point as well; ZoomEnd
	// ends that drag.
	DragHere(center);
}

public void ZoomEnd()
{
	if(!isactive_) return;
	
	villCameraController.SetZoomEnd();
	DragEnd(Vector2.zero);
}

IEnumerator FocusOn_(Transform tr)
{
	// Follows the transform every frame until FocusOnCharacter(false) or StopAllCoroutines stops
	// it.
	while(true)
	{
		lookatObject.transform.position = tr.position;
		villCameraController.Update_(lookatObject.transform);
		yield return 0;
	}
}

}
