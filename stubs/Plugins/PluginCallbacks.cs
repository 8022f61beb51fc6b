// Part of the billing store and Facebook sign-in stand-ins: hands their answers to the game on the next frame, as the native SDKs answer later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginCallbacks : MonoBehaviour
{
	private static PluginCallbacks relay;
	private readonly List<Action> pending = new List<Action>();

	public static void NextFrame(Action answer)
	{
		if (relay == null)
		{
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			relay = go.AddComponent<PluginCallbacks>();
		}
		relay.pending.Add(answer);
	}

	void Update()
	{
		Action[] answers = pending.ToArray();
		pending.Clear();
		foreach (Action answer in answers)
			answer();
	}
}
