/*
 * A MonoBehaviour with a TalvovikManager reference and purchase-related fields whose Start and
 * Update are empty; ShowInfo logs a key with an array's length and then each element.
 */
using UnityEngine;
using System;
using Talvovik;
using Talvovik.Mechanics;
using Talvovik.Log;


public class TestTalvovik : MonoBehaviour {

	public TalvovikManager talvovik;
	private PurchaseManager pm;
	private int productIdx = 0;
	private string[] products;
	Logger log = new DebugLogger("[TTTT] =>> ");
	bool ready = true;
	float t;
	
	void Start () {
	}

	void Update() {
	}

	private void ShowInfo(string key, String[] sKey) {
		Debug.Log(key + " -> " + sKey.Length);
		foreach(var w in sKey) {
			Debug.Log(":::> " + w);
		}
	}
}
