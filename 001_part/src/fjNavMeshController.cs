/// <summary>
/// A nav mesh agent plans paths toward the nearest player without moving the object itself.
/// Navigate re-centres this transform on its parent, refreshes the destination at most every two
/// seconds, and returns the agent's desired velocity for a caller to apply. SetAsNPC and
/// SetAsPlayer switch the agent on and off.
/// </summary>
[System.Serializable]
public class fjNavMovement
{
	public UnityEngine.Vector3 deltaPosition;
	
	public UnityEngine.Quaternion deltaRotation;
	
	public fjNavMovement()
	{
	}
}

[System.Serializable]
public class fjNavMeshController : UnityEngine.MonoBehaviour
{
	public fjNavMovement myMovement;
	
	public UnityEngine.NavMeshAgent navMeshAgent;
	
	public UnityEngine.Transform targetPos;
	
	public float lastSet;
	
	public fjNavMeshController()
	{
		this.myMovement = new fjNavMovement();
	}
	
	// Awake is called when the script instance is being loaded.
	public virtual void Awake()
	{
		if (!this.navMeshAgent)
		{
			this.navMeshAgent = this.gameObject.GetComponentInChildren<UnityEngine.NavMeshAgent>();
		}
		if (!this.targetPos)
		{
			UnityEngine.GameObject targetObject = UnityEngine.GameObject.Find("TargetPos");
			if (!targetObject)
			{
				targetObject = new UnityEngine.GameObject("TargetPos");
			}
			this.targetPos = targetObject.transform;
		}
		// With updatePosition off, the agent only computes paths and velocities, and Navigate's
		// caller moves the body.
		this.navMeshAgent.updatePosition = false;
		this.navMeshAgent.updateRotation = true;
	}
	
	/// <summary>Sets the destination.</summary>
	/// <param name='v'>
	/// The destination.
	/// </param>
	public virtual void SetDestination(UnityEngine.Vector3 v)
	{
		if (this.navMeshAgent.enabled)
		{
			this.navMeshAgent.destination = v;
		}
	}
	
	public virtual void Inactive()
	{
	}
	
	/// <summary>Navigate this instance.</summary>
	public virtual fjNavMovement Navigate()
	{
		this.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
		this.FindDestination();
		// The same fjNavMovement instance is returned on every call and overwritten on the next;
		// deltaRotation is left as it was.
		this.myMovement.deltaPosition = this.navMeshAgent.desiredVelocity;
		return this.myMovement;
	}
	
	/// <summary>Finds the destination.</summary>
	public virtual void FindDestination()
	{
		// If the last set was at t=10, calls up to and including t=12 return early, and the next
		// search runs after that.
		if (UnityEngine.Time.time - this.lastSet <= 2f)
		{
			return;
		}
		float dist = 500f;
		TrackPlayer trackPlayer = fjScan.GetNearestPlayer(this.transform, dist, 180f);
		if (trackPlayer.inRange)
		{
			this.navMeshAgent.SetDestination(trackPlayer.target.position);
		}
		// The timestamp advances even when no player is in range, so a failed search also waits
		// two seconds.
		this.lastSet = UnityEngine.Time.time;
	}
	
	public virtual void SetAsNPC()
	{
		this.navMeshAgent.enabled = true;
	}
	
	public virtual void SetAsPlayer()
	{
		this.navMeshAgent.enabled = false;
	}
	
	public virtual UnityEngine.NavMeshAgent GetAgent()
	{
		if (!this.navMeshAgent)
		{
			this.navMeshAgent = this.gameObject.GetComponent<UnityEngine.NavMeshAgent>();
		}
		return this.navMeshAgent;
	}
	
	public virtual void Main()
	{
	}
	}
