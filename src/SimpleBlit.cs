/*
 * Draws the camera's image through TransitionMaterial, the material the screen transitions and
 * Mochi's frost set.
 */
using UnityEngine;

public class SimpleBlit : MonoBehaviour {

	public Material TransitionMaterial;

	void OnRenderImage (RenderTexture src, RenderTexture dst)
	{
		if (TransitionMaterial != null)
			Graphics.Blit (src, dst, TransitionMaterial);
	}
}
