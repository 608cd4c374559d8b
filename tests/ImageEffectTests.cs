using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The camera's image effects on the renderer stand-in: the material values each sets when the camera renders through it.</summary>
public class ImageEffectTests : EngineTestBase
{
	// What the engine does for a camera's effect each rendered frame, then the effect's material values.
	static Dictionary<string, object> Render(ImageEffectBase effect)
	{
		effect.GetType().GetMethod("OnRenderImage", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(effect, new object[] { new RenderTexture(480, 320, 0, RenderTextureFormat.Default), null });
		Material material = (Material)typeof(ImageEffectBase).GetField("material_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect);
		Assert.Same(effect.shader, material.shader);
		return (Dictionary<string, object>)typeof(Material).GetField("properties_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(material);
	}

	[Fact]
	public void ColorCorrectionRampAndEdgeThresholdSquaredReachTheirMaterials()
	{
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		ColorCorrectionEffect color = camera.AddComponent<ColorCorrectionEffect>();
		color.shader = Shader.Find("Hidden/Grayscale Effect");
		color.textureRamp = new Texture2D(256, 1);
		EdgeDetectEffect edges = camera.AddComponent<EdgeDetectEffect>();
		edges.shader = Shader.Find("Hidden/Edge Detect X");
		edges.threshold = 0.5f;
		Frames(1);

		Assert.Same(color.textureRamp, Render(color)["_RampTex"]);
		Assert.Equal(0.25f, (float)Render(edges)["_Treshold"]);
	}
}
