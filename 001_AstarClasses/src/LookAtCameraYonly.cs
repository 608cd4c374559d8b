/*
 * Turns the object about its vertical axis to face a camera fetched by type, only after
 * SetUse(true); orthographic cameras use their reversed view direction, perspective ones their
 * position.
 */
using UnityEngine;

public class LookAtCameraYonly : MonoBehaviour
{
  public GlobalCameraReference.Type type;

  public Camera cameraToLookAt;
  private bool  inUse_ = false;

  public void SetUse (bool b)
  {
    inUse_ = b;
    // Resets to the unrotated local pose whenever use is switched.
    transform.localRotation = Quaternion.identity;
  }

  // Update is called once per frame
  void LateUpdate ()
  {
    if (SceneLoadFunctions.LoadStarted)
      return;

    if (cameraToLookAt == null)
    {
      cameraToLookAt = GlobalCameraReference.instance.GetCamera (type);
    }

    if (!inUse_)
      return;

    if (cameraToLookAt.isOrthoGraphic == true)
    {
      // カメラの方向の逆向きに
      Vector3 v = cameraToLookAt.transform.forward * -1.0f;
      v.y = 0;
      transform.LookAt (transform.position + v);
    }
    else
    {
      Vector3 v = (cameraToLookAt.transform.position - transform.position);
      // Zeroing x and z leaves only the height gap, so the look point sits level with this object
      // and only yaw changes.
      v.x = v.z = 0.0f;
      transform.LookAt (cameraToLookAt.transform.position - v);
    }
  }
}
