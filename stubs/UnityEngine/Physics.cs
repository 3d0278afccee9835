// Stand-in for Unity's physics, kept plain: every collider is an axis-aligned box from its transform
// (position and scale). Overlaps that start or stop in a fixed step send OnTriggerEnter/OnTriggerExit
// to both objects; Raycast finds the nearest box. Rigidbodies keep their settings and do not move.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
	}

	public class CapsuleCollider : Collider
	{
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction / direction.magnitude;
			foreach (Collider c in Colliders())
			{
				Vector3 min = Corner(c, -0.5f), max = Corner(c, 0.5f);
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (d[i] == 0f)
					{
						far = origin[i] < min[i] || origin[i] > max[i] ? -1f : far;
						continue;
					}
					float a = (min[i] - origin[i]) / d[i], b = (max[i] - origin[i]) / d[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				// A box that holds the origin is not hit, as in Unity.
				if (near >= 0f && near <= far && (!hitInfo.collider || near < hitInfo.distance))
				{
					hitInfo = new RaycastHit { collider = c, distance = near };
				}
			}
			return hitInfo.collider;
		}

		internal static void Step()
		{
			List<Collider> all = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					if (Overlap(all[i], all[j]))
					{
						now.Add((all[i], all[j]));
					}
				}
			}
			foreach ((Collider a, Collider b) in now)
			{
				if (!touching.Contains((a, b)))
				{
					Tell(a, b, "OnTriggerEnter");
					Tell(b, a, "OnTriggerEnter");
				}
			}
			foreach ((Collider a, Collider b) in touching)
			{
				if (!now.Contains((a, b)) && a && b)
				{
					Tell(a, b, "OnTriggerExit");
					Tell(b, a, "OnTriggerExit");
				}
			}
			touching = now;
		}

		// Sends the message to every script on the collider's object.
		static void Tell(Collider to, Collider other, string message)
		{
			foreach (Component c in to.gameObject.components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					Engine.Send(c, message, other);
				}
			}
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 minA = Corner(a, -0.5f), maxA = Corner(a, 0.5f), minB = Corner(b, -0.5f), maxB = Corner(b, 0.5f);
			for (int i = 0; i < 3; i++)
			{
				if (maxA[i] < minB[i] || maxB[i] < minA[i])
				{
					return false;
				}
			}
			return true;
		}

		static Vector3 Corner(Collider c, float side)
		{
			Vector3 s = c.transform.lossyScale;
			return c.transform.position + new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * side;
		}

		static List<Collider> Colliders()
		{
			var all = new List<Collider>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeInHierarchy)
				{
					Collider c = go.GetComponent<Collider>();
					if (c)
					{
						all.Add(c);
					}
				}
			}
			return all;
		}
	}
}
