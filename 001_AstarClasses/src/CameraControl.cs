/*
 * Places the camera behind and above Target at a clamped Zoom distance each late frame, then aims
 * at it.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
  public Transform Target;
  private Transform _transform;
  public  float Zoom = 70;
  public  float zoomMin = 10;
  public  float zoomMax = 100;

  public  float seekTime = 1f;

  void Start()
  {
    _transform = transform;
  }

  void LateUpdate()
  {
    if (SceneLoadFunctions.LoadStarted)
      return;

    Zoom = Mathf.Clamp(Zoom, zoomMin, zoomMax);

    // With Zoom 70, the offset is 70 back and 70 up along Target's own axes.
    _transform.position = Target.position + Target.forward * -Zoom + Target.up * Zoom;
    _transform.rotation = Target.rotation;
    _transform.LookAt(Target);
  }
}
