using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Posts forms for NetClient; each callback runs from Update, on the main thread, once its request
/// is done.
/// </summary>
public class RequestManager : MonoBehaviour {
	
	private List<KeyValuePair<WWW, Action<WWW>>> pending = new List<KeyValuePair<WWW, Action<WWW>>>();
	
	public void doPost(string url, WWWForm form, Action<WWW> callback) {
		pending.Add(new KeyValuePair<WWW, Action<WWW>>(new WWW(url, form), callback));
	}
	
	void Update() {
		// A callback may post again, so the finished requests are taken out before any runs.
		foreach (KeyValuePair<WWW, Action<WWW>> request in pending.FindAll(r => r.Key.isDone)) {
			pending.Remove(request);
			request.Value(request.Key);
		}
	}
}
