/*
 * Links this object's Terrain to up to four neighbouring terrains set in the inspector, once at
 * Start. Nothing happens if no Terrain component is present.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class fjTerrainNeighbour : MonoBehaviour
{
	protected Terrain thisTerrain;
	public Terrain LeftT;
	public Terrain TopT;
	public Terrain RightT;
	public Terrain BottomT;
	
	public fjTerrainNeighbour()
	{
	}
	
	public virtual void Start()
	{
		this.thisTerrain = ((Terrain)this.GetComponent(typeof(Terrain)));
		if (this.thisTerrain != null)
		{
			// Unity's overloaded bool maps unassigned or destroyed terrains to a real null before
			// SetNeighbors.
			this.thisTerrain.SetNeighbors((!this.LeftT) ? null : this.LeftT, (!this.TopT) ? null : this.TopT, (!this.RightT) ? null : this.RightT, (!this.BottomT) ? null : this.BottomT);
		}
	}
}
