// Stand-in for Unity's engine (UnityEngine): rigidbodies on a ground plane, box colliders and sphere casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Collision
	{
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public sealed class Rigidbody : Component
	{
		const float Restitution = 0.4f, HitFriction = 0.6f, RestFriction = 6f, SettleSpin = 1.5f;

		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float maxAngularVelocity { get; set; } = 7;

		// Falls, spins, and bounces on the ground plane y = 0 with its lowest point at half its height.
		internal void Step(float dt)
		{
			Transform t = transform;
			Vector3 v = velocity + Physics.gravity * dt;
			Vector3 w = angularVelocity;
			if (w.magnitude > maxAngularVelocity)
			{
				w = w.normalized * maxAngularVelocity;
			}
			float spin = w.magnitude;
			if (spin > 0)
			{
				t.rotation = (Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, w) * t.rotation).normalized;
			}
			Vector3 p = t.position + v * dt;
			float bottom = Math.Abs(t.lossyScale.y) / 2;
			bool hit = false, settle = false;
			if (p.y <= bottom && v.y <= 0)
			{
				p.y = bottom;
				if (-v.y > 2 * Math.Abs(Physics.gravity.y) * dt + 0.5f)
				{
					// a landing: bounce, and lose speed and spin
					v = new Vector3(v.x * HitFriction, -v.y * Restitution, v.z * HitFriction);
					w *= HitFriction;
					hit = true;
				}
				else
				{
					// resting: slide and spin to a stop, then lie flat
					float keep = Math.Max(0, 1 - RestFriction * dt);
					v = new Vector3(v.x * keep, 0, v.z * keep);
					w *= keep;
					settle = w != Vector3.zero && w.magnitude < SettleSpin;
				}
			}
			t.position = p;
			velocity = v;
			angularVelocity = w;
			if (settle)
			{
				Settle();
			}
			if (hit)
			{
				gameObject.SendMessage("OnCollisionEnter", new Collision(), SendMessageOptions.DontRequireReceiver);
			}
		}

		// Turns the local axis nearest to vertical exactly up or down, keeping the yaw.
		void Settle()
		{
			Transform t = transform;
			Quaternion q = t.rotation;
			Vector3 best = Vector3.zero;
			foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
			{
				Vector3 world = q * axis;
				if (Math.Abs(world.y) > Math.Abs(best.y))
				{
					best = world;
				}
			}
			Vector3 target = new Vector3(0, Math.Sign(best.y), 0);
			Vector3 pivot = Vector3.Cross(best, target);
			if (pivot != Vector3.zero)
			{
				float angle = (float)Math.Acos(Math.Clamp(Vector3.Dot(best, target), -1, 1)) * Mathf.Rad2Deg;
				q = Quaternion.AngleAxis(angle, pivot) * q;
			}
			Vector3 e = q.eulerAngles;
			t.rotation = Quaternion.Euler(Mathf.Round(e.x / 90) * 90, e.y, Mathf.Round(e.z / 90) * 90);
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		internal static void Step(float dt)
		{
			foreach (GameObject go in Host.live.ToArray())
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body is not null && !body.isKinematic && go.running)
				{
					body.Step(dt);
				}
			}
		}

		// Every enabled box collider that a sphere of the radius meets moving along the ray up to maxDistance.
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (GameObject go in Host.live)
			{
				if (!go.running)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (c is BoxCollider box && box.enabled)
					{
						float distance = SweepBox(ray, radius, maxDistance, go.transform);
						if (distance >= 0)
						{
							hits.Add(new RaycastHit { collider = box, distance = distance });
						}
					}
				}
			}
			return hits.ToArray();
		}

		// How far along the ray the sphere first touches the box (the object's scale, centred and turned with it), or -1.
		static float SweepBox(Ray ray, float radius, float maxDistance, Transform t)
		{
			Quaternion inverse = Quaternion.Inverse(t.rotation);
			Vector3 o = inverse * (ray.origin - t.position), d = inverse * ray.direction;
			Vector3 s = t.lossyScale;
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
			// the distance from a point of the ray to the box is convex along the ray
			Func<float, float> gap = k =>
			{
				Vector3 p = o + d * k;
				float dx = Math.Max(Math.Abs(p.x) - half.x, 0), dy = Math.Max(Math.Abs(p.y) - half.y, 0), dz = Math.Max(Math.Abs(p.z) - half.z, 0);
				return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
			};
			float lo = 0, hi = maxDistance;
			for (int i = 0; i < 100; i++)
			{
				float a = lo + (hi - lo) / 3, b = hi - (hi - lo) / 3;
				if (gap(a) <= gap(b))
				{
					hi = b;
				}
				else
				{
					lo = a;
				}
			}
			float nearest = (lo + hi) / 2;
			if (gap(nearest) > radius)
			{
				return -1;
			}
			if (gap(0) <= radius)
			{
				return 0;
			}
			lo = 0;
			hi = nearest;
			for (int i = 0; i < 60; i++)
			{
				float m = (lo + hi) / 2;
				if (gap(m) <= radius)
				{
					hi = m;
				}
				else
				{
					lo = m;
				}
			}
			return hi;
		}
	}
}
