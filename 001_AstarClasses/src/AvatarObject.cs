using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PetusCharacter;

/// <summary>
/// One avatar on screen, built by the character generator from a config of category|element pairs
/// ("acc1|male_acc1-0|body|male_body-1|...|skin|male_skin-1_1"). Elements can be swapped one by one
/// and are put on the model by RefreshParts; Loading stays true until the model holds them.
/// </summary>
public class AvatarObject : MonoBehaviour
{
	public enum AvatarType
	{
		A_Male = 1,
		A_Female = 2,
	}

	AvatarType type_ = AvatarType.A_Male;
	List<string> categories_ = new List<string>();
	Dictionary<string, string> elements_ = new Dictionary<string, string>();
	GameObject avatarGameObject_ = null;
	bool ready_ = false;
	bool loading_ = false;
	int buildSeq_ = 0;

	public GameObject AvatarGameObject
	{
		get { return avatarGameObject_; }
	}

	public bool IsReady
	{
		get { return ready_; }
	}

	public bool Loading
	{
		get { return loading_; }
	}

	IEnumerator Start()
	{
		while (!PetusCharacterGenerator.ReadyToUse)
			yield return 0;
		ready_ = true;
	}

	/// <summary>
	/// Does nothing when the avatar already stands with this gender and config.
	/// </summary>
	public void SetAvatar(AvatarType type, string config, bool atlas)
	{
		if (avatarGameObject_ != null && type == type_ && config == GetConfig())
			return;
		SetAvatarForced(type, config, atlas);
	}

	public void SetAvatarForced(AvatarType type, string config, bool atlas)
	{
		type_ = type;
		SetConfig_(config);
		RefreshParts(atlas);
	}

	public void SetAvatarForced(string config, bool atlas)
	{
		SetConfig_(config);
		RefreshParts(atlas);
	}

	/// <summary>
	/// Takes the config without touching the model, which keeps showing the old elements.
	/// </summary>
	public void SetAvatarForcedDontRefresh(string config)
	{
		SetConfig_(config);
	}

	/// <summary>
	/// The category is the element name's second part: "female_hat-3" goes to "hat".
	/// </summary>
	public void ChangePart(string element)
	{
		ChangePart(CategoryOf_(element), element);
	}

	public void ChangePart(string category, string element)
	{
		if (!elements_.ContainsKey(category))
			categories_.Add(category);
		elements_[category] = element;
	}

	public string GetConfig()
	{
		List<string> pairs = new List<string>();
		foreach (string category in categories_)
		{
			pairs.Add(category);
			pairs.Add(elements_[category]);
		}
		return string.Join("|", pairs.ToArray());
	}

	public void RefreshParts(bool atlas)
	{
		loading_ = true;
		buildSeq_++;
		if (PetusCharacterGenerator.ReadyToUse)
			MakeBase_();
		StartCoroutine_Auto(Build_(buildSeq_, atlas));
	}

	/// <summary>
	/// Removes the model; with clearParts the config is forgotten as well.
	/// </summary>
	public void ClearAvatar(bool clearParts)
	{
		buildSeq_++;
		loading_ = false;
		if (avatarGameObject_ != null)
		{
			avatarGameObject_.transform.parent = null;
			Destroy(avatarGameObject_);
			avatarGameObject_ = null;
		}
		if (clearParts)
		{
			categories_.Clear();
			elements_.Clear();
		}
	}

	IEnumerator Build_(int seq, bool atlas)
	{
		yield return 0;
		while (!PetusCharacterGenerator.ReadyToUse)
			yield return 0;

		// A newer RefreshParts or a ClearAvatar took over while this one waited.
		if (seq != buildSeq_)
			yield break;

		MakeBase_();

		List<string> elementNames = new List<string>();
		foreach (string category in categories_)
		{
			elementNames.Add(elements_[category]);
		}
		PetusCharacterGenerator.SetElements(avatarGameObject_, elementNames);

		if (atlas && CharacterTexturePacker.instance != null)
		{
			Renderer skin = avatarGameObject_.renderer;
			if (skin == null)
				skin = avatarGameObject_.AddComponent<Renderer>();
			if (skin.material == null)
				skin.material = new Material(Shader.Find("Diffuse"));
			skin.material.mainTexture = CharacterTexturePacker.instance.Pack(elementNames);
		}

		loading_ = false;
	}

	/// <summary>
	/// The gender's base model stands at once, so its motions can be played while its parts load.
	/// </summary>
	void MakeBase_()
	{
		string gender = type_ == AvatarType.A_Female ? "female" : "male";
		if (avatarGameObject_ != null && avatarGameObject_.name != gender)
		{
			avatarGameObject_.transform.parent = null;
			Destroy(avatarGameObject_);
			avatarGameObject_ = null;
		}
		if (avatarGameObject_ == null)
		{
			avatarGameObject_ = PetusCharacterGenerator.CreateBase(gender);
			avatarGameObject_.transform.parent = transform;
			avatarGameObject_.transform.localPosition = Vector3.zero;
			avatarGameObject_.transform.localRotation = Quaternion.identity;
		}
	}

	void SetConfig_(string config)
	{
		categories_.Clear();
		elements_.Clear();
		string[] tokens = config.Split('|');
		for (int i = 0; i + 1 < tokens.Length; i += 2)
		{
			ChangePart(tokens[i], tokens[i + 1]);
		}
	}

	static string CategoryOf_(string element)
	{
		string[] parts = element.Split('_', '-');
		return parts.Length > 1 ? parts[1] : element;
	}
}
