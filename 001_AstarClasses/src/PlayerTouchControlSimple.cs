/*
 * Moves this object toward a target point. A tap on the object named Terrain sets the target;
 * gestures set it 10 units above or below; rotate input turns the object. Only iPhone and Android
 * builds ease toward the target.
 */
using UnityEngine;


public class PlayerTouchControlSimple : MonoBehaviour
{
    private Transform _transform;
    private Vector3 _moveTo;
    
    private void Start()
    {
        _transform = transform;
        _moveTo = _transform.position;
    }
 
    private void Update()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer
        || Application.platform == RuntimePlatform.Android )
		{
	        // Each frame covers 5 × deltaTime of the remaining gap (about 8% at 60 fps), so the
	        // approach slows near the target.
	        _transform.position = Vector3.Lerp(_transform.position, _moveTo, Time.deltaTime * 5f);
        }
    }
	
	#region スマートデバイス向けコード
    public bool OnTap(int intNumFingers, Vector2 vecPosition) {
		
		RaycastHit [] hit;
		Ray ray = Camera.main.ScreenPointToRay(vecPosition);
		hit = Physics.RaycastAll(ray, 1000);
			// Every hit within 1000 units is checked, and the last Terrain hit in the array sets
			// the target.
			foreach (RaycastHit target in hit) {
				if (target.transform.name.ToString() == "Terrain") {
					_moveTo = target.point;	
				}
			}
		return false;
    }
 
    public bool OnZoom(bool zoomIn)
    {
        return false;
    }
 
    public bool OnRotate(bool turnRight)
    {
        if (turnRight)
        {
            _transform.Rotate(0, -Time.deltaTime * 100, 0);
        }
        else
        {
            _transform.Rotate(0, +Time.deltaTime * 100, 0);
        }
         
        return false;
    }
	#endregion
	
	#region ジェスチャーライブラリのコード
    public bool OnGesture(string gesture)
    {
        // 縦方向１画で上向きになぞられたら上昇
        if (gesture == "24")
        {
            _moveTo = _transform.position;
            _moveTo.y += 10;
            return true;
        }
        // 縦方向５画で下向きになぞられたら下降
        if (gesture == "28")
        {
            _moveTo = _transform.position;
            _moveTo.y -= 10;
            return true;
        }
		
        return false;
    }
	#endregion
}
