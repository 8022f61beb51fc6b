using UnityEngine;

///
/// Load an scene when you start play mode. Used  to load the MainScene from
/// the startScene.
///
public class LoadScene : MonoBehaviour {
	
	public string targetScene= "MainScene";
	void Start (){
		// The scene name must be included in the build's scene list, or loading fails.
		Application.LoadLevel (targetScene);
	}
	void Update () {
	}
}
