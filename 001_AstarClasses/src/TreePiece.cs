using UnityEngine;

/// <summary>
/// One piece of the friend tree in the world scene, carrying the name plates of up to two friends.
/// Its model, World/TreePieces/&lt;name&gt;, is made on the first Show and kept, hidden, while the
/// piece is out of view. The plates are the children "title0" and "title1" with a SpriteText.
/// </summary>
public class TreePiece {

	private string name_;
	private Vector3 position_;
	private GameObject piece_;

	public TreePiece(string name, Vector3 position)
	{
		name_ = name;
		position_ = position;
		piece_ = null;
	}

	/// <summary>
	/// A plate with no friend for it is hidden.
	/// </summary>
	public void Show(CommunityManager.account_title[] titles)
	{
		if (piece_ == null)
		{
			Object prefab = ResourcesBundle.Load("World/TreePieces/" + name_, typeof(GameObject));
			if (prefab == null)
			{
				Debug.LogError("[TreePiece] Null Obj : " + name_);
				return;
			}
			piece_ = (GameObject)Object.Instantiate(prefab);
			piece_.transform.position = position_;
		}

		piece_.SetActiveRecursively(true);

		for (int i = 0; i < 2; i++)
		{
			Transform plate = FindChild(piece_.transform, "title" + i);
			if (plate == null)
				continue;

			if (i < titles.Length)
			{
				SpriteText text = plate.GetComponentInChildren<SpriteText>();
				if (text != null)
					text.Text = titles[i].account;
			}
			else
			{
				plate.gameObject.SetActiveRecursively(false);
			}
		}
	}

	public void Hide()
	{
		if (piece_ != null)
			piece_.SetActiveRecursively(false);
	}

	private static Transform FindChild(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
				return child;
			Transform found = FindChild(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
