// Small builders the scene methods share: an object with components, prefabs, named parts, buttons, texts.
using System;
using UnityEngine;

namespace Petogotchi.Example
{
	internal static class SceneParts
	{
		/// <summary>The children every list item prefab has, for whichever the list's code reads.</summary>
		public static readonly string[] ItemParts = { "IconObjectBase", "SelectableObjectBaseSprite", "SelectableObjectContentSprite",
			"SelectableObjectDecorationSprite", "TitleText", "PriceText", "DescriptionText", "LevelText", "UnblockText", "NumberText",
			"VotesText", "ExperienceText", "RewardText", "EquipedSprite", "Coin", "ButtonTry" };

		/// <summary>A new object at a local position under parent (a scene root when null), with the components.</summary>
		public static GameObject Add(GameObject parent, string name, float x, float y, float z, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}

		/// <summary>A prefab (outside the scene until instantiated) with the components and the named parts.</summary>
		public static GameObject Prefab(string name, Type[] components, params string[] parts)
		{
			GameObject go = GameObject.CreatePrefab(name);
			foreach (Type t in components)
				go.AddComponent(t);
			Parts(go, parts);
			return go;
		}

		/// <summary>A list item prefab: a UIListItem with every item part.</summary>
		public static GameObject Item(string name)
		{
			return Prefab(name, new[] { typeof(UIListItem) }, ItemParts);
		}

		/// <summary>Children named by what they are: "Button..." a button, "...Text..." a text mesh, others a sprite.</summary>
		public static void Parts(GameObject parent, params string[] names)
		{
			foreach (string n in names)
				Add(parent, n, 0, 0, 0, n.StartsWith("Button") ? typeof(UIButton) : n.Contains("Text") ? typeof(tk2dTextMesh) : typeof(tk2dSprite));
		}

		/// <summary>A button whose press calls the script's method, as its Inspector names it.</summary>
		public static UIButton Button(GameObject parent, string name, float x, float y, MonoBehaviour script, string method)
		{
			UIButton b = Add(parent, name, x, y, 0, typeof(UIButton)).GetComponent<UIButton>();
			b.scriptWithMethodToInvoke = script;
			b.methodToInvoke = method;
			return b;
		}

		/// <summary>A toggle button stepping through the states, calling the script's method after each step.</summary>
		public static UIStateToggleBtn Toggle(GameObject parent, string name, float x, float y, MonoBehaviour script, string method, params string[] states)
		{
			UIStateToggleBtn b = Add(parent, name, x, y, 0, typeof(UIStateToggleBtn)).GetComponent<UIStateToggleBtn>();
			b.states = states;
			b.scriptWithMethodToInvoke = script;
			b.methodToInvoke = method;
			return b;
		}

		/// <summary>A text mesh showing the text.</summary>
		public static GameObject Text(GameObject parent, string name, float x, float y, string text)
		{
			GameObject go = Add(parent, name, x, y, 0, typeof(tk2dTextMesh));
			go.GetComponent<tk2dTextMesh>().text = text;
			return go;
		}

		/// <summary>Unity's main camera (found by its tag), with its AudioSource, showing size units above and below its centre.</summary>
		public static GameObject MainCamera(float size)
		{
			GameObject cam = Add(null, "Main Camera", 0, 0, -10, typeof(Camera), typeof(AudioSource));
			cam.tag = "MainCamera";
			cam.GetComponent<Camera>().orthographicSize = size;
			return cam;
		}

		/// <summary>A pop-up frame: its title and close button.</summary>
		public static PopUpContainer Container()
		{
			return Prefab("PopUpContainer", new[] { typeof(PopUpContainer) }, "TitleText", "ButtonClose").GetComponent<PopUpContainer>();
		}

		/// <summary>A pop-up manager's frame and content prefab, set by field name as the Inspector sets them.</summary>
		public static void PopUp(MonoBehaviour manager, string containerField, string contentField, GameObject content)
		{
			manager.GetType().GetField(containerField).SetValue(manager, Container());
			manager.GetType().GetField(contentField).SetValue(manager, content);
		}

		/// <summary>A box the touches and drops hit, of that size in the object's units.</summary>
		public static void Box(GameObject go, float width, float height)
		{
			go.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
		}
	}
}
