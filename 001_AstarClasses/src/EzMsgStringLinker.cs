/*
 * Puts a fixed message into this object's SpriteText when it starts.
 */
using UnityEngine;

public class EzMsgStringLinker : MonoBehaviour {

	public string msgstring;
	SpriteText text;
	
	void Awake () {
		text = gameObject.GetComponent<SpriteText>();
	}
	
	void Start () {
		msgstring = "Goooooooooooooood";
		text.Text = msgstring;
	}
}
