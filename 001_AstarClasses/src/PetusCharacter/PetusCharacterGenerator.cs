using System.Collections.Generic;
using UnityEngine;

namespace PetusCharacter
{
	/// <summary>
	/// Builds avatar models from the character element database: the gender's base model with its
	/// standing and walking motions, and under it one child per element (hair, face, skin, body,
	/// hat, accessories) named after the element.
	/// </summary>
	public static class PetusCharacterGenerator
	{
		const string ElementsRootName = "Elements";

		static Object database_ = null;

		public static bool ReadyToUse
		{
			get
			{
				if (database_ == null)
				{
					database_ = ResourcesBundle.Load("PetusCharacter/CharacterElementDatabase", typeof(Object));
				}
				return database_ != null;
			}
		}

		/// <summary>
		/// The model is named after its gender ("male" or "female"), as the motion scripts expect.
		/// </summary>
		public static GameObject CreateBase(string gender)
		{
			GameObject character = Instantiate_("PetusCharacter/" + gender);
			character.name = gender;

			Animation anim = character.animation;
			if (anim == null)
			{
				anim = character.AddComponent<Animation>();
			}
			AddBaseMotion_(anim, gender, "Stand");
			AddBaseMotion_(anim, gender, "Move");

			GameObject elementsRoot = new GameObject(ElementsRootName);
			elementsRoot.transform.parent = character.transform;
			return character;
		}

		/// <summary>
		/// Replaces the model's elements with the given ones, in order.
		/// </summary>
		public static void SetElements(GameObject character, ICollection<string> elementNames)
		{
			Transform elementsRoot = character.transform.Find(ElementsRootName);
			if (elementsRoot == null)
			{
				elementsRoot = new GameObject(ElementsRootName).transform;
				elementsRoot.parent = character.transform;
			}

			List<GameObject> old = new List<GameObject>();
			for (int i = 0; i < elementsRoot.childCount; i++)
			{
				old.Add(elementsRoot.GetChild(i).gameObject);
			}
			foreach (GameObject part in old)
			{
				part.transform.parent = null;
				Object.Destroy(part);
			}

			foreach (string elementName in elementNames)
			{
				GameObject part = Instantiate_("PetusCharacter/Elements/" + elementName);
				part.name = elementName;
				part.transform.parent = elementsRoot;
				part.transform.localPosition = Vector3.zero;
				part.transform.localRotation = Quaternion.identity;
			}
		}

		static GameObject Instantiate_(string path)
		{
			GameObject prefab = ResourcesBundle.Load(path, typeof(GameObject)) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("PetusCharacterGenerator : no asset " + path);
				return new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			}
			return (GameObject)Object.Instantiate(prefab);
		}

		static void AddBaseMotion_(Animation anim, string gender, string stateName)
		{
			if (anim[stateName] != null)
				return;
			AnimationClip clip = ResourcesBundle.Load("PetusCharacter/" + gender + "/" + stateName, typeof(AnimationClip)) as AnimationClip;
			if (clip == null)
				return;
			anim.AddClip(clip, stateName);
			anim[stateName].wrapMode = WrapMode.Loop;
		}
	}
}
