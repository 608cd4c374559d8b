using UnityEngine;
using System.Collections;

/// <summary>
/// Eases its object between the scale it starts with and scaledSize: OnScale(true) goes to
/// scaledSize, OnScale(false) back to the starting scale.
/// </summary>
public class Scaler : MonoBehaviour
{
	public Vector3 scaledSize = new Vector3(1.3f, 1.3f, 1f);
	public float duration = 0.15f;

	Vector3 normalSize_;
	bool captured_ = false;

	void Awake()
	{
		CaptureNormalSize_();
	}

	public void OnScale(bool on)
	{
		CaptureNormalSize_();

		Vector3 target = on ? scaledSize : normalSize_;
		StopAllCoroutines();

		// A coroutine cannot run on an inactive object, so the scale is set at once there.
		if (duration <= 0f || !gameObject.activeInHierarchy)
		{
			transform.localScale = target;
			return;
		}
		StartCoroutine(Scale_(target));
	}

	void CaptureNormalSize_()
	{
		if (captured_)
			return;
		normalSize_ = transform.localScale;
		captured_ = true;
	}

	IEnumerator Scale_(Vector3 target)
	{
		Vector3 from = transform.localScale;
		float startTime = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 1f)
		{
			t = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration);
			transform.localScale = Vector3.Lerp(from, target, t);
			if (t < 1f)
				yield return 0;
		}
	}
}
