// Stand-in for UnityEngine.Resources: text assets from the game's Resources folder, blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Resources
	{
		/// <summary>The game's Resources folder (001_part/Resources); set by the player.</summary>
		public static string folder;

		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Without a type, the kind of asset is the one the game keeps in that top folder.</summary>
		private static readonly Dictionary<string, string> assetKinds = new Dictionary<string, string> { { "Sounds", "AudioClip" }, { "Textures", "Texture2D" } };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// A TextAsset from &lt;folder&gt;/&lt;path&gt;.json or .txt when there is one; otherwise a blank
		/// placeholder of the type asked for, named after the path (a GameObject or component one is a
		/// prefab; with no type asked, what assetKinds names, else a GameObject). The same path and type
		/// give the same object.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName, name = Path.GetFileName(path);
			Object asset;
			if (loaded.TryGetValue(key, out asset))
				return asset;
			string file = folder == null ? null : Array.Find(new string[] { ".json", ".txt" }, e => File.Exists(Path.Combine(folder, path + e)));
			string kind;
			assetKinds.TryGetValue(path.Split('/')[0], out kind);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
				asset = new TextAsset(name, File.ReadAllText(Path.Combine(folder, path + file)));
			else if (type == typeof(Object))
				asset = Load(path, typeof(Object).Assembly.GetType("UnityEngine." + kind) ?? typeof(GameObject));
			else if (type == typeof(GameObject))
				asset = GameObject.CreatePrefab(name).AddComponent<Renderer>().gameObject;
			else if (typeof(Component).IsAssignableFrom(type))
				asset = GameObject.CreatePrefab(name).AddComponent(type);
			else
			{
				asset = (Object)Activator.CreateInstance(type);
				asset.name = name;
			}
			return loaded[key] = asset;
		}

		internal static void Reset()
		{
			loaded.Clear();
		}
	}
}
