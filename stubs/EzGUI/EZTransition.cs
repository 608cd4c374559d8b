// Stand-in for the EZ GUI style UI kit's EZTransition: one panel transition with its animation parameters; nothing is animated.
using UnityEngine;

[System.Serializable]
public class EZTransition
{
	[System.Serializable]
	public class AnimParams
	{
		public Vector3 vec;
		public Vector3 vec2;
	}

	public AnimParams[] animParams = new AnimParams[] { new AnimParams() };
}
