/*
 * Saves a PNG of the attached Camera's view on every frame. Update starts a coroutine each frame.
 * Each coroutine waits for the end of the frame, renders the camera into a temporary RenderTexture
 * and copies it into a Texture2D. It then writes Render/r_N.png and increments N.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class Screenshoot : MonoBehaviour
{
	private int numImage;
	
	public void makeScreen()
	{
		StartCoroutine(TakeNormalScreen());
	}
	void Update() 
	{
		makeScreen();
	}
	
	private IEnumerator TakeNormalScreen()
	{
	    // The coroutine waits until rendering of the current frame has finished before reading
	    // pixels.
	    yield return new WaitForEndOfFrame();
	
	    Camera screenshotCamera = GetComponent<Camera>();
	
	    // Create a texture the size of the screen, ARGB32 format
	    Texture2D tex = new Texture2D(screenshotCamera.pixelWidth,screenshotCamera.pixelHeight, TextureFormat.ARGB32, false);
	    RenderTexture renderTex = new RenderTexture(screenshotCamera.pixelWidth, screenshotCamera.pixelHeight, 24);
	    // ReadPixels reads from RenderTexture.active, so the camera must render into renderTex and
	    // renderTex must be made active first.
	    screenshotCamera.targetTexture = renderTex;
	    screenshotCamera.Render();
	    RenderTexture.active = renderTex;
	    // Read screen contents into the texture
	    tex.ReadPixels(new Rect(0, 0, screenshotCamera.pixelWidth, screenshotCamera.pixelHeight), 0, 0);
	    tex.Apply(false);
	
	    // Encode texture into PNG
	    File.WriteAllBytes("Render/r_" + numImage+".png", tex.EncodeToPNG());
	    // The camera target and the active texture are reset so later frames draw to the screen
	    // again. Both textures are destroyed so that per-frame captures do not pile up.
	    screenshotCamera.targetTexture = null;
	    RenderTexture.active = null;
	    Destroy(renderTex);
	    Destroy(tex);
	    numImage++;
	}
}
