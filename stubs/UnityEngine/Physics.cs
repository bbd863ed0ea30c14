// Stand-in for the Unity engine (not available here): Rigidbody motion on fixed steps and trigger overlaps of box and
// capsule colliders (world-space bounds), raising OnTriggerEnter/Stay/Exit on both sides as Unity does. Nothing more.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0 }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);

			List<(Collider c, Bounds b, Rigidbody rb)> live = new List<(Collider, Bounds, Rigidbody)>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) live.Add((c, c.bounds, c.attachedRigidbody));

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					var a = live[i];
					var b = live[j];
					// Pairs in which neither collider is a trigger are skipped and bodies move
					// without ever being stopped, so solid colliders never push apart and
					// OnCollisionEnter is never raised, unlike Unity, which resolves those
					// contacts.
					if (!a.c.isTrigger && !b.c.isTrigger) continue;
					if (a.rb == null && b.rb == null) continue;
					if (a.rb != null && a.rb == b.rb) continue;
					if (!a.b.Intersects(b.b)) continue;
					now.Add(a.c._id < b.c._id ? (a.c, b.c) : (b.c, a.c));
				}

			foreach ((Collider a, Collider b) in now)
			{
				bool entered = !_touching.Contains((a, b));
				if (entered) Send(a, b, "OnTriggerEnter");
				if (a == null || b == null) continue;
				Send(a, b, "OnTriggerStay");
			}
			foreach ((Collider a, Collider b) in _touching)
				if (!now.Contains((a, b)) && a != null && b != null && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
					Send(a, b, "OnTriggerExit");
			_touching = now;
		}

		static void Send(Collider a, Collider b, string message)
		{
			Deliver(a, b, message);
			if (a != null && b != null) Deliver(b, a, message);
		}

		static void Deliver(Collider self, Collider other, string message)
		{
			if (self == null || other == null || !self.gameObject.activeInHierarchy) return;
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (GameObject go in targets)
				foreach (Component c in go._components.ToArray())
					if (c is MonoBehaviour mb && !mb._destroyed && mb._started && mb._gameObject.activeInHierarchy)
						Messages.Invoke(mb, message, other);
		}
	}

	public class Rigidbody : Component
	{
		Vector3 _force;

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float maxAngularVelocity = 7f;
		public Vector3 centerOfMass;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;

		/// <summary>A force (the only mode): it accelerates the body by force / mass during the next fixed step.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			_force += force / mass;
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				_force = Vector3.zero;
				return;
			}
			Vector3 accel = _force + (useGravity ? Physics.gravity : Vector3.zero);
			_force = Vector3.zero;
			velocity += accel * dt;
			if (drag > 0f) velocity *= Math.Max(0f, 1f - drag * dt);
			transform.position += velocity * dt;
			if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
			{
				if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
				transform.rotation = Quaternion.Euler(angularVelocity * Mathf.Rad2Deg * dt) * transform.rotation;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t._parent)
				{
					Rigidbody rb = t._gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>World-space bounds (axis aligned; rotation is not applied).</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		protected Vector3 AbsScale
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, AbsScale)); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = AbsScale;
				Vector3 size = new Vector3(2 * radius, 2 * radius, 2 * radius);
				size[direction] = Math.Max(height, 2 * radius);
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, s));
			}
		}
	}
}
