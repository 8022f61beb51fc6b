/*
 * Saves what the camera renders as a PNG file in the persistent data folder. TakeHiResShot and
 * TakeLowResShot only set flags. LateUpdate renders the camera and calls OnPostRender when a flag
 * is set. OnPostRender renders into a temporary RenderTexture and reads its pixels into
 * RenderResult. For a low-resolution shot it also scales the result to 64x64 in RenderResultLow.
 * It then writes the file, clears the flag and deactivates its own GameObject.
 */
using UnityEngine;
using System.Collections;

public class ScreenshotManager : MonoBehaviour { 
	
	public Texture2D RenderResult;
	public Texture2D RenderResultLow;
	
	private bool takeHiResShot = false;
	private bool takelowResShot = false;
	
  
	/// <summary>
	/// These field initializers read the screen size once, when the component is created, so a
	/// later change of resolution does not update them.
	/// </summary>
	int resWidth  = Screen.width;
	int resHeight = Screen.height;
	int resSide = Mathf.Min(Screen.width, Screen.height);
	
	void Start (){}

	void Update ()
	{
	}
	
	IEnumerator OnPostRender()
	{
		yield return new WaitForEndOfFrame();
		RenderTexture rtl ;
		
		if(takeHiResShot){
			rtl = new RenderTexture(resWidth, resHeight, 24);

		} else {
			// A low-resolution shot is square, using the screen's shorter side for both sides, and
			// is later scaled down to 64x64.
			rtl = new RenderTexture(resSide, resSide, 24);
		}
		// While targetTexture is set, the camera renders into rtl instead of the screen. It is
		// cleared again once the pixels are read.
		camera.targetTexture = rtl;
		Debug.Log ( "Render Texture" + rtl.width);
		
		// Each texture of an earlier shot is released when a new one takes its place.
		Destroy(RenderResult);
		if(takeHiResShot){
			RenderResult = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, true);
		} else {
			RenderResult = new Texture2D(resSide, resSide, TextureFormat.ARGB32, true);
		}
		
		Rect rect;
		
		if(takeHiResShot){
			rect = new Rect(0, 0, resWidth, resHeight);
		} else {
			rect= new Rect(0, 0, resSide, resSide);
		}
		RenderResult.ReadPixels(rect, 0, 0, true);		
		byte[] bytes;

		if(takeHiResShot){
			bytes = RenderResult.EncodeToPNG();
			// Each flag is cleared after its shot, so one request produces one file.
			takeHiResShot = false;
		} else {
			Destroy(RenderResultLow);
			RenderResultLow = ScaleTexture(RenderResult, 64, 64);
			bytes = RenderResultLow.EncodeToPNG();
			takelowResShot = false;
		}

		Destroy(rtl);
		camera.targetTexture = null;
		RenderTexture.active = null; // added to avoid errors 
		string filename = ScreenShotName(resWidth, resWidth);
		System.IO.File.WriteAllBytes(filename, bytes);
		Debug.Log(string.Format("Took screenshot to: {0}", filename));
		// The GameObject switches itself off after each shot and has to be activated again before
		// the next one.
		gameObject.SetActiveRecursively(false);
	}
	/// <summary>
	/// The timestamp has a resolution of one second, so two shots taken in the same second with the
	/// same size get the same name.
	/// </summary>
	public string ScreenShotName(int width, int height) {
		Debug.Log ("Application data path " + Application.dataPath + "; Persistent Application data path" + Application.persistentDataPath);
		return string.Format("{0}/screen_{1}x{2}_{3}.png", 
		                     Application.persistentDataPath, 
		                     width, height, 
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	
	/// <summary>
	/// Each destination index is split into a column (px % targetWidth) and a row (px /
	/// targetWidth) and sampled bilinearly at those fractions. For example, at 64x64, px 130 is
	/// column 2 and row 2, which samples u = v = 2/64. incX reduces to 1/targetWidth.
	/// </summary>
	private Texture2D ScaleTexture(Texture2D source,int targetWidth,int targetHeight) {
		Texture2D result=new Texture2D(targetWidth,targetHeight,source.format,true);
		Color[] pixels=result.GetPixels(0);
		float incX=(1.0f / (float)source.width)*((float)source.width / (float)targetWidth);
		float incY=(1.0f / (float)source.height)*((float)source.height / (float)targetHeight);
		for(int px=0; px<pixels.Length; px++) {
			pixels[ px ] = source.GetPixelBilinear(incX*((float)px%targetWidth),incY*Mathf.Floor(px/targetWidth));
		}
		result.SetPixels(pixels,0);
		result.Apply();
		return result;
	}

		
	// Method for using at runtime 
	public void TakeHiResShot(){
		takeHiResShot = true;
	}
	
	public void TakeLowResShot(){
		takelowResShot = true;
	}
	
	void LateUpdate(){
		if (takeHiResShot)
		{
			camera.Render();
			OnPostRender();
		}
		
		if (takelowResShot)
		{			
			Debug.Log ("La camara es " + camera.name);
			camera.Render();
			OnPostRender();
		}
	}
	
	
}
