/*
 * Spawns a mark and an arrow under their anchor objects at Start and turns both back toward the
 * space camera: the mark along the exact reverse of the camera's forward direction, the arrow
 * along that direction flattened onto the horizontal plane.
 */
using UnityEngine;

public class CommonIndicator : MonoBehaviour
{
    public GameObject markPrefab;
    public GameObject arrowPrefab;
    public GameObject markPos;
    public GameObject arrowPos;
			
    void Start ()
    {
        GameObject mark = (GameObject)Instantiate(this.markPrefab);

        mark.transform.parent = this.markPos.transform;
        mark.transform.localPosition = Vector3.zero;

        GameObject arrow = (GameObject)Instantiate(this.arrowPrefab);

        arrow.transform.parent = this.arrowPos.transform;
        arrow.transform.localPosition = Vector3.zero;

        Vector3 gLook = GlobalCameraReference.instance.SpaceCamera.transform.forward;
        gLook *= -1;

        //////////////////// 전체 로테이션 조절
        mark.transform.LookAt(mark.transform.position + gLook); //언덕 위 뾰족 부분이 정면 쪽을 바라보도록

        gLook.y = 0; 

        arrow.transform.LookAt(arrow.transform.position + gLook); //언덕 위 뾰족 부분이 지면과 수평이 되도록
    }

}
