// Stand-in for the engine's physics, on x and y only: bodies of mass 1 without gravity, sphere and
// box colliders that push apart, reflect the velocity and send OnCollisionEnter to both sides.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		internal Vector3 force;

		// Summed and applied at the next physics step.
		public void AddForce(Vector3 force)
		{
			this.force += force;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;

		internal Vector2 worldCenter { get { return (Vector2)(transform.position + center); } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public sealed class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public sealed class ContactPoint
	{
		public Vector3 point;
	}

	public sealed class Collision
	{
		public Transform transform;
		public GameObject gameObject { get { return transform.gameObject; } }
		public ContactPoint[] contacts;
	}

	public sealed class Rigidbody2D : Component
	{
		/// <summary>
		/// Only stored: no step in this stub moves a Rigidbody2D, unlike Unity's 2D physics.
		/// </summary>
		public Vector2 velocity;
	}

	public class Collider2D : Component { }

	static class Physics
	{
		internal static void Step(float dt)
		{
			List<SphereCollider> spheres = new List<SphereCollider>();
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (Component c in Engine.components.ToArray()) {
				if (!c.gameObject.activeInHierarchy) {
					continue;
				}
				Rigidbody body = c as Rigidbody;
				if (body != null) {
					body.velocity += body.force * dt;
					body.force = Vector3.zero;
					body.transform.position += body.velocity * dt;
				} else if (c is SphereCollider && ((Collider)c).enabled) {
					spheres.Add((SphereCollider)c);
				} else if (c is BoxCollider && ((Collider)c).enabled) {
					boxes.Add((BoxCollider)c);
				}
			}
			for (int i = 0; i < spheres.Count; i++) {
				Rigidbody body = spheres[i].GetComponent<Rigidbody>();
				if (body == null) {
					continue;
				}
				foreach (BoxCollider box in boxes) {
					Touch(spheres[i], body, box);
				}
				for (int j = 0; j < spheres.Count; j++) {
					if (j != i && (j > i || spheres[j].GetComponent<Rigidbody>() == null)) {
						Touch(spheres[i], body, spheres[j]);
					}
				}
			}
		}

		static void Touch(SphereCollider sphere, Rigidbody body, BoxCollider box)
		{
			Vector2 p = sphere.worldCenter, c = box.worldCenter, half = (Vector2)box.size / 2;
			Vector2 closest = new Vector2(Mathf.Clamp(p.x, c.x - half.x, c.x + half.x), Mathf.Clamp(p.y, c.y - half.y, c.y + half.y));
			Vector2 d = p - closest;
			if (d.magnitude >= sphere.radius) {
				return;
			}
			Vector2 normal;
			float push;
			if (d.magnitude > 1e-5f) {
				normal = d.normalized;
				push = sphere.radius - d.magnitude;
			} else {
				// The centre is inside the box: leave by the nearest face.
				float dx = half.x - Mathf.Abs(p.x - c.x), dy = half.y - Mathf.Abs(p.y - c.y);
				normal = dx < dy ? new Vector2(Mathf.Sign(p.x - c.x), 0) : new Vector2(0, Mathf.Sign(p.y - c.y));
				push = (dx < dy ? dx : dy) + sphere.radius;
			}
			sphere.transform.position += (Vector3)(normal * push);
			float approach = Vector2.Dot(body.velocity, normal);
			if (approach < 0) {
				// A full bounce, where Unity's default physics material has no bounciness.
				body.velocity -= (Vector3)(normal * (2 * approach));
				// Sent whenever a step finds the sphere moving inward, not once when contact
				// starts as in Unity, and no stay or exit message follows.
				Collide(sphere, box, closest);
			}
		}

		static void Touch(SphereCollider a, Rigidbody bodyA, SphereCollider b)
		{
			Vector2 d = b.worldCenter - a.worldCenter;
			float reach = a.radius + b.radius;
			if (d.magnitude >= reach) {
				return;
			}
			Vector2 normal = d.magnitude > 1e-5f ? d.normalized : new Vector2(1, 0);
			Rigidbody bodyB = b.GetComponent<Rigidbody>();
			float overlap = reach - d.magnitude;
			if (bodyB != null) {
				a.transform.position -= (Vector3)(normal * (overlap / 2));
				b.transform.position += (Vector3)(normal * (overlap / 2));
			} else {
				a.transform.position -= (Vector3)(normal * overlap);
			}
			Vector2 relative = bodyB != null ? (Vector2)(bodyA.velocity - bodyB.velocity) : (Vector2)bodyA.velocity;
			float approach = Vector2.Dot(relative, normal);
			if (approach > 0) {
				if (bodyB != null) {
					// Equal masses: the two swap their speeds along the normal.
					bodyA.velocity -= (Vector3)(normal * approach);
					bodyB.velocity += (Vector3)(normal * approach);
				} else {
					bodyA.velocity -= (Vector3)(normal * (2 * approach));
				}
				Collide(a, b, a.worldCenter + normal * a.radius);
			}
		}

		static void Collide(Collider a, Collider b, Vector2 point)
		{
			Send(a.gameObject, b.transform, point);
			Send(b.gameObject, a.transform, point);
		}

		static void Send(GameObject go, Transform other, Vector2 point)
		{
			Collision collision = new Collision { transform = other, contacts = new[] { new ContactPoint { point = point } } };
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
				// Disabled behaviours are skipped here, whereas Unity also sends collision
				// messages to disabled MonoBehaviours.
				if (b.enabled) {
					Engine.Call(b, "OnCollisionEnter", collision);
				}
			}
		}
	}
}
