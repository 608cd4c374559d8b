/*
 * Snaps a dragged placeable object to a half-unit grid on the ground under the pointer and keeps
 * it only where it fits. DragConstants converts world x/z to grid indices and back.
 * PlaceableDragHandler reparents the object under its own root in DragStart, moves that root in
 * Drag, and releases the object in DragEnd. Drag casts a ray from the camera, snaps the hit point,
 * casts again straight down at the snapped point, and returns to the last accepted position when
 * the object reports a collision or no ray hit. DragStart enables the component and DragEnd
 * disables it, so LateUpdate runs only while an object is held.
 */
using UnityEngine;

public static class DragConstants
{
    public static float GridSizeX = 0.5f;
    public static float GridSizeZ = 0.5f;
    /// <summary>
    /// Rounds to the nearest cell, with halves going away from zero, because the cast to int
    /// truncates toward zero. With a 0.5 cell, 0.3 becomes 0.55 / 0.5 = 1.1 and then 1; 0.2 becomes
    /// 0.9 and then 0; -0.3 becomes -1.1 and then -1; 0 takes the else branch and gives -0.5, which
    /// is 0.
    /// </summary>
    public static Vector2 Real2Grid(float x, float z)
    {
        if (x > 0)
        {
            x += GridSizeX / 2;
        }
        else
        {
            x -= GridSizeX / 2;
        }

        if (z > 0)
        {
            z += GridSizeZ / 2;
        }
        else
        {
            z -= GridSizeZ / 2;
        }
        int x_ = (int)(x / GridSizeX);
        int z_ = (int)(z / GridSizeZ);
        return new Vector2(x_, z_);
    }
    public static Vector2 Grid2Real(float x, float z)
    {
        return new Vector2(x * GridSizeX, z * GridSizeZ);
    }

    public static Vector3 Grid2RealVec3(float x, float z) {
        return new Vector3(x * GridSizeX, 0, z * GridSizeZ);
    }
}

public class PlaceableDragHandler : MonoBehaviour
{
    //Instance of manager
    private static PlaceableDragHandler s_Instance = null;
    /// <summary>
    /// Returns null while SceneLoadFunctions.LoadStarted is set, so callers must handle a missing
    /// handler during scene loads.
    /// </summary>
    public static PlaceableDragHandler instance
    {
        get
        {
            if (SceneLoadFunctions.LoadStarted)
                return null;
            return s_Instance;
        }
    }

    public bool IsDragging
    {
        get
        {
            return draggingRoot != null && draggingRoot.transform.GetChildCount() > 0;
        }
    }
    /// <summary>
    /// The held object is the root's first child. Drag and DragEnd treat null as "nothing being
    /// dragged".
    /// </summary>
    public GameObject DraggingObject
    {
        get
        {
            if (draggingRoot.transform.GetChildCount() == 0)
            {
                return null;
            }
            return draggingRoot.transform.GetChild(0).gameObject;
        }
    }

    bool conflict;
    GameObject draggingRoot;
    Vector3 dragStartPos;
    PlaceableObject placeableObject;
    Vector3 lastPosDD;

    bool dragged = false;
    void Start()
    {
        s_Instance = this;
        // The root exists only after Start, so Start must run before DragStart, Drag or DragEnd
        // are called.
        draggingRoot = new GameObject("DraggingRoot");
        draggingRoot.transform.parent = gameObject.transform;
    }


    public void DragStart(PlaceableObject po)
    {

        // Only one object can be held at a time. A second DragStart during a drag is ignored.
        if (draggingRoot.transform.GetChildCount() > 0)
        {
            return;
        }
        dragStartPos = po.gameObject.transform.position;
        draggingRoot.transform.position = po.gameObject.transform.position;
        po.gameObject.transform.parent = draggingRoot.transform;
        placeableObject = po;
        // Seeding lastPosDD with the pick-up position means a rejected first move puts the object
        // back where it was picked up.
        lastPosDD = draggingRoot.transform.position;

        placeableObject.SetWidgetSticky(true);
        this.enabled = true;
    }

    public void Drag(Vector2 pos)
    {
        if (DraggingObject == null)
        {
            return;
        }
        RaycastHit hit;
        Ray ray = GlobalCameraReference.instance.SpaceCamera.ScreenPointToRay(pos);
        // The mask covers layers 19 and 28. A nearest hit on layer 28 aborts the move, so that
        // layer blocks the drag wherever it is in front.
        int layer = (1 << 19) | (1 << 28);

        if (Physics.Raycast(ray, out hit, 10000, layer)) //Raycast for the first check.
        {

            if (hit.collider.gameObject.layer == 28) //Drag only on islands.
            {
                return;
            }

            Vector2 gridPos = DragConstants.Real2Grid(hit.point.x, hit.point.z);
            Vector3 realPos = new Vector3(gridPos.x * DragConstants.GridSizeX, hit.point.y, gridPos.y * DragConstants.GridSizeZ);
            // The second ray starts 10 units above the snapped cell and points down. It gives the
            // surface height and normal at the snapped cell, because the first hit can lie up to
            // half a cell away.
            Ray ray2 = new Ray(new Vector3(realPos.x, realPos.y + 10, realPos.z), Vector3.down);

            if (Physics.Raycast(ray2, out hit, 10000, layer)) //Raycast for the second check.
            {

                if (hit.collider.gameObject.layer == 28) //Drag only on islands.
                {
                    return;
                }

                Quaternion hitRotation = new Quaternion();
                hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                // The root is moved first. On a conflict below it is moved back to lastPosDD, so a
                // rejected cell leaves the object at its last accepted one.
                draggingRoot.transform.position = realPos;
                draggingRoot.transform.rotation = hitRotation;

                PlaceableObject validCheckPo = ((PlaceableObject)DraggingObject.GetComponent("PlaceableObject"));

                //Set drag handler's state depending on collision and/or raycast(2D grid) detection.
                if (validCheckPo.CollisionDetected != null || !validCheckPo.RayDetected)
                {
                    // Focus is re-requested only when the new point is farther from the screen
                    // centre than the last accepted one.
                    if (ccc(lastPosDD, realPos)) {
                        bool sft = PlaceableTouchManager.instance.SetFocusToPlaceableObject(validCheckPo);
                    }

                    
                    draggingRoot.transform.position = lastPosDD;
                    Debug.Log("Conflict " + Time.realtimeSinceStartup);
                    Debug.DrawLine(dragStartPos, hit.point);
                }
                else
                {
                    // Setting dragged is what makes LateUpdate start running the grid collision
                    // check.
                    dragged = true;
                    dragStartPos = validCheckPo.transform.position;
                    if (ccc(lastPosDD, validCheckPo.transform.position)) {
                        bool sft = PlaceableTouchManager.instance.SetFocusToPlaceableObject(validCheckPo);
                    }
                    lastPosDD = realPos;
                }

            }
        }
    }


    // 동일 위치에 엎쳐진 오브젝트에 한해서 job 들어올때 다른방향으로 치우치는 현상 개선.
    private bool ccc(Vector3 lastPos, Vector3 currentPos) {
        // Projects both world points to screen space and returns true only when currentPos is
        // strictly farther from the centre than lastPos. For example, with the centre at
        // (480,320), lastPos at (500,320) is 20 away and currentPos at (600,320) is 120 away,
        // which gives true.
        Vector3 scrLastPos = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(lastPos);
        Vector3 scrCurrentPos = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(currentPos);
        Vector3 center = new Vector3(SizeSelectorForUICamera.Width / 2f, SizeSelectorForUICamera.Height / 2f, 0);

        if ((scrLastPos - center).magnitude < (scrCurrentPos - center).magnitude) {
            return true;
        }

        return false;

    }

    public void DragEnd()
    {
        if (DraggingObject == null)
        {
            return;
        }
        // The object is moved to the scene root rather than its earlier parent. The now-empty root
        // makes IsDragging false.
        DraggingObject.transform.parent = null;
        placeableObject.SetWidgetSticky(false);
        this.enabled = false;
    }

    void LateUpdate()
    {
        if (SceneLoadFunctions.LoadStarted)
            return;

        // Unity calls this every frame only while the component is enabled, which is between
        // DragStart and DragEnd.
        if (dragged && placeableObject.gridCollisionDetecterInstance != null)
        {
            placeableObject.gridCollisionDetecterInstance.OnCheck();
        }
    }
}
