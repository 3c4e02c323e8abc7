// Stand-in for Unity's physics, plainly: a Rigidbody moves by its velocity with gravity each fixed step and rests on
// the ground (y = 0); WheelColliders on the host's ground push, slow and steer their body. No collision detection:
// the host delivers trigger and collision messages. Part of the engine stand-in; Unity is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{

	public enum RigidbodyConstraints { None }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal static Collider ground;
		const float wheelBase = 2.5f;
		const float rollingDrag = 0.3f;

		internal static void Step(float dt)
		{
			foreach (GameObject go in Runtime.SceneObjects())
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body != null && go.activeInHierarchy) Move(body, dt);
			}
		}

		static void Move(Rigidbody body, float dt)
		{
			Transform t = body.transform;
			Vector3 fwd = t.forward;
			fwd.y = 0f;
			fwd.Normalize();
			Vector3 side = Vector3.Cross(Vector3.up, fwd);
			float speed = Vector3.Dot(body.velocity, fwd);
			float lateral = Vector3.Dot(body.velocity, side);
			List<WheelCollider> grounded = new List<WheelCollider>();
			float steer = 0f, drive = 0f, brake = 0f;
			WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>();
			foreach (WheelCollider w in wheels)
			{
				// A wheel counts as grounded when its body stands upright within 0.05 of y = 0 and
				// a ground collider is set, whatever the wheel's own height; Unity casts a ray
				// down from each wheel instead.
				w.hasGround = w.enabled && ground && t.position.y <= 0.05f && t.up.y > 0.5f;
				if (Mathf.Abs(w.steerAngle) > Mathf.Abs(steer)) steer = w.steerAngle;
				if (!w.hasGround) continue;
				grounded.Add(w);
				drive += w.motorTorque / w.radius;
				brake += Mathf.Abs(w.brakeTorque) / w.radius;
				w.hit = new WheelHit();
				w.hit.collider = ground;
				w.hit.point = w.transform.position - Vector3.up * w.radius;
				w.hit.force = body.mass * -gravity.y / wheels.Length;
				w.hit.forwardSlip = (w.motorTorque - Mathf.Sign(speed) * Mathf.Abs(w.brakeTorque)) / w.radius / w.hit.force;
				w.hit.sidewaysSlip = lateral / Mathf.Max(1f, Mathf.Abs(speed));
			}
			Vector3 v = body.velocity + body.force / body.mass * dt;
			body.force = Vector3.zero;
			if (body.isKinematic) return;
			v += gravity * dt;
			if (grounded.Count > 0)
			{
				speed = Vector3.Dot(v, fwd);
				speed += drive / body.mass * dt;
				speed = Mathf.MoveTowards(speed, 0f, brake / body.mass * dt);
				speed -= speed * rollingDrag * dt;
				float yawRate = speed * Mathf.Tan(steer * Mathf.Deg2Rad) / wheelBase * Mathf.Rad2Deg;
				t.rotation = Quaternion.Euler(0f, yawRate * dt, 0f) * t.rotation;
				v = fwd * speed + Vector3.up * v.y;
				body.angularVelocity = Vector3.zero;
			}
			else if (body.angularVelocity.sqrMagnitude > 0f)
			{
				t.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity.normalized) * t.rotation;
			}
			Vector3 p = t.position + v * dt;
			if (p.y < 0f)
			{
				p.y = 0f;
				if (v.y < 0f) v.y = 0f;
			}
			t.position = p;
			body.velocity = v;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public float mass = 1f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 force = Vector3.zero;

		/// <summary>
		/// The position is ignored, so the force only adds to the velocity in the next step and
		/// never turns the body; Unity's also adds torque about the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 f, Vector3 position) { force += f; }

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.position); }
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider { }

	public class SphereCollider : Collider { }

	public class CapsuleCollider : Collider { }

	public class MeshCollider : Collider { public Mesh sharedMesh; }

	public struct WheelFrictionCurve
	{
		public float extremumSlip;
		public float extremumValue;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point;
		public float force;
		public float forwardSlip;
		public float sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float mass = 20f;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;
		internal bool hasGround;
		internal WheelHit hit;

		public bool isGrounded { get { return hasGround && enabled && gameObject.activeInHierarchy; } }

		public bool GetGroundHit(out WheelHit wheelHit)
		{
			wheelHit = isGrounded ? hit : new WheelHit();
			return isGrounded;
		}
	}

	/// <summary>What OnCollisionEnter receives; the host builds it when it delivers a collision.</summary>
	public class Collision
	{
		public Vector3 relativeVelocity;
		public Collider collider;

		/// <summary>Host hook: the host builds the collision it delivers.</summary>
		public Collision(Collider collider, Vector3 relativeVelocity)
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity;
		}
	}
}
