/*
 * Drives a networked strand of three parts. Gamma, alpha and beta are chained by fixed joints,
 * with gamma held kinematic. Static lists track registered strands and per-part target queues, and
 * static counters tally strands removed after an alpha cut or after alpha lingers at the plaque
 * center. Cutting both gamma and beta, through CutTarget or through received network state,
 * activates alpha, which then steers under physics toward the plaque center and uses the
 * pathfinder while far away. The writing side of OnSerializeNetworkView sends alpha's pose and the
 * cut flags, and receivers follow that pose through UpdateNetwork and Move.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class fjAPPStrand : MonoBehaviour
{
	/// <summary>
	/// Next id that AddStrand hands out; ResetStrands sets it back to 0.
	/// </summary>
	[NonSerialized]
	public static int strandId;

	/// <summary>
	/// Counts strands removed after alpha stayed within 500 units of the plaque center for more
	/// than 7 seconds.
	/// </summary>
	[NonSerialized]
	public static int dangerStrand;

	/// <summary>
	/// Counts strands removed by cutting alpha through CutTarget.
	/// </summary>
	[NonSerialized]
	public static int safeStrand;

	/// <summary>
	/// Alpha's steering goal; Awake and each non-network LateUpdate set it to the plaque center.
	/// </summary>
	protected Transform targetTransform;

	protected Vector3 lastTarget;

	public int id;

	public fjSecretasePathfinder secretasePathFinder;

	public bool isPathFinding;

	/// <summary>
	/// minScale and maxScale bound the random myScale picked in Awake, 10 to 15 by default.
	/// </summary>
	public float minScale;

	public float maxScale;

	public GameObject gammaExplosion;

	public GameObject alphaExplosion;

	public GameObject betaExplosion;

	protected GameObject gammaPart;

	protected GameObject alphaPart;

	protected GameObject betaPart;

	protected Rigidbody gammaBody;

	protected Rigidbody alphaBody;

	protected Rigidbody betaBody;

	public Transform gammaTarget;

	public Transform alphaTarget;

	public Transform betaTarget;

	/// <summary>
	/// Each cut flag is set once by its matching Destroy method, is never cleared in this class,
	/// and is sent over the network.
	/// </summary>
	public bool betaCut;

	public bool gammaCut;

	public bool alphaCut;

	/// <summary>
	/// Set once alpha comes within 3200 units of the center; from then on the pathfinder target is
	/// no longer followed.
	/// </summary>
	protected bool findCenter;

	protected Transform plaqueCenter;

	protected bool hasTarget;

	/// <summary>
	/// Per-part queues of strands available as targets; GetNextTargetStrand takes from the front.
	/// </summary>
	[NonSerialized]
	public static List<fjAPPStrand> alphaTargets = new List<fjAPPStrand>();

	[NonSerialized]
	public static List<fjAPPStrand> betaTargets = new List<fjAPPStrand>();

	[NonSerialized]
	public static List<fjAPPStrand> gammaTargets = new List<fjAPPStrand>();

	/// <summary>
	/// Registered strands; only the server adds to this list.
	/// </summary>
	[NonSerialized]
	public static List<fjAPPStrand> strands = new List<fjAPPStrand>();

	/// <summary>
	/// True only after gamma and beta are both cut while alpha is not; FixedUpdate and LateUpdate
	/// do nothing until then.
	/// </summary>
	protected bool alphaIsActivated;

	public float fSpeed;

	/// <summary>
	/// Set when network state is received; from then on this copy follows the sent pose instead of
	/// flying itself.
	/// </summary>
	public bool hasNetworkTarget;

	public Vector3 targetLoc;

	public Quaternion targetRot;

	public float myScale;

	/// <summary>
	/// atDestination and destinationTime record the first frame alpha came within 500 units, which
	/// starts the 7-second timer.
	/// </summary>
	protected bool atDestination;

	protected float destinationTime;

	/// <summary>
	/// Position handed back to the scatter pool when this strand is removed.
	/// </summary>
	public Vector3 replaceLoc;

	public fjScatterObjects scatter;

	public bool destroyed;

	public fjAPPStrand()
	{
		minScale = 10f;
		maxScale = 15f;
		myScale = 1f;
	}

	public static void AddStrand(fjAPPStrand strand)
	{
		// Ids keep growing from strandId and are not reused until ResetStrands.
		strand.id = fjAPPStrand.strandId;
		fjAPPStrand.strandId++;
		fjAPPStrand.strands.Add(strand);
	}

	public static int GetTotalStrands()
	{
		return fjAPPStrand.strands.Count;
	}

	public static void RemoveStrand(int strandId)
	{
		// The whole list is scanned, so a repeated id removes its last match; an unknown id leaves
		// the list unchanged, and null entries are skipped.
		int index = -1;
		for (int i = 0; i < fjAPPStrand.strands.Count; i++)
		{
			if (fjAPPStrand.strands[i] != null && fjAPPStrand.strands[i].id == strandId)
			{
				index = i;
			}
		}
		if (index >= 0)
		{
			fjAPPStrand.strands.RemoveAt(index);
		}
	}

	public static void ResetStrands()
	{
		fjAPPStrand.strandId = 0;
		// Fresh lists replace the old ones instead of clearing them.
		fjAPPStrand.alphaTargets = new List<fjAPPStrand>();
		fjAPPStrand.betaTargets = new List<fjAPPStrand>();
		fjAPPStrand.gammaTargets = new List<fjAPPStrand>();
		fjAPPStrand.strands = new List<fjAPPStrand>();
		fjAPPStrand.dangerStrand = 0;
		fjAPPStrand.safeStrand = 0;
	}

	public static void AddTargets(fjAPPStrand strand)
	{
		// A strand joins all three queues, so it can be handed out once per part type.
		alphaTargets.Add(strand);
		betaTargets.Add(strand);
		gammaTargets.Add(strand);
	}

	/// <summary>
	/// Type 1 reads the beta queue, 2 the alpha queue and 3 the gamma queue; any other value
	/// returns null. Destroyed Unity objects compare equal to null, so each queue is compacted
	/// first: index advances only past kept entries, and total is read before any removal so each
	/// original entry is checked once. For example, [A, null, B] becomes [A, B], A is returned and
	/// [B] remains; an empty queue returns null.
	/// </summary>
	public static fjAPPStrand GetNextTargetStrand(int _type)
	{
		fjAPPStrand strand;
		int total;
		int i;
		int index;
		switch (_type)
		{
			case 1:
			{
				total = betaTargets.Count;
				index = 0;
				i = 0;
				for (; i < total; i++)
				{
					if (betaTargets[index] == null)
					{
						betaTargets.RemoveAt(index);
					}
					else
					{
						index++;
					}
				}
				if (betaTargets.Count <= 0)
				{
					return null;
				}
				strand = betaTargets[0];
				betaTargets.RemoveAt(0);
				return strand;
			}
			case 2:
			{
				total = alphaTargets.Count;
				index = 0;
				i = 0;
				for (; i < total; i++)
				{
					if (alphaTargets[index] == null)
					{
						alphaTargets.RemoveAt(index);
					}
					else
					{
						index++;
					}
				}
				if (alphaTargets.Count <= 0)
				{
					return null;
				}
				strand = alphaTargets[0];
				alphaTargets.RemoveAt(0);
				return strand;
			}
			case 3:
			{
				total = gammaTargets.Count;
				index = 0;
				i = 0;
				for (; i < total; i++)
				{
					if (gammaTargets[index] == null)
					{
						gammaTargets.RemoveAt(index);
					}
					else
					{
						index++;
					}
				}
				if (gammaTargets.Count <= 0)
				{
					return null;
				}
				strand = gammaTargets[0];
				gammaTargets.RemoveAt(0);
				return strand;
			}
			default:
			{
				return null;
			}
		}
	}

	public void Awake()
	{
		// Each part is the parent of its target transform; if the scene has no object named
		// plack_PRE, the transform access throws.
		gammaPart = gammaTarget.parent.gameObject;
		alphaPart = alphaTarget.parent.gameObject;
		betaPart = betaTarget.parent.gameObject;
		plaqueCenter = GameObject.Find("plack_PRE").transform;
		targetTransform = plaqueCenter;
		destroyed = false;
		myScale = UnityEngine.Random.Range(minScale, maxScale);
	}

	public System.Collections.IEnumerator Start()
	{
		// Awake has already filled the part references that SetUpJoints reads.
		SetUpJoints();
		// Only the server registers the strand and finds the pathfinder, so on clients the static
		// lists and secretasePathFinder stay empty.
		if (Network.isServer)
		{
			secretasePathFinder = gameObject.GetComponentInChildren<fjSecretasePathfinder>();
			fjAPPStrand.AddStrand(gameObject.GetComponent<fjAPPStrand>());
			fjAPPStrand.AddTargets(gameObject.GetComponent<fjAPPStrand>());
		}
		yield return new WaitForEndOfFrame();
		yield break;
	}

	/// <summary>
	/// Builds a chain in which gamma is a kinematic anchor, alpha is welded to gamma and beta is
	/// welded to alpha.
	/// </summary>
	public virtual void SetUpJoints()
	{
		gammaBody = gammaPart.GetComponent<Rigidbody>();
		alphaBody = alphaPart.GetComponent<Rigidbody>();
		betaBody = betaPart.GetComponent<Rigidbody>();
		gammaBody.isKinematic = true;
		alphaBody.isKinematic = false;
		FixedJoint alphaJump = alphaPart.AddComponent<FixedJoint>();
		alphaJump.connectedBody = gammaBody;
		betaBody.isKinematic = false;
		FixedJoint betaJump = betaPart.AddComponent<FixedJoint>();
		betaJump.connectedBody = alphaBody;
	}

	public virtual Transform GetTarget(int _type)
	{
		// Clamps the type to the range 1 to 3: 0 or less becomes 1 (beta) and anything above 3
		// becomes 3 (gamma), so the default branch is not reached.
		_type = ((_type >= 1) ? ((!(_type <= 3)) ? 3 : _type) : 1);
		switch (_type)
		{
			case 1:
			{
				return betaTarget;
			}
			case 2:
			{
				return alphaTarget;
			}
			case 3:
			{
				return gammaTarget;
			}
			default:
			{
				return null;
			}
		}
	}

	public virtual void FixedUpdate()
	{
		if (destroyed) return;
		if (!alphaIsActivated) return;
		if (hasNetworkTarget)
		{
			UpdateNetwork();
		}
		else
		{
			UpdateFlight();
			CheckHeight();
		}
	}

	public virtual void CheckHeight()
	{
		if (destroyed) return;
		// Alpha more than 9000 units from the world origin is removed the same way as a cut
		// strand, but neither counter changes.
		if (alphaBody.transform.position.magnitude > 9000)
		{
			DestroyAlpha();
			scatter.replaceLoc(replaceLoc);
			RemoveStrand(id);
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
			Network.Destroy(GetComponent<NetworkView>().viewID);
			destroyed = true;
		}
	}

	public virtual void CutTarget(int _type)
	{
		// Same clamp as in GetTarget; for example, 7 becomes 3 and cuts gamma.
		_type = ((_type >= 1) ? ((!(_type <= 3)) ? 3 : _type) : 1);
		NetworkViewID cutTarget = Network.AllocateViewID();
		switch (_type)
		{
			case 1:
			{
				DestroyBeta();
				break;
			}
			case 2:
			{
				// Cutting alpha ends the strand: its spot returns to the scatter pool, it leaves
				// the registry, and its buffered RPCs and network object are destroyed.
				DestroyAlpha();
				safeStrand++;
				scatter.replaceLoc(replaceLoc);
				RemoveStrand(id);
				Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
				Network.Destroy(GetComponent<NetworkView>().viewID);
				destroyed = true;
				break;
			}
			case 3:
			{
				DestroyGamma();
				break;
			}
		}
		// Activation is recomputed after every cut, so cutting the second of gamma and beta
		// activates alpha.
		UpdateStrandState();
	}

	public virtual void DestroyBeta()
	{
		if (betaCut) 
		{
			return;
		}
		// Re-fetches the part from its target's parent if the stored reference has become null.
		if (!betaPart && betaTarget.parent)
		{
			betaPart = betaTarget.parent.gameObject;
		}
		if (betaPart && betaExplosion)
		{
			GameObject go = UnityEngine.Object.Instantiate(betaExplosion, betaPart.transform.position, betaPart.transform.rotation) as GameObject;
			go.transform.parent = betaPart.transform.parent;
			go.transform.localScale = betaPart.transform.localScale;
		}
		// The explosion copy has already taken the part's position, rotation, parent and scale
		// before the part is hidden.
		betaPart.SetActive(false);
		betaCut = true;
	}

	public virtual void DestroyGamma()
	{
		if (gammaCut) 
		{
			return;
		}
		if (!gammaPart && gammaTarget.parent)
		{
			gammaPart = gammaTarget.parent.gameObject;
		}
		if (gammaPart && gammaExplosion)
		{
			GameObject go = UnityEngine.Object.Instantiate(gammaExplosion, gammaPart.transform.position, gammaPart.transform.rotation) as GameObject;
			go.transform.parent = gammaPart.transform.parent;
			go.transform.localScale = gammaPart.transform.localScale;
		}
		gammaPart.SetActive(false);
		gammaCut = true;
	}

	/// <summary>
	/// Unlike beta and gamma, the alpha part is not deactivated here; its callers destroy the whole
	/// network object afterward.
	/// </summary>
	public virtual void DestroyAlpha()
	{
		if (alphaCut) 
		{
			return;
		}
		if (!alphaPart && alphaTarget.parent)
		{
			alphaPart = alphaTarget.parent.gameObject;
		}
		if (alphaPart && alphaExplosion)
		{
			GameObject go = UnityEngine.Object.Instantiate(alphaExplosion, alphaPart.transform.position, alphaPart.transform.rotation) as GameObject;
			go.transform.parent = alphaPart.transform.parent;
			go.transform.localScale = alphaPart.transform.localScale;
		}
		alphaCut = true;
	}

	public virtual void UpdateStrandState()
	{
		// Part references are refreshed from the target parents before the cut flags are read.
		gammaPart = gammaTarget.parent.gameObject;
		alphaPart = alphaTarget.parent.gameObject;
		betaPart = betaTarget.parent.gameObject;
		// alphaCut takes priority: once alpha is cut, it stays inactive whatever the other flags
		// say.
		if (alphaCut)
		{
			alphaIsActivated = false;
		}
		else if (gammaCut && betaCut)
		{
			Debug.Log("activate alpha");
			alphaIsActivated = true;
		}
	}

	/// <summary>
	/// Picks alpha's navigation mode by distance to the plaque center. Within 3200 units it locks
	/// onto the center and stops pathfinding. Beyond 5000, while the center is not yet locked, it
	/// asks the pathfinder for a route and sets hasTarget when the path is valid. Between those two
	/// distances the mode stays unchanged.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (!alphaIsActivated) return;

		if (hasNetworkTarget)
		{
			// Receivers move the parts kinematically so physics does not fight the received poses.
			gammaBody.isKinematic = true;
			alphaBody.isKinematic = true;
		}else{
			targetTransform = plaqueCenter;
			
			var targetAng = Vector3.Angle(alphaBody.position.normalized,targetTransform.position.normalized);
			if(isPathFinding && !findCenter){
				var dist = 15;
				var totalDist = 3200;

				if(Vector3.Distance(alphaBody.position,targetTransform.position) <= totalDist){
					findCenter = true;
					isPathFinding = false;
				}
			}else{
				var distance = Vector3.Distance(alphaBody.position,targetTransform.position);
				if(distance <= 3200){

					findCenter = true;
					isPathFinding = false;
				}

				if(distance > 5000 ){
					if(!findCenter){
						isPathFinding = true;
						secretasePathFinder.SetNewTarget(targetTransform);
						if(secretasePathFinder.CheckValidPath()) hasTarget = true;
					}
				}
				// Within 500 units, the first frame starts the timer, and after 7 seconds the
				// strand counts as dangerous and is removed. atDestination is not reset here, so
				// leaving and coming back does not restart the timer.
				if(distance < 500 ){
					if(!atDestination){
						destinationTime = Time.time;
						atDestination = true;
					}
					if((!destroyed) && ((Time.time - destinationTime) > 7)){
						dangerStrand++;
						scatter.replaceLoc(replaceLoc);
						RemoveStrand(id);
						Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
						Network.Destroy(GetComponent<NetworkView>().viewID);
						destroyed = true;
					}
				}
			}

		}
	}

	public virtual void UpdateNetwork()
	{
		// The difference from alpha's current pose to the received pose, which Move applies in a
		// single step.
		Vector3 networkDeltaPosition = -alphaBody.position + targetLoc;
		Quaternion networkDeltaRotation = Quaternion.Inverse(alphaBody.rotation) * targetRot;
		Move(networkDeltaPosition, networkDeltaRotation);
	}

	public virtual void UpdateFlight()
	{
		float mult = 0.8f;
		float perpen = mult;
		float topSpeed = 90f;
		Vector3 toTar;
		if(isPathFinding && !findCenter){
			// While pathfinding, alpha aims at the pathfinder's current point instead of the
			// center.
			toTar = -alphaPart.transform.position+secretasePathFinder.GetTargetPosition();
			Debug.DrawLine(alphaPart.transform.position,alphaPart.transform.position+toTar,Color.green);

			Debug.DrawLine(alphaPart.transform.position,targetTransform.position,Color.red);
		}else{
			toTar = -alphaPart.transform.position+targetTransform.position;
			Debug.DrawLine(alphaPart.transform.position,alphaPart.transform.position+toTar,Color.blue);
		}

		// Torque acts about the axis perpendicular to alpha's heading and the target direction and
		// is scaled by the angle in degrees, so a larger misalignment turns harder.
		float ang = Vector3.Angle(alphaPart.transform.forward, toTar);
		Vector3 rotatePerpendicular = Vector3.Cross(alphaPart.transform.forward, toTar);
		alphaBody.AddTorque(rotatePerpendicular*ang*perpen);

		// Target speed falls linearly with heading error and reaches 0 at 60 degrees; at 30
		// degrees it is 90*(1-0.5)=45. The Lerp then eases fSpeed toward that value.
		float fSpeedNew = topSpeed * (1-(ang/180f)*3f);
		fSpeedNew = fSpeedNew>=0 ? fSpeedNew : 0;
		fSpeed = Mathf.Lerp(fSpeed,fSpeedNew,Time.deltaTime*6f);

		// Kept between 0.1 and 1; at a distance of 70 or less it is 0.1.
		float driveMult = 0.1f + 0.9f*(toTar.magnitude-70f);
		driveMult = Mathf.Clamp(driveMult, 0.1f, 1f);
		// Multiplying by mass makes alpha's acceleration independent of its mass.
		alphaBody.AddForce(alphaBody.transform.forward*fSpeed*alphaBody.mass*driveMult);
	}

	/// <summary>
	/// A kinematic body is moved directly by the delta; a dynamic body gets the velocity that
	/// covers the delta in one physics step, so a 2-unit delta with a deltaTime of 0.02 gives 100
	/// units per second.
	/// </summary>
	public virtual void Move(Vector3 deltaPosition, Quaternion deltaRotation)
	{
		Vector3 newVelocity = deltaPosition;
		if (alphaBody.isKinematic)
		{
			alphaPart.transform.position = alphaPart.transform.position + newVelocity;
			alphaPart.transform.rotation = alphaPart.transform.rotation * deltaRotation;
		}
		else
		{
			alphaBody.velocity = newVelocity/Time.deltaTime;
		}
	}

	public virtual void SetNetworklocation(Vector3 loc, Quaternion rot)
	{
		hasNetworkTarget = true;
		targetLoc = loc;
		targetRot = rot;
	}

	/// <summary>
	/// Writing and reading must serialize the same fields in the same order: position, rotation,
	/// then the alpha, gamma and beta cut flags. The writer sends nothing when alphaBody is
	/// missing. The reader applies a gamma or beta cut when its flag differs and stores the pose;
	/// the alpha flag is read but not acted on here.
	/// </summary>
	public virtual void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Vector3 pos = default(Vector3);
		Quaternion rot = default(Quaternion);
		Vector3 scale = default(Vector3);
		float myScale = 0f;
		bool alphaCutTemp = false;
		bool gammaCutTemp = false;
		bool betaCutTemp = false;
		if (stream.isWriting)
		{
			if (alphaBody)
			{
				myScale = this.myScale;
				pos = alphaBody.position;
				rot = alphaBody.rotation;
				scale = transform.localScale;
				alphaCutTemp = alphaCut;
				gammaCutTemp = gammaCut;
				betaCutTemp = betaCut;
				stream.Serialize(ref pos);
				stream.Serialize(ref rot);
				stream.Serialize(ref alphaCutTemp);
				stream.Serialize(ref gammaCutTemp);
				stream.Serialize(ref betaCutTemp);
				myScale = this.myScale;
			}
		}
		else
		{
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			stream.Serialize(ref alphaCutTemp);
			stream.Serialize(ref gammaCutTemp);
			stream.Serialize(ref betaCutTemp);
			if (gammaCutTemp != this.gammaCut)
			{
				DestroyGamma();
				UpdateStrandState();
			}
			if (betaCutTemp != this.betaCut)
			{
				DestroyBeta();
				UpdateStrandState();
			}
			SetNetworklocation(pos, rot);
		}
	}
}
