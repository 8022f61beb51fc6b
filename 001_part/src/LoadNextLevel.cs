/*
 * Waits for the loading-finished event, then runs the version data fixes only if the version
 * updater reported a new version, and loads MainScene either way. The flag must be set before
 * loading finishes, or the fixes are skipped.
 */
using UnityEngine;

public class LoadNextLevel : MonoBehaviour {

	public bool isNewVersion;

	void Awake(){
		GameObject.Find ("Talvovik").GetComponent<TalvovikManager> ().OnFinishLoading += ChangeLevel;

		// Without an updater instance, isNewVersion stays false.
		if (VersionUpdater.Instance != null) {
			VersionUpdater.Instance.onNewVersion += delegate(string fromVersion, string toVersion) {
				isNewVersion = true;
			};
		} else {
			Debug.Log("Non instance of version updater");
		}
	}

	// MonoBehaviour Interface
	void Start () {
	}
	
	void Update () {
	}
	
	// Service Interface
	public void ChangeLevel () {
		if (isNewVersion) {
			Debug.Log ("Update data in progress");
			FixesBetweenVersionsManager.RemoveIColoredPatternFromColoreableObjects();
			FixesBetweenVersionsManager.SetDefaultLevelSize();
		} else {
			Debug.Log("Update data not needed");
		}
		Application.LoadLevel ("MainScene");
	}

}
