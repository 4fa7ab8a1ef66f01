/*
 * Keeps a scene-wide registry of fjFrogData, reached through a lazily found or created singleton.
 * AddFrog stamps each entry with an increasing id and files it by player/NPC and by pig/frog;
 * RemoveFrog strips that id from all four lists and queues non-NPCs as dead players. Range queries
 * walk these lists and skip killed or unstarted entries. FixedUpdate polls each dead player's
 * action button to respawn it, and calls DeleteFrogData once ten seconds pass without a press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class fjFrogManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton; GetInstance refills it on first use or once the cached component is
	/// destroyed, since Unity's overloaded bool treats a destroyed object as false.
	/// </summary>
	[NonSerialized]
	public static fjFrogManager instance;
	/// <summary>
	/// Next id handed out by AddFrog; it starts at 0 and only grows, so ids are not reused after
	/// RemoveFrog.
	/// </summary>
	protected int nextId;
	protected List<fjFrogData> playerFrogs;
	protected List<fjFrogData> NPCFrogs;
	protected List<fjFrogData> frogs;
	protected List<fjFrogData> pigs;
	protected List<fjFrogData> deadPlayers;
	protected List<fjFrogData> deadNPCs;
	public bool canKillPlayers;
	
	public fjFrogManager() 
	{
		this.playerFrogs = new List<fjFrogData>();
		this.NPCFrogs = new List<fjFrogData>();
		this.frogs = new List<fjFrogData>();
		this.pigs = new List<fjFrogData>();
		this.deadPlayers = new List<fjFrogData>();
		this.deadNPCs = new List<fjFrogData>();
		this.canKillPlayers = true;
	}
	
	/// <summary>
	/// Lookup order: cached field, any fjFrogManager in the scene, then a GameObject named
	/// _fjFrogManager (created if absent) with the component fetched or added.
	/// </summary>
	public static fjFrogManager GetInstance()
	{
		if (!instance)
		{
			instance = (fjFrogManager)UnityEngine.Object.FindObjectOfType(typeof(fjFrogManager));
			if (!instance)
			{
				GameObject gameManager = GameObject.Find("_fjFrogManager");
				if (gameManager == null)
				{
					gameManager = new GameObject("_fjFrogManager");
				}
				instance = (fjFrogManager)gameManager.GetComponent(typeof(fjFrogManager));
				if (!instance)
				{
					instance = (fjFrogManager)gameManager.AddComponent(typeof(fjFrogManager));
				}
			}
		}
		return instance;
	}
	
	public virtual void AddFrog(fjFrogData fData)
	{
		// Unity null check: a missing or destroyed component is ignored and no id is consumed.
		if (!fData)
		{
			return;
		}
		fData.frogId = this.nextId;
		if (fData.isNPC)
		{
			this.NPCFrogs.Add(fData);
		}
		else
		{
			this.playerFrogs.Add(fData);
		}
		// Each entry lands in one of playerFrogs/NPCFrogs and one of pigs/frogs. Example: an NPC
		// loaded from pigs/PigSystem goes to NPCFrogs and pigs, and three calls give ids 0, 1, 2.
		if (fData.loadSystem == "pigs/PigSystem")
		{
			this.pigs.Add(fData);
		}
		else
		{
			this.frogs.Add(fData);
		}
		this.nextId++;
	}
	
	public virtual void RemoveFrog(fjFrogData fData)
	{
		// Each list is scanned by frogId with read index c and counter i bounded by the list's
		// starting count. RemoveAt shifts the next element into slot c, so c advances only on a
		// miss and every match is removed. Example: removing 3 from [3,5,3] gives [5,3], skips 5,
		// then gives [5].
		int limit = this.playerFrogs.Count;
		int c = 0;
		int i = 0;
		
		limit = this.playerFrogs.Count;
		c = 0;
		i = 0;
		while (i < limit)
		{
			if (this.playerFrogs[c].frogId == fData.frogId)
			{
				this.playerFrogs.RemoveAt(c);
			}
			else
			{
				c++;
			}
			i++;
		}
		limit = this.NPCFrogs.Count;
		c = 0;
		i = 0;
		while (i < limit)
		{
			if (this.NPCFrogs[c].frogId == fData.frogId)
			{
				this.NPCFrogs.RemoveAt(c);
			}
			else
			{
				c++;
			}
			i++;
		}
		limit = this.frogs.Count;
		c = 0;
		i = 0;
		while (i < limit)
		{
			if (this.frogs[c].frogId == fData.frogId)
			{
				this.frogs.RemoveAt(c);
			}
			else
			{
				c++;
			}
			i++;
		}
		limit = this.pigs.Count;
		c = 0;
		i = 0;
		while (i < limit)
		{
			if (this.pigs[c].frogId == fData.frogId)
			{
				this.pigs.RemoveAt(c);
			}
			else
			{
				c++;
			}
			i++;
		}
		// Non-NPC entries join deadPlayers even if no list held the id, so FixedUpdate will offer
		// them a respawn.
		if (!fData.isNPC)
		{
			this.deadPlayers.Add(fData);
		}
	}
	
	/// <summary>
	/// Distances are compared squared and strictly: with range 3, range2 is 9, so an NPC exactly 3
	/// units away is left out. Each call builds a new list.
	/// </summary>
	public virtual List<fjFrogData> GetNPCsInRange(Vector3 pos, float range)
	{
		List<fjFrogData> frogsInRange = new List<fjFrogData>();
		Vector3 fp = new Vector3();
		Vector3 vec = new Vector3();
		float range2 = range * range;
		IEnumerator enefrogIterator = UnityRuntimeServices.GetEnumerator(this.NPCFrogs);
		while (enefrogIterator.MoveNext())
		{
			fjFrogData enefrog = (fjFrogData)RuntimeServices.Coerce(enefrogIterator.Current, typeof(fjFrogData));
			if (!enefrog.HasBeenKilled() && enefrog.frogStarted)
			{
				fp = enefrog.GetLocation();

				vec = -pos + fp;
				if (vec.sqrMagnitude < range2)
				{
					frogsInRange.Add(enefrog);
				}
			}
		}
		return frogsInRange;
	}
	
	public virtual List<fjFrogData> GetPlayersInRange(Vector3 pos, float range)
	{
		List<fjFrogData> frogsInRange = new List<fjFrogData>();
		Vector3 fp = new Vector3();
		Vector3 vec = new Vector3();
		float range2 = range * range;
		IEnumerator enefrogIterator = UnityRuntimeServices.GetEnumerator(this.playerFrogs);
		while (enefrogIterator.MoveNext())
		{
			fjFrogData enefrog = (fjFrogData)RuntimeServices.Coerce(enefrogIterator.Current, typeof(fjFrogData));
			if (!enefrog.HasBeenKilled() && enefrog.frogStarted)
			{
				fp = enefrog.GetLocation();

				vec = -pos + fp;
				if (vec.sqrMagnitude < range2)
				{
					frogsInRange.Add(enefrog);
				}
			}
		}
		return frogsInRange;
	}
	
	/// <summary>
	/// All in-range pigs precede all in-range frogs in the result; because AddFrog files each entry
	/// in only one of the two lists, an entry appears once.
	/// </summary>
	public virtual List<fjFrogData> GetBodiesInRange(Vector3 pos, float range)
	{
		List<fjFrogData> bodies = new List<fjFrogData>();
		Vector3 fp = new Vector3();
		Vector3 vec = new Vector3();
		float range2 = range * range;
		IEnumerator pigIterator = UnityRuntimeServices.GetEnumerator(this.pigs);
		while (pigIterator.MoveNext())
		{
			fjFrogData pig = (fjFrogData)RuntimeServices.Coerce(pigIterator.Current, typeof(fjFrogData));
			if (!pig.HasBeenKilled() && pig.frogStarted)
			{
				fp = pig.GetLocation();

				vec = -pos + fp;
				if (vec.sqrMagnitude < range2)
				{
					bodies.Add(pig);
				}
			}
		}
		IEnumerator enefrogIterator = UnityRuntimeServices.GetEnumerator(this.frogs);
		while (enefrogIterator.MoveNext())
		{
			fjFrogData enefrog = (fjFrogData)RuntimeServices.Coerce(enefrogIterator.Current, typeof(fjFrogData));
			if (!enefrog.HasBeenKilled() && enefrog.frogStarted)
			{
				fp = enefrog.GetLocation();

				vec = -pos + fp;
				if (vec.sqrMagnitude < range2)
				{
					bodies.Add(enefrog);
				}
			}
		}
		return bodies;
	}
	
	public virtual void GetFrogsInRange(Vector3 pos, float range)
	{
	}
	
	public virtual void GetPigsInRange(Vector3 pos, float range)
	{
	}
	
	public virtual fjFrogData GetNearestBody(Transform t, float checkDistance, float ang)
	{
		List<fjFrogData> bodyFrogs = GetInstance().GetBodiesInRange(t.position, checkDistance);
		float nearestDistance = checkDistance;
		IEnumerator enefrogIterator = UnityRuntimeServices.GetEnumerator(bodyFrogs);
		fjFrogData enefrog;
		while (enefrogIterator.MoveNext())
		{
			enefrog = (fjFrogData)RuntimeServices.Coerce(enefrogIterator.Current, typeof(fjFrogData));
		}
		return null;
	}
	
	public virtual void SetCanKillPlayers(bool b)
	{
		this.canKillPlayers = b;
	}
	
	public virtual bool CanKillPlayers()
	{
		return this.canKillPlayers;
	}
	
	/// <summary>
	/// limit is fixed before the loop and i indexes deadPlayers; removing at i leaves i in place so
	/// the next entry slides into it, and each entry is visited once per step.
	/// </summary>
	public virtual void FixedUpdate()
	{
		int limit = this.deadPlayers.Count;
		if (limit < 1)
		{
			return;
		}
		int i = 0;
		
		for (int n = 0; n < limit; n++)
		{
			fjFrogData fData = this.deadPlayers[i];
			// A press more than 2 seconds after deathTime removes the entry and starts its
			// RespawnPlayer coroutine. Example: with deathTime 5, a press at time 8 respawns the
			// player.
			if (fjButtonControls.GetInstance().GetAction1Down(fData.playerNum))
			{
				// Presses within 2 seconds of death are ignored and the entry stays.
				if (Time.time - fData.deathTime <= 2f)
				{
					i++;
					continue;
				}
				this.deadPlayers.RemoveAt(i);
				StartCoroutine_Auto(fData.RespawnPlayer());
			}
			else
			{
				// With no press, DeleteFrogData is called once more than 10 seconds have passed
				// since death; this loop does not remove the entry itself.
				if (Time.time - fData.deathTime > 10f)
				{
					fData.DeleteFrogData();
				}
				i++;
			}
		}
	}
}
