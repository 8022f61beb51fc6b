/*
 * Links the player's Facebook account to the game server. A login request shows a connecting
 * popup. A successful login fetches the user's id and registers it through NetClient, and a
 * failure removes the popup and opens the could-not-connect dialog. Login events are subscribed in
 * OnEnable and released in OnDisable.
 */
using UnityEngine;
using System.Collections;
using Talvovik.SocialNetwork;
using Talvovik.Log;
using Talvovik;

public class FacebookButtonManager : MonoBehaviour {
    public GameObject tryingToConnect;
    public GameObject tryingToConnectInstance;
    private IFacebook facebook;
    private Talvovik.Log.Logger log = new InfoLogger("NetClient");
      
    void OnEnable() {
        facebook = SocialFacebookManager.instance;
        facebook.loginErrorEvent += LoginFailed;
        facebook.loginSuccessEvent += LoginSuccesfully;
    }
    
    public void LoginSuccesfully() {
        log.info("Facebook ON");
        // Whether registration then succeeds or fails, the connecting popup is removed.
        facebook.GraphRequest("/me", delegate(string err, object response) {
            if (err != null) {
                log.error(err);
            }
            // This also runs when err is set, so response must still be a dictionary holding "id".
            var dict = (System.Collections.IDictionary)response;
            string id = (string)dict["id"];
            NetClient.instance.doFacebookRegister(id, () => {
                Success();
            }, (string err2) => {
                Fail(err2);
            });
        });
    }
    
    private void Success() {
        if (tryingToConnectInstance != null) {
            Destroy(tryingToConnectInstance);
        }
    }
    
    private void Fail(string err) {
        if (tryingToConnectInstance != null) {
            Destroy(tryingToConnectInstance);
        }
        Debug.Log(err);
    }
    
    /// <summary>
    /// The error text from the login is passed on and shown in the dialog.
    /// </summary>
    public void LoginFailed(string obj) {
        log.info("Facebook OFF " + obj);
        if (tryingToConnectInstance != null) {
            Destroy(tryingToConnectInstance);
        }
        GameObject.Find("GUI").GetComponent<CouldNotConnectDialogManager>().LaunchCouldNotConnectDialog(obj);
    }
    
    /// <summary>
    /// Only one popup exists however often this is called. Commit makes the text mesh show the new
    /// text.
    /// </summary>
    public void TryFacebookLogin() {
        facebook.Login ();
        if (tryingToConnectInstance == null) {
            tryingToConnectInstance = (GameObject) Instantiate (tryingToConnect);
            tryingToConnectInstance.transform.FindChild ("DescriptionText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("ConnectingServer");
            tryingToConnectInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
        }
    }
    
    /// <summary>
    /// Unsubscribing here keeps a re-enabled button from handling each login event twice.
    /// </summary>
    void OnDisable() {
        facebook.loginErrorEvent -= LoginFailed;
        facebook.loginSuccessEvent -= LoginSuccesfully;
    }
    
    public bool IsFacebookAlreadySet() {
        return facebook.isSessionValid();
    }
    
	// Update is called once per frame
	void Update () {
	
	}
}
