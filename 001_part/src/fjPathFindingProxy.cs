using UnityEngine;

/// <summary>
/// Path finder of an NPC frog, on the "frogs/pathfinding/NPCPathFindingAssistant" prefab that
/// fjFrogControllerBase.SetAsNPC places under the frog. It keeps the frog's target and the path
/// to it: the prefab's NavMeshAgent steers when it has one, else the path runs straight to the
/// target. The movement it returns is the flat unit direction to the next path point, and the
/// path stops being valid once the frog is within reachDistance of the target.
/// </summary>
[System.Serializable]
public class fjPathFindingProxy : MonoBehaviour
{
	public float speed = 1.0f;				// path speed; the frog walks at half of it (see UpdateNPC)
	public float reachDistance = 0.5f;		// flat distance at which the target counts as reached

	protected NavMeshAgent agent;
	protected Vector3 target;
	protected bool hasTarget;
	protected bool validPath;

	public virtual void Awake()
	{
		agent = gameObject.GetComponentInChildren<NavMeshAgent>();
		// The frog moves itself; the agent only steers.
		if (agent) agent.updatePosition = false;
	}

	public virtual void SetActions(fjNPCActions npcActions)
	{
	}

	public virtual void SetNewTarget(Vector3 newTarget)
	{
		target = newTarget;
		hasTarget = true;
		UpdatePath();
	}

	/// <summary>
	/// Works the path out again from where the frog is now to the kept target; with no target
	/// there is no path.
	/// </summary>
	public virtual void UpdatePath()
	{
		validPath = false;
		if (!hasTarget) return;
		if (agent && agent.enabled) agent.SetDestination(target);
		validPath = !Reached();
	}

	/// <summary>
	/// The path is valid while there is a target not yet reached; reaching it ends the path.
	/// </summary>
	public virtual bool CheckValidPath()
	{
		if (validPath && Reached()) validPath = false;
		return validPath;
	}

	/// <summary>
	/// The next point of the path seen from the given position: the agent's steering point, else
	/// the target; the position itself when there is no path.
	/// </summary>
	public virtual Vector3 GetNextPosition(Vector3 from)
	{
		if (!hasTarget) return from;
		if (agent && agent.enabled && agent.hasPath)
		{
			Vector3 steer = agent.desiredVelocity;
			float toTarget = Vector3.Distance(from, target);
			if (steer != Vector3.zero && steer.magnitude < toTarget)
				return from + steer;
		}
		return target;
	}

	/// <summary>
	/// The flat unit direction from the frog to the next path point; zero without a valid path.
	/// </summary>
	public virtual Vector3 GetMovement()
	{
		if (!CheckValidPath()) return Vector3.zero;
		Vector3 move = GetNextPosition(transform.position) - transform.position;
		move = Vector3.Scale(move, new Vector3(1, 0, 1));
		return move.normalized;
	}

	public virtual float GetSpeed()
	{
		return speed;
	}

	protected virtual bool Reached()
	{
		Vector3 toTarget = Vector3.Scale(target - transform.position, new Vector3(1, 0, 1));
		return toTarget.magnitude <= reachDistance;
	}
}
