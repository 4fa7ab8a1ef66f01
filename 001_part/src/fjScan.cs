/*
 * Static helpers for spatial and tag-based queries over characters. They snap a transform to
 * walkable ground by raycast, classify GameObjects by tag or name and resolve their fjFrogData,
 * find the nearest tagged target inside a range and view cone, strip physics joints, and make
 * random directions. Unlike fjFrogManager's registry, the player and nearest-target searches scan
 * the scene by tag on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class fjScan
{
	[NonSerialized]
	public static Vector3 worldup = new Vector3(0, 1, 0);
	/// <summary>
	/// Depth below the hit surface, along its normal, at which LockToWalkableFloor places a
	/// transform.
	/// </summary>
	[NonSerialized]
	public static float floorOffset = 0.025f;
	
	public fjScan()
	{
	}
	
	/// <summary>
	/// Builds one raycast mask by OR-ing the bit of each named layer; for example, a layer at index
	/// 8 contributes 1&lt;&lt;8 = 256.
	/// </summary>
	public static int GetWalkableLayers()
	{
		return 1 << LayerMask.NameToLayer("Terrain") | 1 << LayerMask.NameToLayer("Building") | 1 << LayerMask.NameToLayer("BuildingDetailed") | 1 << LayerMask.NameToLayer("PixelWorld") | 1 << LayerMask.NameToLayer("BuildingNoCamera") | 1 << LayerMask.NameToLayer("MovableMedium") | 1 << LayerMask.NameToLayer("MovableLarge");
	}
	
	/// <summary>
	/// Casts straight down (-worldup) from the transform's own position against the walkable mask.
	/// </summary>
	public static bool LockToWalkableFloor(Transform t, float nearestDistance)
	{
		int layerMask = GetWalkableLayers();
		return LockToWalkableFloor(t.position, t, nearestDistance, layerMask, -worldup);
	}
	
	/// <summary>
	/// Ray length is unbounded, so the first hit on layerMask along castRay is taken; the transform
	/// moves only if that hit is no farther than nearestDistance, and equal counts. Example: a hit
	/// at 0.4 with nearestDistance 0.5 snaps the transform 0.025 beneath the surface, while a hit
	/// at 0.6 only logs and returns false.
	/// </summary>
	public static bool LockToWalkableFloor(Vector3 pos, Transform t, float nearestDistance, int layerMask, Vector3 castRay)
	{
		RaycastHit hit = new RaycastHit();
		Ray ray = new Ray(pos, castRay);
		int layerMask2 = GetWalkableLayers();
		bool locked;
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
		{
			if (!(hit.distance > nearestDistance))
			{
				t.position = hit.point - hit.normal * floorOffset;
				locked = true;
			}
			else
			{
				Debug.Log("distance " + hit.distance);
				locked = false;
			}
		}
		else
		{
			locked = false;
		}
		return locked;
	}
	
	public static int GetActivePlayers()
	{
		List<fjFrogData> playerFrogs = GetPlayerFrogs();
		int activePlayers = 0;
		IEnumerator enefrogIterator = UnityRuntimeServices.GetEnumerator(playerFrogs);
		fjFrogData enefrog;
		while (enefrogIterator.MoveNext())
		{
			enefrog = (fjFrogData)RuntimeServices.Coerce(enefrogIterator.Current, typeof(fjFrogData));
			if (enefrog.frogStarted && enefrog.cameraEnabled)
			{
				activePlayers++;
			}
		}
		return activePlayers;
	}
	
	/// <summary>
	/// Keeps Player-tagged objects whose fjFrogData reports isFrog() and is not an NPC; a new list
	/// is built each call.
	/// </summary>
	public static List<fjFrogData> GetPlayerFrogs()
	{
		List<fjFrogData> frogData = new List<fjFrogData>();
		GameObject[] allFrogs = GameObject.FindGameObjectsWithTag("Player");
		int idx = 0;
		GameObject[] goArray = allFrogs;
		int goCount = goArray.Length;
		fjFrogData erInstance;
		for (; idx < goCount; idx++)
		{
			GameObject go = goArray[idx];
			erInstance = go.GetComponent<fjFrogData>();
			if (erInstance != null && erInstance.isFrog() && !erInstance.isNPC)
			{
				frogData.Add(erInstance);
			}
		}
		return frogData;
	}
	
	/// <summary>
	/// Controller tags resolve through fjCharacterRagdollFrog and limb tags through
	/// fjRagdollLimbUnit; if that component is absent, the check falls through to the name test. A
	/// CharacterBumper name uses fjCharacterBumper, and anything else yields null.
	/// </summary>
	public static fjFrogData GetFrogData(GameObject go)
	{
		fjFrogData frogData = null;
		if (go.tag == "PlayerController" || go.tag == "NPCController")
		{
			fjCharacterRagdollFrog c = go.GetComponent<fjCharacterRagdollFrog>();
			if (c != null)
			{
				return c.GetFrogData();
			}
		}
		if (go.tag == "PlayerLimb" || go.tag == "NPCLimb")
		{
			fjRagdollLimbUnit rl = go.GetComponent<fjRagdollLimbUnit>();
			if (rl != null)
			{
				return rl.GetFrogData();
			}
		}
		if (go.name == "CharacterBumper")
		{
			fjCharacterBumper b = go.GetComponent<fjCharacterBumper>();
			frogData = b.GetFrogData();
		}
		else
		{
			frogData = null;
		}
		return frogData;
	}
	
	public static bool IsPlayerFrog(GameObject go)
	{
		bool isPlayer = false;
		if (go.tag == "PlayerController" || go.tag == "PlayerLimb")
		{
			isPlayer = true;
		}
		return isPlayer;
	}
	
	public static bool IsNPCFrog(GameObject go)
	{
		bool isNPC = false;
		if (go.tag == "NPCController" || go.tag == "NPCLimb")
		{
			isNPC = true;
		}
		return isNPC;
	}
	
	/// <summary>
	/// A CharacterBumper counts as a frog here, while IsPlayerFrog and IsNPCFrog both reject it.
	/// </summary>
	public static bool IsFrog(GameObject go)
	{
		bool isFrog = false;
		if (go.tag == "PlayerController" || go.tag == "PlayerLimb" || go.tag == "NPCController" || go.tag == "NPCLimb" || go.name == "CharacterBumper")
		{
			isFrog = true;
		}
		return isFrog;
	}
	
	/// <summary>
	/// The NPC wins when it is in range and the player is not, or when it is strictly closer; on a
	/// tie the player result is returned.
	/// </summary>
	public static TrackPlayer GetNearestFrog(Transform t, float trackDistance, float ang)
	{
		TrackPlayer p = GetNearestPlayer(t, trackDistance, ang);
		TrackPlayer n = GetNearestNPC(t, trackDistance, ang);
		// Both distances are squared magnitudes, which order the same as true distances.
		if (n.inRange && (!p.inRange || n.distance < p.distance))
		{
			return n;
		}
		else
		{
			return p;
		}
	}
	
	public static TrackPlayer GetNearestPlayer(Transform t, float trackDistance, float ang)
	{
		return GetNearestTaggedFrog(t, trackDistance, "PlayerController", ang);
	}
	
	public static TrackPlayer GetNearestNPC(Transform t, float trackDistance, float ang)
	{
		return GetNearestTaggedFrog(t, trackDistance, "NPCController", ang);
	}
	
	/// <summary>
	/// Without an angle the cone is 90 degrees, so only targets strictly in t's forward half-space
	/// pass the cone test.
	/// </summary>
	public static TrackPlayer GetNearestPlayer(Transform t, float trackDistance)
	{
		return GetNearestTaggedFrog(t, trackDistance, "PlayerController", 90);
	}
	
	public static TrackPlayer GetNearestNPC(Transform t, float trackDistance)
	{
		return GetNearestTaggedFrog(t, trackDistance, "NPCController", 90);
	}
	
	/// <summary>
	/// Returns a fresh TrackPlayer; with no accepted target, inRange stays false and target stays
	/// null. angle holds Vector3.Angle's unsigned degrees from t.forward, in the range 0 to 180.
	/// </summary>
	public static TrackPlayer GetNearestTaggedFrog(Transform t, float trackDistance, string tagString, float ang)
	{
		TrackPlayer tp = new TrackPlayer();
		GameObject[] targetList = null;
		targetList = GameObject.FindGameObjectsWithTag(tagString);
		GameObject nearestPlayer = null;
		float nearestDistance = trackDistance * trackDistance;
		Vector3 tPos = t.position;
		Vector3 tFwd = t.forward;
		// Squared close-range radius: a target nearer than this is accepted even outside the cone
		// or beyond the current nearest, and each such acceptance shrinks it.
		float vsqr = 20f;
		if (targetList.Length >= 1)
		{
			int idx = 0;
			GameObject[] targets = targetList;
			int targetCount = targets.Length;
			for (; idx < targetCount; idx++)
			{
				GameObject tl = targets[idx];
				// Skips the searcher itself when it carries the searched tag.
				if (t == tl.transform)
				{
					continue;
				}
				Vector3 pPos = tl.transform.position;
				Vector3 vHolder = -t.position + pPos;
				float vMag = vHolder.sqrMagnitude;
				float eAng = Vector3.Angle(tFwd, vHolder);
				// A target is skipped only when it fails the range-or-cone test and also lies
				// outside vsqr. Example: trackDistance 10 gives 100; A at 50 and 30 degrees is
				// taken; B at 16 and 150 degrees is taken via vsqr, which becomes 16; C at 30 and
				// 10 degrees is skipped because 30 is not below 16.
				if ((vMag >= nearestDistance || eAng >= ang || eAng <= -ang) && vMag >= vsqr)
				{
					continue;
				}
				nearestPlayer = tl;
				tp.distance = vMag;
				tp.inRange = true;
				tp.target = tl.transform;
				tp.angle = eAng;
				nearestDistance = vMag;
				if (!(nearestDistance >= vsqr))
				{
					vsqr = nearestDistance;
				}
			}
		}
		return tp;
	}
	
	/// <summary>
	/// Destroys every fixed, spring, hinge and configurable joint that GetComponentsInChildren
	/// finds on go; fCount only numbers the log lines and restarts at 1 for each joint type.
	/// </summary>
	public static void RemoveAllJoints(GameObject go)
	{
		FixedJoint[] fj = go.GetComponentsInChildren<FixedJoint>();
		int fCount = 1;
		int fIdx = 0;
		FixedJoint[] fixedJoints = fj;
		int fLen = fixedJoints.Length;
		for (; fIdx < fLen; fIdx++)
		{
			FixedJoint f = fixedJoints[fIdx];
			if (f != null)
			{
				// Destroy takes effect after the current frame's update, so zero break limits let
				// any load break the joint in a physics step that runs before then.
				f.breakTorque = 0;
				f.breakForce = 0;
				UnityEngine.Object.Destroy(f);
				fCount++;
			}
		}
		SpringJoint[] sj = go.GetComponentsInChildren<SpringJoint>();
		fCount = 1;
		int sIdx = 0;
		SpringJoint[] springJoints = sj;
		int sLen = springJoints.Length;
		for (; sIdx < sLen; sIdx++)
		{
			SpringJoint s = springJoints[sIdx];
			if (s != null)
			{
				s.breakTorque = 0;
				s.breakForce = 0;
				UnityEngine.Object.Destroy(s);
				Debug.Log("remove sjoint " + fCount);
				fCount++;
			}
		}
		HingeJoint[] hj = go.GetComponentsInChildren<HingeJoint>();
		fCount = 1;
		int hIdx = 0;
		HingeJoint[] hingeJoints = hj;
		int hLen = hingeJoints.Length;
		for (; hIdx < hLen; hIdx++)
		{
			HingeJoint h = hingeJoints[hIdx];
			if (h != null)
			{
				h.breakTorque = 0;
				h.breakForce = 0;
				UnityEngine.Object.Destroy(h);
				Debug.Log("remove h joint " + fCount);
				fCount++;
			}
		}
		ConfigurableJoint[] cj = go.GetComponentsInChildren<ConfigurableJoint>();
		fCount = 1;
		int cIdx = 0;
		ConfigurableJoint[] configurableJoints = cj;
		int cLen = configurableJoints.Length;
		for (; cIdx < cLen; cIdx++)
		{
			ConfigurableJoint c = configurableJoints[cIdx];
			if (c != null)
			{
				c.breakTorque = 0;
				c.breakForce = 0;
				UnityEngine.Object.Destroy(c);
				Debug.Log("remove c joint " + fCount);
				fCount++;
			}
		}
	}
	
	/// <summary>
	/// Rotates +X by random angles about Y, Z and X; rotations keep length, so the result is a unit
	/// vector.
	/// </summary>
	public static Vector3 RandomUnitVector()
	{
		Vector3 u = new Vector3(1, 0, 0);
		Quaternion q = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), new Vector3(0, 1, 0));
		Quaternion q2 = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), new Vector3(0, 0, 1));
		Quaternion q3 = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), new Vector3(1, 0, 0));
		return q * q2 * q3 * u;
	}
}
