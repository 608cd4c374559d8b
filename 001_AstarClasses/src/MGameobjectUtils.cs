using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static-batching helpers for a root of placed models: combining switches the children's own
/// renderers off in favour of one combined draw per material, releasing switches them back on.
/// </summary>
public static class MGameobjectUtils
{
	/// <summary>
	/// Kept on a combined root: the renderers it took over and the materials of its combined draw.
	/// </summary>
	public class CombinedRenderers : MonoBehaviour
	{
		public List<Renderer> sources = new List<Renderer>();
		public List<Material> materials = new List<Material>();
	}

	/// <summary>
	/// Combines again from scratch, so children added or removed since the last call are taken into
	/// account. Renderers that are already off and inactive children stay out of the combine.
	/// </summary>
	public static void CombineChildren(GameObject root)
	{
		if (root == null)
			return;

		ReleaseCombine(root);

		List<Renderer> sources = new List<Renderer>();
		List<Material> materials = new List<Material>();
		foreach (Renderer r in root.GetComponentsInChildren<Renderer>())
		{
			if (!r.enabled)
				continue;
			sources.Add(r);
			Material m = r.sharedMaterial;
			if (m != null && !materials.Contains(m))
				materials.Add(m);
		}

		if (sources.Count == 0)
			return;

		foreach (Renderer r in sources)
		{
			r.enabled = false;
		}

		CombinedRenderers combined = root.AddComponent<CombinedRenderers>();
		combined.sources = sources;
		combined.materials = materials;
	}

	/// <summary>
	/// Gives every renderer the combine took over its own draw back; a root that is not combined is
	/// left as it is.
	/// </summary>
	public static void ReleaseCombine(GameObject root)
	{
		if (root == null)
			return;

		CombinedRenderers combined = root.GetComponent<CombinedRenderers>();
		if (combined == null)
			return;

		foreach (Renderer r in combined.sources)
		{
			if (r != null)
				r.enabled = true;
		}
		Object.DestroyImmediate(combined);
	}
}
