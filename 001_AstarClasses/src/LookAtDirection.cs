using UnityEngine;

public class LookAtDirection : MonoBehaviour
{
  public Vector3 direction;

  // Update is called once per frame
  void Update ()
  {
    // Faces along the world-space direction every frame, whatever the parent's rotation.
    Vector3 v = transform.position + direction;
    transform.LookAt (v);
  }
}
