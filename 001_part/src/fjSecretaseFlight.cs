using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A secretase enemy of the strand run, spawned by fjSpawnSecretase. On the server it takes the
/// next strand queued for its type, flies to that strand's piece and cuts it (fjAPPStrand
/// GetNextTargetStrand, GetTarget, CutTarget); type 1 is beta, 2 alpha and 3 gamma. A bullet or
/// an explosion, passed on by fjSecretaseEvents, destroys it, and a beta or gamma kill is counted
/// in the "betaDestroyed" or "gammaDestroyed" PlayerPrefs that fjSpaceShipController shows.
/// </summary>
[System.Serializable]
public class fjSecretaseFlight : MonoBehaviour
{
	[System.NonSerialized]
	public static List<fjSecretaseFlight> flights = new List<fjSecretaseFlight>();

	public int secretaseType = 1;
	public float speed = 40f;
	public float cutDistance = 2f;		// distance to the piece at which it is cut

	protected fjAPPStrand targetStrand;
	protected Transform target;
	protected bool isDestroyed;

	/// <summary>
	/// A spawner's bag holds that many secretases alive at once; destroyed ones make room again.
	/// </summary>
	public static bool CanSpawn(int bag)
	{
		flights.RemoveAll(f => f == null);
		return flights.Count < bag;
	}

	public static void resetVars()
	{
		flights = new List<fjSecretaseFlight>();
	}

	public virtual void Awake()
	{
		flights.Add(this);
	}

	public virtual void Update()
	{
		// Only the server holds the strand queues, so only there do secretases hunt.
		if (isDestroyed || !Network.isServer)
			return;
		if (!targetStrand || !target)
		{
			targetStrand = fjAPPStrand.GetNextTargetStrand(secretaseType);
			if (!targetStrand)
				return;
			target = targetStrand.GetTarget(secretaseType);
		}
		transform.LookAt(target);
		transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
		if (Vector3.Distance(transform.position, target.position) <= cutDistance)
		{
			targetStrand.CutTarget(secretaseType);
			targetStrand = null;
			target = null;
		}
	}

	public virtual void HitByBullet()
	{
		Kill();
	}

	public virtual void HitExplosion()
	{
		Kill();
	}

	protected virtual void Kill()
	{
		if (isDestroyed)
			return;
		isDestroyed = true;
		if (secretaseType == 1)
			PlayerPrefs.SetInt("betaDestroyed", PlayerPrefs.GetInt("betaDestroyed", 0) + 1);
		else if (secretaseType == 3)
			PlayerPrefs.SetInt("gammaDestroyed", PlayerPrefs.GetInt("gammaDestroyed", 0) + 1);
		Network.Destroy(gameObject);
	}
}
