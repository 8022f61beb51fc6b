// Stand-in for UnityEngine.Physics, Ray, RaycastHit, Collider and BoxCollider: raycasts against world-space boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
	}

	/// <summary>An axis-aligned box: the collider's center and size, scaled and moved by its transform.</summary>
	public class BoxCollider : Collider
	{
		internal static readonly List<BoxCollider> all = new List<BoxCollider>();

		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public BoxCollider()
		{
			all.Add(this);
		}

		/// <summary>Distance along the ray to the box; false when it misses or starts inside, as in Unity.</summary>
		internal bool Intersect(Vector3 origin, Vector3 direction, out float enter)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 mid = transform.position + Vector3.Scale(scale, center);
			Vector3 half = Vector3.Scale(scale, size) * 0.5f;
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			float[] c = { mid.x, mid.y, mid.z }, h = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
			enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float min = c[i] - h[i], max = c[i] + h[i];
				if (Math.Abs(d[i]) < 1e-7f)
				{
					if (o[i] < min || o[i] > max)
						return false;
					continue;
				}
				float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter >= 0 && enter <= exit;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance);
		}

		/// <summary>The nearest box collider of an active, living object that the ray enters within the distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			BoxCollider.all.RemoveAll(c => !ReferenceEquals(c.gameObject, null) && !c.gameObject);
			foreach (BoxCollider box in BoxCollider.all)
			{
				float t;
				if (box.gameObject && box.gameObject.activeInHierarchy && box.Intersect(origin, dir, out t)
					&& t <= distance && (hitInfo.collider == null || t < hitInfo.distance))
				{
					hitInfo.collider = box;
					hitInfo.distance = t;
					hitInfo.point = origin + dir * t;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
