// Stand-in for UnityEngine.NavMeshAgent: no navigation mesh; the path is the straight line to the
// destination, the agent's wanted velocity points along it at its speed, and it moves nothing
// itself (Warp places it).
namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public Vector3 velocity;
		internal Vector3 target;
		internal bool pathSet, stopped;

		public Vector3 destination { get { return pathSet ? target : transform.position; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 position) { target = position; pathSet = true; return true; }
		public bool hasPath { get { return pathSet; } }
		public bool pathPending { get { return false; } }
		public bool isStopped { get { return stopped; } set { stopped = value; } }
		public float remainingDistance { get { return pathSet ? Vector3.Distance(transform.position, target) : 0f; } }
		public Vector3 nextPosition { get { return transform.position; } set { } }
		public Vector3 desiredVelocity
		{
			get
			{
				if (!pathSet || stopped || !enabled) return Vector3.zero;
				Vector3 toTarget = target - transform.position;
				return toTarget.magnitude <= stoppingDistance ? Vector3.zero : toTarget.normalized * speed;
			}
		}

		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
	}
}
