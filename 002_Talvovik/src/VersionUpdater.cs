/*
 * Detects at startup whether the app is a fresh install or an upgrade by comparing the Version
 * field with the one saved in PlayerPrefs, then saves the current Version. Subscribers to
 * onNewInstall or onNewVersion added before Start are called from Start; those added after the
 * detection are called at once. Awake keeps the first instance across scenes and destroys the
 * GameObject of any later one.
 */
using System;
using UnityEngine;


public class VersionUpdater : MonoBehaviour
{
	public static string NEW_INSTALL = "NEW_INSTALL";

	public delegate void OnNewInstall( string version );
	public delegate void OnNewVersion( string fromVersion, string toVersion );

	private static VersionUpdater singleton;
	
	private bool isNewInstallFlag = false;
	private OnNewInstall pOnNewInstall;
	public event OnNewInstall onNewInstall
	{
		add{ 
			if(isNewInstallFlag){
				value(Version);
			}else{
				pOnNewInstall += value; 
			}
		}
		remove{ 
			pOnNewInstall -= value; 
			// Removing any onNewInstall handler clears the flag, so later subscribers are stored
			// and not called at once; onNewVersion keeps its flag.
			isNewInstallFlag = false;
		}
	}
	
	private bool isUpdateInstallFlag = false;
	private OnNewVersion pOnNewVersion;
	public event OnNewVersion onNewVersion
	{
		add{ 
			if(isUpdateInstallFlag){
				value(previousInstalledVersion, Version);
			}else{
				pOnNewVersion += value; 
			}
		}
		remove{ 
			pOnNewVersion -= value; 
		}
	}
	
	

	public string Version;
	public string previousInstalledVersion;
	
	#region Singleton
	public static VersionUpdater Instance { 
		get { return singleton; }
	}
	#endregion
	
	#region Mono
	void Awake()
	{
		//Singleton
		if (singleton == null) {
			DontDestroyOnLoad (gameObject);
			singleton = this;
		} else if (singleton != this) {
			Destroy(this.gameObject);
		}
	}
	
	void Start ()
	{
		previousInstalledVersion = PlayerPrefs.GetString ("Version", NEW_INSTALL);
		// Nothing fires when the saved version equals Version; e.g. saved "1.0" with Version "1.1"
		// calls onNewVersion("1.0", "1.1").
		if (previousInstalledVersion != Version) {
			if(previousInstalledVersion == NEW_INSTALL){
				//Es instalación nueva

				Debug.Log("Is new Install");
				isNewInstallFlag = true;
				if(pOnNewInstall != null){
					pOnNewInstall(Version);
				}
				
			} else {
				//Es una instalación de una version anterior

				Debug.Log("Upgrade from "+previousInstalledVersion);
				isUpdateInstallFlag = true;
				if(pOnNewVersion != null){
					pOnNewVersion(previousInstalledVersion, Version);
				}
			}
			PlayerPrefs.SetString("Version", Version);
		}
	}

	#endregion
}
