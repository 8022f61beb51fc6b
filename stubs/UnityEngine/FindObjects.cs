// Stand-in for UnityEngine.Object.FindObjectsOfType: the components of a type on the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		/// <summary>The components of that type on the active scene objects, depth first.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject root in Engine.roots.ToArray())
				CollectActive(root.transform, type, found);
			return found.ToArray();
		}

		private static void CollectActive(Transform t, Type type, List<Object> found)
		{
			if (!t.gameObject.activeSelf)
				return;
			found.AddRange(t.gameObject.GetComponents(type));
			foreach (Transform child in t.children.ToArray())
				CollectActive(child, type, found);
		}
	}
}
