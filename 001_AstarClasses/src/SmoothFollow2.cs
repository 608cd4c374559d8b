/*
 * Moves the camera each frame to a point behind and above a target, then aims it at the target.
 * Yaw, height and field of view each ease toward wanted values. SetZoom changes zoom2Ratio, which
 * scales both the distance and the height. SetHeightZoom changes height and wantedfov. RefreshPos
 * reads this shared state every Update. Awake records the starting height, the height-to-distance
 * ratio and the starting FOV, which is taken from wantedfov.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour {

	// The target we are following
	public Transform target;
	// The distance in the x-z plane to the target
	public float distance = 10.0f;
	// the height we want the camera to be above the target
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
    public float lengthDamping = 20.0f;
    public float zoomInDamping = 70.0f;
    public float zoomInHeight = 15.0f;
    public float wantedfov;
    public float zoomInFov = 60f;
    private float initialFov = 30;
    /// <summary>
    /// SetZoom keeps this between 0.3 and 1.
    /// </summary>
    public float zoom2Ratio = 1.0f;
    public float zoom2Damping = 1.0f;
    /// <summary>
    /// True only once SetZoom has clamped the ratio at its maximum of 1.
    /// </summary>
    public bool maxZoomoutFlag = true;
    private float initialHeight;
    private float initialDist2Height;
    
	// Use this for initialization
	void Awake() {
        // With the defaults this gives 5 / 10 = 0.5, which is used later to rebuild the zoomed-out
        // height.
        initialDist2Height = height / distance;
        initialHeight = height;
        initialFov = wantedfov;
        maxZoomoutFlag = true;
	}

    public void SetZoom(bool zoomIn)
    {
        if (zoomIn)
        {
            // The step scales with frame time, so the method is meant to be called every frame
            // while zooming. At damping 1 and 60 fps, each step is about 0.0167, so going from 1
            // to 0.3 takes about 42 frames.
            zoom2Ratio -= Time.deltaTime * zoom2Damping;
            if (zoom2Ratio < 0.3f) zoom2Ratio = 0.3f;
            maxZoomoutFlag = false;
        }
        else
        {
            zoom2Ratio += Time.deltaTime * zoom2Damping;
            if (zoom2Ratio > 1.0f)
            {
                maxZoomoutFlag = true;
                zoom2Ratio = 1.0f;
            }
            else maxZoomoutFlag = false;
        }
    }

    public void SetHeightZoom(bool zoomIn, bool analog)
    {
        if (analog)
        {
            if (zoomIn)
            {
                height -= Time.deltaTime * zoomInDamping;
                if (height < zoomInHeight) height = zoomInHeight;
            }
            else
            {
                height += Time.deltaTime * zoomInDamping;
                if (height > initialHeight) height = initialHeight;
            }

            // The ratio is 0 at zoomInHeight and 1 at initialHeight, and the FOV is blended to
            // match. For example, with initialHeight 30, zoomInHeight 15 and height 22.5, the
            // ratio is 0.5, so FOV lies halfway between zoomInFov and initialFov.
            float zoomInRatio = (height - zoomInHeight) / (initialHeight - zoomInHeight);
            float fovOffset = (initialFov - zoomInFov) * zoomInRatio;
            wantedfov = zoomInFov + fovOffset;
        }
        else
        {
            if (zoomIn)
            {
                height = zoomInHeight;
                wantedfov = zoomInFov;
            }
            else
            {
                // The zoomed-out height is rebuilt from the stored ratio. For example, 0.5 × 10 ×
                // 1 = 5, which matches the Awake height while distance is unchanged.
                height = initialDist2Height * distance * zoom2Ratio;
                wantedfov = initialFov;
            }
        }
    }
	
	void Update () {
        RefreshPos();
    }

    public void RefreshPos()
    {
        if (!target)
            return;

        // Calculate the current rotation angles
        float wantedRotationAngle = target.eulerAngles.y;
        // Height is scaled by zoom2Ratio, so zooming in lowers the camera as well as bringing it
        // closer.
        float wantedHeight = target.position.y + height * zoom2Ratio;
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        float currentFOV = camera.fov;

        // Damp the rotation around the y-axis
        if (rotationDamping != 0)
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        else
            currentRotationAngle = wantedRotationAngle;

        // Damp the height
        if (heightDamping != 0)
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
        else
            currentHeight = wantedHeight;

        // The FOV always eases using heightDamping. Unlike the two steps above, it has no snap
        // branch for zero.
        currentFOV = Mathf.Lerp(currentFOV, wantedfov, heightDamping * Time.deltaTime);

        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = target.position;
        // The horizontal position is not damped: it sits at the scaled distance behind the target
        // along the damped yaw. Only its y value is then replaced by the damped height.
        transform.position -= currentRotation * Vector3.forward * distance * zoom2Ratio;

        Vector3 affteredCurrentPosition = transform.position;
        affteredCurrentPosition.y = currentHeight;
        transform.position = affteredCurrentPosition;

        // Aiming happens after the final position is set, so the target stays centred.
        transform.LookAt(target);
        this.camera.fov = currentFOV;
    }
}
