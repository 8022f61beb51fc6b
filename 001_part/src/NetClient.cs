/*
 * A single persistent Unity component that talks to a game server over HTTP form posts sent
 * through RequestManager, covering registration, sessions, cloud saves, other players' data,
 * votes, rankings and code claims. Player state such as the registered flag, name and friends
 * lives in talvovik's attribute entities and is looked up lazily, then cached in private fields.
 * Each request method builds a WWWForm with the lowercased user id and a device id, posts it, and
 * passes the reply to evalResponse, which loads JSON into an entity or turns a "result" field into
 * the success or error callback. Awake sets the singleton and device id, and Start must finish
 * before the pause and quit hooks send sessions or saves. Request methods return once the post is
 * queued, and outcomes arrive only through callbacks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using JsonFx.Json;
using Talvovik.Log;
using Talvovik.Mechanics;
using Talvovik.EntitySystem;

/// <summary>
/// Awake reads RequestManager with GetComponent, so the attribute guarantees it exists on the same
/// GameObject.
/// </summary>
[RequireComponent(typeof(RequestManager))]
public class NetClient : MonoBehaviour {

	/// <summary>
	/// A server "result" equal to this value is mapped to NET_ERROR_SAVE by doSave, doVote,
	/// doRandom and the social registration; other result strings pass through unchanged.
	/// </summary>
	public const string ERROR = "ERROR";
	public const string NET_ERROR = "ErrorNetwork";
	public const string NET_ERROR_SAVE = "ErrorSave";
	public const string ERROR_UNREGISTERED = "ErrorUnregistered";

	/// <summary>
	/// One ranking entry: position, player id and vote count, built from the server's JSON objects.
	/// </summary>
	public class RankSlot {
		private long rank;
		private string uId;
		private long votes = 0L;

		public RankSlot(long rank, string uId, long votes) {
			this.rank = rank;
			this.uId = uId;
			this.votes = votes;
		}
		public RankSlot(string text) : this((IDictionary<string,object>)JsonReader.Deserialize(text)) {
		}
		/// <summary>
		/// Keys "rank", "uid" and "votes" must all be present; the numbers are cast to Int32 and
		/// then widened to long.
		/// </summary>
		public RankSlot(IDictionary<string,object> jsonObj) : this((Int32)(jsonObj["rank"]), (String)(jsonObj["uid"]), (Int32)(jsonObj["votes"])) {
		}
		public long Rank {
			get{ return rank; }
		}
		public string PlayerId {
			get{ return uId; } 
		}
		public long Votes {
			get{ return votes; }
		}
		/// <summary>
		/// Accepts either a JSON array of objects or a single object, so "[{..},{..}]" yields two
		/// slots and a lone "{..}" yields an array of length one.
		/// </summary>
		public static NetClient.RankSlot[] fromJson(string text) {
			NetClient.RankSlot[] output;
			var data = JsonReader.Deserialize(text);
			if (data.GetType().IsArray) {
				var list = (object[])data;
				output = new NetClient.RankSlot[list.Length];
				for(int i=0; i<list.Length; i++) {
					output[i] = new NetClient.RankSlot((IDictionary<string,object>)list[i]);	
				}
			} else {
				output = new NetClient.RankSlot[1];
				output[0] = new NetClient.RankSlot((IDictionary<string,object>)data);
			}
			return output;
		}
	}

	private Logger log = new InfoLogger("NetClient");
	/// <summary>
	/// Holds the most recently awakened instance; Awake replaces it.
	/// </summary>
	private static NetClient pInstance;
	/// <summary>
	/// Base address; each request appends its endpoint, e.g. serverURL + "/vote".
	/// </summary>
	public string serverURL = "http://localhost:8888";
	public string userAlias = string.Empty;
	public string registeredAttribute = "Registered";
	public string nameAttribute = "Name";
	public string friendsAttribute = "Friends";
	/// <summary>
	/// Path used to find the friends entity, while friendsAttribute is the name it is created with
	/// and the child the friends attributes are read from.
	/// </summary>
	public string friendsStats = "/Friends";
	/// <summary>
	/// Set only at the end of Start.
	/// </summary>
	private bool isLoaded = false;
	public string deviceUid;
	public TalvovikManager talvovik;
	private RequestManager http;
	private Attributes<IStat> pAttributes;
	private Attributes<IDescription> pTextAttributes;
	private IStat registeredStat;
	private IDescription pAlias;
	private Attributes<IStat> pFriends;
	private IEntity pFriendsData;
	/// <summary>
	/// Cache behind getDeviceID; null until the first call.
	/// </summary>
	private string deviceId;
	
	public static NetClient instance {
		get {
			return pInstance;
		}
	}
	
	/// <summary>
	/// Cached on first access, so talvovik must already be assigned when this is first read.
	/// </summary>
	public Attributes<IStat> attributes {
		get {
			if(pAttributes == null) {
				pAttributes = talvovik.attributes;
			}
			return pAttributes;
		}
	}
	
	public Attributes<IDescription> textAttributes {
		get {
			if(pTextAttributes == null) {
				pTextAttributes = new Attributes<IDescription>(talvovik.entityAttributes);
			}
			return pTextAttributes;
		}
	}

	/// <summary>
	/// The first read caches registeredStat and, if the attribute is missing, creates it with value
	/// 0; only a value of exactly 1 counts as registered. doRegister's callback writes to this
	/// cached stat.
	/// </summary>
	public bool isRegistered {
		get {
			if(registeredStat == null) {
				registeredStat = attributes[registeredAttribute];
				if(registeredStat == null) {
					attributes[registeredAttribute] = registeredStat = new BaseStat(0);
				}
			}
			return registeredStat.Value == 1;
		}
	}

	/// <summary>
	/// Like isRegistered, a missing name attribute is created as an empty Description on first
	/// access.
	/// </summary>
	public IDescription alias {
		get {
			if(pAlias == null) {
				pAlias = textAttributes[nameAttribute];
				if(pAlias == null) {
					textAttributes[nameAttribute] = pAlias = new Description();
				}
			}
			return pAlias;
		}
	}
	
	public Attributes<IStat> friends {
		get {
			if(pFriends == null) {
				pFriends = new Attributes<IStat>(talvovik.entityAttributes.FindChild(friendsAttribute));
			}
			return pFriends;
		}
	}

	/// <summary>
	/// doView and storeFriend call this getter before assigning pFriendsData as a parent, so the
	/// field is filled by then.
	/// </summary>
	private IEntity friendsData {
		get {
			if (pFriendsData == null) {
				pFriendsData = EntitySystem.FindEntity(friendsStats);
				if (pFriendsData == null) {
					pFriendsData = EntitySystem.CreateEntity(friendsAttribute);
				}
			}
			return pFriendsData;
		}
	}
	
	/// <summary>
	/// Destroys any earlier instance's GameObject, so only this one survives scene loads.
	/// </summary>
	void  Awake (){
		if (pInstance != null) {
			Destroy(pInstance.gameObject);
		}
		pInstance = this;
		DontDestroyOnLoad (gameObject);
		http = GetComponent<RequestManager>();
		deviceUid = getDeviceID();
	}	

	private int currentVotes;
	/// <summary>
	/// Snapshot of the like count, so OnVotesChanged only reacts to increases after startup.
	/// </summary>
	void Start() {
		currentVotes = talvovik.attributes["Likes"].Value;
		talvovik.attributes["Likes"].PropertyChanged["Value"].OnChange += OnVotesChanged;
		doStartSession();
		isLoaded = true;
	}
	
	void OnApplicationPause (bool pause){
		// isLoaded keeps these calls from running before Start has wired up talvovik. Resuming starts
		// a new session; pausing saves without callbacks.
		if(!pause && isLoaded) {
			doStartSession();
		}
		if(pause && isLoaded) {
			doSave(null, null);
		}
	}
	void OnApplicationQuit () {
		if(isLoaded) {
			doSave(null, null);
		}
	}

	/// <summary>
	/// Runs the like action once per unit of increase: from currentVotes 3 to a value of 5 it
	/// performs two actions and two coin rewards and ends at 5. A decrease does nothing and leaves
	/// currentVotes at the higher count.
	/// </summary>
	private void OnVotesChanged(object sender, EventArgs e) {
		var stat = (IStat) sender;
		while(currentVotes < stat.Value) {
			talvovik.doAction("ActionLike");
			// Coins are granted only while a GameObject named "Pet" exists in the scene.
			if(GameObject.Find("Pet") != null) {
				GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>().GiveExtraCoins(
					GameMechanics.FindRewardValueByStat (talvovik.entityActions.FindChild("ActionLike"), "Coins"));
			}
			currentVotes++;
		}
	}

	public bool doRegister (String alias, Action success, Action<String> error) {
		return doRegister(alias, getDeviceID(), success, error);
	}
	
	/// <summary>
	/// The alias is lowercased both for the request and for the stored name; on a "SUCCESS" result
	/// the registered stat is set to 1.
	/// </summary>
	public bool doRegister (String alias, string deviceId, Action success, Action<String> error) {
		var url = serverURL + "/register";
		alias = alias.ToLower();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("deviceId", deviceId);
		
		http.doPost(url, form, (WWW www) => evalResponse(www, null, () => {
			registeredStat.Value = 1;
			this.alias.Text = alias;
			if(success != null) {
				success();
			}
		}, error));
		return true;
	}

	/// <summary>
	/// Sends userId only when already registered; the device id and fbId are always sent.
	/// </summary>
	public bool doFacebookRegister (String fbId, Action success, Action<String> error) {
		var url = serverURL + "/register";
		var form = new WWWForm ();
		if (isRegistered) {
			form.AddField ("userId", alias.Text.ToLower ());
		}
		form.AddField("deviceId", getDeviceID());
		form.AddField ("fbId", fbId);

		http.doPost (url, form, (WWW www) => {
			// Receives any save data returned. If it has children, it is saved through
			// talvovik.Save and level 0 is reloaded before the success callback runs; on error it
			// is removed.
			IEntity tmpCloudData = EntitySystem.CreateEntity ("TmpCloudData");
			evalResponse (www, tmpCloudData, () => {
				log.debug("Facebook Successful registered. TmpCloudData.Size: " + tmpCloudData.childCount);
				if (tmpCloudData.childCount > 0) {
					// Save Data Loaded
					talvovik.Save(tmpCloudData);
					// Reload game
					Application.LoadLevel (0);
				}
				if (success != null) {
					success ();
				}
			}, (string err_msg) => {
				log.error("Facebook unsuccessful cause: " + err_msg);
				EntitySystem.RemoveEntity(tmpCloudData);
				var err = err_msg == ERROR ? NET_ERROR_SAVE : err_msg;
				if (error != null) { error (err); }
			});
		});
		return true;
	}

	/// <summary>
	/// Also copies the stored name into userAlias; an unregistered player only gets a warning and
	/// no request is sent.
	/// </summary>
	public void doStartSession () {
		if (isRegistered) {
			userAlias = alias.Text;
			doStartSession (userAlias, () => log.info ("NetClient: Registered user, session started"), null);		
		} else {
			Debug.LogWarning ("NetClient: Unregistered user");
		}
	}
	
	public bool doStartSession (String alias, Action success, Action<String> error) {
		return doStartSession(alias, getDeviceID(), success, error);
	}
	
	public bool doStartSession (String alias, string deviceId, Action success, Action<String> error) {
		var url = serverURL + "/s";
		alias = alias.ToLower();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("deviceId", deviceId);
		
		http.doPost(url, form, (WWW www) => evalResponse(www, null, success, error));
		return true;
	}
	
	public bool doSave (Action success, Action<String> error) {
		return doSave(alias.Text, success, error);
	}
	
	/// <summary>
	/// An unregistered player gets ERROR_UNREGISTERED and false, with no request sent. Otherwise
	/// the cloud data is uploaded as UTF-8 bytes in a file field named "data.json".
	/// </summary>
	public bool doSave (String alias, Action success, Action<String> error) {
		var url = serverURL + "/save";
		if(!isRegistered) {
			if(error != null) {
				error(ERROR_UNREGISTERED);
			}
			return false;
		}
		var deviceId = getDeviceID();
		var text = talvovik.GetDataToCloud();
		var data = System.Text.Encoding.UTF8.GetBytes(text);
		alias = alias.ToLower();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("deviceId", deviceId);
		form.AddBinaryData("data", data, "data.json", "text/json");	

		http.doPost(url, form, (WWW www) => evalResponse(www, null, success, (String err_msg) => {
			if(error != null) { 
				if(err_msg == ERROR) { 
					error(NET_ERROR_SAVE);
				} else {
					error(err_msg);
				}
			}
		}));
		return true;
	}

	/// <summary>
	/// The reply is loaded into a child of the friends entity named by the lowercased alias,
	/// reusing an existing child. On error that child is detached and removed, even if it existed
	/// before the call.
	/// </summary>
	public bool doView (String alias, Action<IEntity> success, Action<String> error) {
		var url = serverURL + "/view";
		var deviceId = getDeviceID();
		alias = alias.ToLower();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("deviceId", deviceId);

		http.doPost(url, form, (WWW www) => {
			var friend = friendsData.FindChild(alias);
			if(friend == null) {
				friend = EntitySystem.CreateEntity(alias);
				friend.Parent = pFriendsData;
			}
			evalResponse(www, friend, () => { 
				if (success != null) success(friend);
			}, (String err_msg) => {
				friend.Parent = null;
				EntitySystem.RemoveEntity(friend);
				if (error != null) error(err_msg);
			});
		});

		return true;
	}
	
	/// <summary>
	/// Needs registration; "ts" carries Time.time truncated to whole seconds.
	/// </summary>
	public bool doRandom (Action<IEntity> success, Action<String> error) {
		var url = serverURL + "/random";
		if(!isRegistered) {
			if(error != null) { 
				error(ERROR_UNREGISTERED);
			}
			return false;
		}
		var form = new WWWForm();
		form.AddField("ts", (int)Time.time);
		form.AddField("userId", alias.Text);

		http.doPost(url, form, (WWW www) => {
			IEntity tmpFriend = EntitySystem.CreateEntity ("TmpFriend");
			// The reply is loaded into a temporary entity, moved into the friends list by
			// storeFriend, and the temporary entity is removed on both paths.
			evalResponse(www, tmpFriend, () => {
				IEntity newFriend = storeFriend(tmpFriend);
				EntitySystem.RemoveEntity (tmpFriend);
				if (success != null) success(newFriend);
			}, (String err_msg) => {
				EntitySystem.RemoveEntity (tmpFriend);
				var err = err_msg == ERROR ? NET_ERROR_SAVE : err_msg;
				if(error != null) { error(err); }
			});
		});
		return true;
	}
	
	/// <summary>
	/// Keys the friend by the text at "Stats/Attributes/Name". An existing friend with that name is
	/// removed first, so the new copy replaces it, and tmpFriend's children are reparented onto it.
	/// Returns null and stores nothing when the name entity is missing.
	/// </summary>
	private IEntity storeFriend (IEntity tmpFriend) {
		var friendNameEntity = tmpFriend.FindChild ("Stats/Attributes/Name");
		if (friendNameEntity != null) {
			var friendName = friendNameEntity.Get<IDescription>().Text;
			var friend = friendsData.FindChild(friendName);
			if(friend != null) {
				friend.Parent = null;
				EntitySystem.RemoveEntity(friend);
			}
			friend = EntitySystem.CreateEntity(friendName);
			foreach(var child in tmpFriend.Childs) { child.Parent = friend; }
			friend.Parent = pFriendsData;
			return friend;
		}
		return null;
	}
	
	/// <summary>
	/// Handles the reply directly rather than through evalResponse: any transport error becomes
	/// NET_ERROR, otherwise the body is parsed as ranking slots.
	/// </summary>
	public bool doTopList (Action<RankSlot[]> success, Action<String> error) {
		var url = serverURL + "/top";
		var form = new WWWForm();
		form.AddField("ts", (int)Time.time);

		http.doPost(url, form, (WWW www) => {
			if(www.error != null) {
				if(error != null) { 
					error(NET_ERROR);
				}
			} else {
				success(RankSlot.fromJson(www.text));
			}
		});
		return true;
	}
	
	public bool doHighlightedList (Action<RankSlot[]> success, Action<String> error) {
		var url = serverURL + "/highlight";
		var form = new WWWForm();
		form.AddField("ts", (int)Time.time);

		http.doPost(url, form, (WWW www) => {
			if(www.error != null) {
				if(error != null) { 
					error(NET_ERROR);
				}
			} else {
				success(RankSlot.fromJson(www.text));
			}
		});
		return true;
	}
	
	public bool doVote (String votee, Action success, Action<String> error) {
		return doVote(alias.Text, getDeviceID(), votee, success, error);
	}

	/// <summary>
	/// On success a votee not yet in friends gets a stat of 1 and the "Votes" attribute goes up by
	/// one, so repeated votes for the same votee raise it only once. The analytics event is
	/// recorded on every success.
	/// </summary>
	public bool doVote (String alias, String deviceId, String votee, Action success, Action<String> error) {
		var url = serverURL + "/vote";
		if(!isRegistered) {
			if(error != null) { 
				error(ERROR_UNREGISTERED);
			}
			return false;
		}		
		alias = alias.ToLower();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("deviceId", deviceId);
		form.AddField("votee", votee);		

		http.doPost(url, form, (WWW www) => evalResponse(www, null, () => {
			if(friends[votee] == null) {
				friends[votee] = new BaseStat(1);
				talvovik.attributes ["Votes"].Value++;
			}
			AnalyticsManager.Instance.RegisterEvent ("game.vote");
			if (success != null) success();
		}, (String err_msg) => {
			var err = err_msg == ERROR ? NET_ERROR_SAVE : err_msg;
			if(error != null) { error(err); }
		}));
		return true;
	}

	/// <summary>
	/// Needs registration and sends the lowercased stored name with a "ts" value; the reply is
	/// parsed like doTopList's.
	/// </summary>
	public bool doLikersList (Action<RankSlot[]> success, Action<String> error) {
		var url = serverURL + "/likers";
		if(!isRegistered) {
			if(error != null) { 
				error(ERROR_UNREGISTERED);
			}
			return false;
		}	
		var alias= this.alias.Text.ToLower ();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("ts", (int)Time.time);

		http.doPost(url, form, (WWW www) => {
			if(www.error != null) {
				if(error != null) { 
					error(NET_ERROR);
				}
			} else {
				success(RankSlot.fromJson(www.text));
			}
		});
		return true;
	}

	/// <summary>
	/// An unregistered player only gets a warning, and neither callback is invoked.
	/// </summary>
	public void doHighlightPurchase (Action success, Action<String> error) {
		if (isRegistered) {
			userAlias = alias.Text;
			doHighlightPurchase (userAlias, success, error);		
		} else {
			Debug.LogWarning ("NetClient: Unregistered user");
		}
	}

	public bool doHighlightPurchase (String alias, Action success, Action<String> error) {
		var url = serverURL + "/highlightPurchase";
		alias = alias.ToLower();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("deviceId", deviceId);
		
		http.doPost(url, form, (WWW www) => evalResponse(www, null, success, error));
		return true;
	}

	public bool doSendCode (String code, Action success, Action<String> error) {
		return doSendCode(alias.Text, getDeviceID(), code, success, error);
	}
	
	/// <summary>
	/// The code is uppercased before sending. Rewards in the reply are loaded into a temporary
	/// entity, applied through RewardSystem, and the entity is removed on both paths.
	/// </summary>
	public bool doSendCode (String alias, String deviceId, String code, Action success, Action<String> error) {
		var url = serverURL + "/claim";
		if(!isRegistered) {
			if(error != null) { 
				error(ERROR_UNREGISTERED);
			}
			return false;
		}		
		alias = alias.ToLower();
		var form = new WWWForm();
		form.AddField("userId", alias);
		form.AddField("deviceId", deviceId);
		form.AddField("code", code.ToUpper());
		
		http.doPost(url, form, (WWW www) => {
			IEntity reward = EntitySystem.CreateEntity("TmpRewards");
			evalResponse(www, reward, () => {
				RewardSystem.applyRewards (reward);
				EntitySystem.RemoveEntity (reward);
				if (success != null) success();
			}, (String err_msg) => {
				EntitySystem.RemoveEntity (reward);
				if (error != null) error(err_msg);
			});
		});
		return true;
	}
	
	/// <summary>
	/// An array response is loaded into root as multiple entities. An object with "result" succeeds
	/// only on "SUCCESS", and any other value becomes the error string. Other objects are loaded
	/// into root as a single entity, and succeed.
	/// </summary>
	private void evalResponse(WWW www, IEntity root, Action success, Action<String> error) {
		// Transport failures are reported as NET_ERROR before any parsing.
		if(www.error != null) {
			if(error != null) { 
				error(NET_ERROR);
			}
			return;
		}
		var data = JsonReader.Deserialize(www.text);
		if(data.GetType().IsArray) {
			var list = (IDictionary<String, object>[]) data;
			talvovik.loaderSystem.LoadMultipleEntity(list, root);
			if(success != null) { success(); }
			return;
		} else {
			var dict = (IDictionary<String, object>) data;
			object res;
			// A reply with "result" is only logged and checked; nothing is loaded into root.
			if(dict.TryGetValue("result", out res)) {
				log.debug("evalResponse: " + www.text);
				if(((String)res) == "SUCCESS") { 
					if(success != null) { success(); }
				} else { 
					if(error != null) { error((String)res); }
				}
			} else {
				talvovik.loaderSystem.LoadSingleEntity(dict, root);
				if(success != null) { success(); }
			}
		}
	}
	
	/// <summary>
	/// Lookup order is the cache, then PlayerPrefs "DeviceID", then a newly generated id that is
	/// saved, so the id persists across launches until the prefs are cleared.
	/// </summary>
	public string getDeviceID() {
		if(deviceId != null) {
			return deviceId;
		}
		if(PlayerPrefs.HasKey("DeviceID")) {
			deviceId = PlayerPrefs.GetString("DeviceID");
		} else {
			deviceId = genreateUniqueID();
			PlayerPrefs.SetString("DeviceID", deviceId);
		}
		return deviceId;
	}
	
	private string genreateUniqueID() {
		// zero is the code point of '0', and ten is the code point of 'A' minus 10, so ten + 14
		// gives 'E'.
		var zero = Char.ConvertToUtf32("0A", 0);
		var ten = Char.ConvertToUtf32("0A", 1)-10;
		
		var rng = new RNGCryptoServiceProvider();
		var rnd = new byte[1];
		var buffer = string.Empty;
		// Builds four groups of four characters joined by '-', 19 characters in total.
		for(int i=0; i<4;i++) {
			if(i>0) { buffer += "-"; }
			for(int j=0; j<4; j++) {
				// Rejecting bytes from 252 upward leaves 252 = 7 × 36 values, so rnd % 36 is
				// uniform over 0..35; byte 40 gives 4, which becomes '4', and byte 50 gives 14,
				// which becomes 'E'.
				do { rng.GetBytes(rnd); } while (rnd[0] >= 252);
				var chr = rnd[0] % 36;
				if(chr < 10) { buffer += char.ConvertFromUtf32(zero+chr); } 
				else { buffer += char.ConvertFromUtf32(ten+chr); }
			}
		}
		return buffer;
	}
}
