using UnityEngine;

/// <summary>
/// The notice over the title: its label shows the notices the login stored with
/// GalrarexHub.setNoticeStr, and its close control removes it.
/// </summary>
public class NoticeCallbacks : MonoBehaviour
{
	public SpriteText noticeText;

	void Start()
	{
		noticeText.Text = GalrarexHub.getNoticeStr();
	}

	public void OnClick_Close()
	{
		Destroy(gameObject);
	}
}
