// Stand-in for the tk2d (2D Toolkit) plug-in: sprite collections, sprites, animated sprites and text meshes keep their state; a text mesh's Commit prints its text.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A sprite collection: hands out one id per sprite name it is asked for, from 1 (0 is a new sprite's blank).</summary>
public class tk2dSpriteCollectionData : UnityEngine.Object
{
	private readonly List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		if (!spriteNames.Contains(name))
			spriteNames.Add(name);
		return spriteNames.IndexOf(name) + 1;
	}
}

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>The id of a sprite name in this sprite's collection (a sprite without one gets its own).</summary>
	public int GetSpriteIdByName(string name)
	{
		if (collection == null)
			collection = new tk2dSpriteCollectionData();
		return collection.GetSpriteIdByName(name);
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}
}

/// <summary>A sprite that plays clips: a clip plays for clipTime seconds of game time, then stops.</summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public const float clipTime = 1f;
	public int clipId;
	private readonly List<string> clipNames = new List<string>();
	private float stopTime = -1f;

	/// <summary>Hands out one id per clip name it is asked for, from 0.</summary>
	public int GetClipIdByName(string name)
	{
		if (!clipNames.Contains(name))
			clipNames.Add(name);
		return clipNames.IndexOf(name);
	}

	public bool Playing { get { return Time.time < stopTime; } }

	/// <summary>Plays the clip clipId from its start.</summary>
	public void Play()
	{
		stopTime = Time.time + clipTime;
	}

	public void Stop()
	{
		stopTime = -1f;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Color color2 = Color.white;

	/// <summary>Shows the text: prints "[text] path: text", the path being the object names from the root.</summary>
	public void Commit()
	{
		string path = gameObject.name;
		for (Transform t = transform.parent; t != null; t = t.parent)
			path = t.gameObject.name + "/" + path;
		Debug.Log("[text] " + path + ": " + text);
	}
}
