/*
 * Keeps this object over its parent on screen. Each physics step maps the parent's position to
 * screen space with the main camera, then back out through the camera named UICamera.
 */
using UnityEngine;

public class EzWidgetLinker : MonoBehaviour
{
	public Camera uiCamera;
	public Vector3 offset;
	public GameObject linkObject;
	
	void Awake () {	
		uiCamera = GameObject.Find("UICamera").camera;
		//親のゲームオブジェクトを探し、それを入れる
		linkObject = gameObject.transform.parent.gameObject;
	}
	
	void FixedUpdate () {
		//GUICameraから見た2Dスプライトの位置を作る
		
		//3次元上の位置座標を探す。
		Vector3 pos = Camera.main.WorldToScreenPoint(linkObject.transform.position);
		
		//今試しに求めた２次元座標上の位置を、３次元空間上の位置に変換する。
		pos = uiCamera.ScreenToWorldPoint(pos);
		
		//上記で求めた座標をスプライトに入れることで、GUICameraから見たワールド座標に
		//移動できる。
		gameObject.transform.position = pos;
	}
}
