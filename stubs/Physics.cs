// Stand-in for the Unity engine: plain physics. A collider is an axis-aligned box on its transform;
// a MeshCollider is only that box's surface. Bodies fall and move; there is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// This has only two of Unity's four modes. With no mass here, Force acts as if the mass were
	/// 1, which is Unity's default.
	/// </summary>
	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;
		internal Vector3 force, moved;

		public void AddForce(Vector3 force) => this.force += force;

		public void AddForce(Vector3 force, ForceMode mode) {
			if (mode == ForceMode.Impulse) {
				velocity += force;
			} else {
				AddForce(force);
			}
		}
	}

	public class Collider : Component {
		public bool isTrigger;
		internal virtual Vector3 Size => Vector3.one;

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t is not null; t = t.parent) {
					if (t.gameObject.rigidbody is Rigidbody body) {
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>The box, stretched over the last step's move so that fast bodies don't skip walls.</summary>
		internal void Bounds(out Vector3 min, out Vector3 max) {
			Vector3 centre = transform.position, half = Vector3.Scale(transform.lossyScale, Size) * 0.5f;
			Vector3 before = centre - (attachedRigidbody?.moved ?? Vector3.zero);
			min = max = centre;
			for (int i = 0; i < 3; i++) {
				min[i] = Math.Min(centre[i], before[i]) - Math.Abs(half[i]);
				max[i] = Math.Max(centre[i], before[i]) + Math.Abs(half[i]);
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 Size => size;
	}

	public class MeshCollider : Collider {
	}

	public class Collision {
		public Collider collider { get; internal set; }
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics {
		internal static HashSet<(Collider, Collider)> contacts = new();

		/// <summary>The nearest hit; a ray from inside a solid box misses it, and hits a hollow one where it leaves.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float nearest = float.PositiveInfinity;
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				c.Bounds(out Vector3 min, out Vector3 max);
				float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) {
					float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
					enter = Math.Max(enter, Math.Min(a, b));
					leave = Math.Min(leave, Math.Max(a, b));
				}
				float t = enter >= 0 ? enter : c is MeshCollider ? leave : -1;
				if (enter <= leave && t >= 0 && t < nearest) {
					nearest = t;
					hitInfo.collider = c;
					hitInfo.point = origin + direction * t;
				}
			}
			return hitInfo.collider is not null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Object.FindObjectsOfType<Collider>().Where(c => {
				c.Bounds(out Vector3 min, out Vector3 max);
				float outside = 0, inside = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) {
					float gap = Math.Max(Math.Max(min[i] - position[i], position[i] - max[i]), 0);
					outside += gap * gap;
					inside = Math.Min(inside, Math.Min(position[i] - min[i], max[i] - position[i]));
				}
				return outside <= radius * radius && !(c is MeshCollider && inside > radius);
			}).ToArray();
		}

		internal static void Step() {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				if (body.useGravity) {
					body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
				}
				body.velocity += body.force * Time.deltaTime;
				body.force = Vector3.zero;
				body.moved = body.velocity * Time.deltaTime;
				body.transform.position += body.moved;
			}
			Collider[] all = Object.FindObjectsOfType<Collider>();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			Vector3[] mins = new Vector3[all.Length], maxs = new Vector3[all.Length];
			for (int i = 0; i < all.Length; i++) {
				all[i].Bounds(out mins[i], out maxs[i]);
			}
			// A hollow box doesn't touch what it holds.
			bool Holds(int a, int b) => all[a] is MeshCollider && Overlap(mins[a], maxs[a], mins[b], maxs[b], true);
			HashSet<(Collider, Collider)> touching = new();
			for (int i = 0; i < all.Length; i++) {
				for (int j = i + 1; j < all.Length; j++) {
					if (bodies[i] != bodies[j] && Overlap(mins[i], maxs[i], mins[j], maxs[j], false) && !Holds(i, j) && !Holds(j, i)) {
						touching.Add((all[i], all[j]));
					}
				}
			}
			HashSet<Collider> present = new(all);
			foreach ((Collider a, Collider b) in touching.Except(contacts)) {
				Touch(a, b, "Enter");
			}
			foreach ((Collider a, Collider b) in contacts.Except(touching).Where(p => present.Contains(p.Item1) && present.Contains(p.Item2))) {
				Touch(a, b, "Exit");
			}
			contacts = touching;
		}

		/// <summary>Whether box a overlaps box b or, when wholly is set, holds all of it.</summary>
		static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB, bool wholly) {
			for (int i = 0; i < 3; i++) {
				if (wholly ? minB[i] <= minA[i] || maxB[i] >= maxA[i] : minA[i] > maxB[i] || minB[i] > maxA[i]) {
					return false;
				}
			}
			return true;
		}

		static void Touch(Collider a, Collider b, string phase) {
			if (a.isTrigger || b.isTrigger) {
				Engine.Send(a.gameObject, "OnTrigger" + phase, b);
				Engine.Send(b.gameObject, "OnTrigger" + phase, a);
			} else if (phase == "Enter") {
				Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
				Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
			}
		}
	}
}
