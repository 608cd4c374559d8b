using UnityEngine;
using System.Collections;

/// <summary>
/// Lets the visited friend's avatar idle around its village: every few seconds, while it has
/// nothing to do, it walks to a random spot near where it started or looks around.
/// </summary>
public class AvatarRandomPattern : MonoBehaviour
{
	const float Radius = 2.0f;
	const float MinInterval = 4.0f;
	const float MaxInterval = 8.0f;

	public void StartRandom()
	{
		StopCoroutine("Wander_");
		StartCoroutine("Wander_");
	}

	IEnumerator Wander_()
	{
		AvatarDataAccess access = GetComponent<AvatarDataAccess>();
		if (access == null || access.avatarController == null)
		{
			Debug.LogWarning("AvatarRandomPattern : no avatar controller on " + gameObject.name);
			yield break;
		}
		AvatarController controller = access.avatarController;
		Vector3 home = controller.transform.position;

		while (true)
		{
			yield return new WaitForSeconds(Random.Range(MinInterval, MaxInterval));

			if (!controller.enabled || !controller.IsIdle || controller.IsMoving)
				continue;

			if (Random.value < 0.25f)
			{
				controller.Surprise();
				continue;
			}

			Vector2 offset = Random.insideUnitCircle * Radius;
			controller.DoMove(home + new Vector3(offset.x, 0f, offset.y));
		}
	}
}
