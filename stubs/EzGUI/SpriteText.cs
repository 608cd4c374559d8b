// Stand-in for the EZ GUI style UI kit's SpriteText: a text label that keeps its text, colour and hidden state; nothing is drawn.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public Color color = Color.white;

	string text_ = "";
	bool hidden_;

	public string Text { get { return text_; } set { text_ = value ?? ""; } }

	public void SetColor(Color c) { color = c; }

	public void Hide(bool tf) { hidden_ = tf; }
}
