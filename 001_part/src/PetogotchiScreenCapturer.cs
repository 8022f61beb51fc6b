using UnityEngine;

/// <summary>
/// Only holds two camera references for other scripts to read; it has no behaviour of its own.
/// </summary>
public class PetogotchiScreenCapturer : MonoBehaviour
{
	public Camera ScreenShotCamera;
	public Camera ScreenShootPreviewCamera;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
