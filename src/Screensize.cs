/*
 * Keeps the camera at 16:9 by shrinking its viewport rect into centred bars, recomputing only when
 * the screen size changes. Outside the editor it also clears the whole screen to black before each
 * cull, so the bars are black.
 */
using UnityEngine;

public class Screensize : MonoBehaviour {

	int ScreenSizeX = 0;
	int ScreenSizeY = 0;

	void RescaleCamera()
	{
		if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY)
			return;
		
		float targetaspect = 16.0f / 9.0f;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		// For example, a 4:3 screen gives 1.333 / 1.778 = 0.75, so the rect is 0.75 high and
		// starts at y 0.125. A wider screen takes the width branch instead.
		float scaleheight = windowaspect / targetaspect;
		Camera camera = GetComponent<Camera> ();

		if (scaleheight < 1.0f) {
			Rect rect = camera.rect;

			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
		
			camera.rect = rect;
		} else {
			float scalewidth = 1.0f / scaleheight;

			Rect rect = camera.rect;

			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
		
			camera.rect = rect;
		}

		ScreenSizeX = Screen.width;
		ScreenSizeY = Screen.height;
	}

	void OnPreCull()
	{
		if (Application.isEditor)
			return;

		Rect wp = Camera.main.rect;
		Rect nr = new Rect(0, 0, 1, 1);
		Camera.main.rect = nr;
		GL.Clear(true, true, Color.black);
		Camera.main.rect = wp;
	}
		
	// Use this for initialization
	void Start () {
		RescaleCamera();
	}
	
	// Update is called once per frame
	void Update () {
		RescaleCamera();
	}
}
