// Stand-in for Unity's UnityEngine.Rigidbody: a body that Physics.Simulate moves by its velocity.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		// Radians per second around each axis, as Unity.
		public Vector3 angularVelocity = Vector3.zero;
		public bool useGravity = true;
		public bool isKinematic;
		public float drag;
		public float mass = 1f;

		// Force added since the last step, applied over the next one.
		internal Vector3 force = Vector3.zero;

		public void AddForce(Vector3 force) { this.force += force; }

		// One fixed step: forces, gravity, drag, then the move.
		internal void Step(float dt)
		{
			if (isKinematic) { force = Vector3.zero; return; }
			velocity += force / mass * dt;
			force = Vector3.zero;
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
			transform.position += velocity * dt;
			float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0f) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
		}
	}
}
