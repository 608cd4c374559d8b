using UnityEngine;

/// <summary>
/// The emoticon over the avatar's head. Each Type is set and discarded on its own; Hide keeps every
/// emoticon out of sight while it is set, without forgetting the others.
/// </summary>
public class AvatarWidgetController : MonoBehaviour
{
	public enum Type
	{
		Hungry,
		Hide,
	}

	public GameObject hungryImoticon;

	bool hungry_ = false;
	bool hidden_ = false;

	void Start()
	{
		Refresh_();
	}

	public void SetImoticon(Type type)
	{
		Set_(type, true);
	}

	public void DiscardImoticon(Type type)
	{
		Set_(type, false);
	}

	void Set_(Type type, bool on)
	{
		if (type == Type.Hungry)
		{
			hungry_ = on;
		}
		else if (type == Type.Hide)
		{
			hidden_ = on;
		}
		Refresh_();
	}

	void Refresh_()
	{
		if (hungryImoticon != null)
		{
			hungryImoticon.SetActiveRecursively(hungry_ && !hidden_);
		}
	}
}
