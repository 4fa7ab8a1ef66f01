/*
 * Applies each frog's appearance at start. It finds the frog's data if none is assigned, copies
 * its material to both renderers, picks a body mesh, moves pixel frogs to the PixelWorld layer,
 * and scales head and body. FrogScales carries the two factors, defaulting to 1 so unchanged parts
 * keep their scale.
 */
using System;
using UnityEngine;

[Serializable]
public class FrogScales
{
	public float headScale;

	public float bodyScale;

	public FrogScales()
	{
		this.headScale = 1f;
		this.bodyScale = 1f;
	}
}

[Serializable]
public class fjFrogCustomizer : MonoBehaviour
{
	public fjFrogData frogData;

	public Mesh[] meshes;

	public Material pixelFrogMaterial;

	public SkinnedMeshRenderer frogRenderer;

	public SkinnedMeshRenderer avatarRenderer;

	public Material oculusMaterial;

	public LayerMask Avatar;

	public LayerMask pixelLayer;

	public Transform head;

	public Transform body;

	public virtual void Start()
	{
		if (!frogData)
		{
			this.frogData = fjFrogData.ScanUpwardForFrogData(base.transform);
		}
		if (frogData.frogMaterial)
		{
			this.frogRenderer.sharedMaterial = this.frogData.frogMaterial;
			this.avatarRenderer.sharedMaterial = this.frogData.frogMaterial;
		}
		int meshIndex = 0;
		if (!this.frogData.isNPC && !this.frogData.pixelFrog)
		{
			meshIndex = this.frogData.playerNum - 1;
		}
		else
		{
			// NPC and pixel frogs get a random index from 4 to 7, because the int Range excludes
			// its upper bound. Player frogs use playerNum minus one, so player 1 takes mesh 0.
			meshIndex = UnityEngine.Random.Range(0, 4) + 4;
		}
		// Clamps the pick into the mesh array: with 6 meshes, a pick of 7 becomes 5 and -1 becomes
		// 0.
		meshIndex = ((meshIndex >= 0) ? ((meshIndex < this.meshes.Length) ? meshIndex : this.meshes.Length - 1) : 0);

		this.frogRenderer.sharedMesh = meshes[meshIndex];
		if (this.frogData.pixelFrog)
		{
			this.frogRenderer.gameObject.layer = LayerMask.NameToLayer("PixelWorld");
		}
		FrogScales frogScales = this.frogData.scales;
		if (this.frogData.isNPC)
		{
			// This writes into the scales object held by frogData, so the random head size stays
			// on the frog data.
			frogScales.headScale = UnityEngine.Random.Range(0.9f, 1.3f);
		}
		if (frogScales.headScale != 1f)
		{
			this.head.localScale = new Vector3(frogScales.headScale, frogScales.headScale, frogScales.headScale);
		}
		if (frogScales.bodyScale != 1f)
		{
			this.body.localScale = new Vector3(frogScales.bodyScale, frogScales.bodyScale, frogScales.bodyScale);
		}
	}

	public virtual void SetAsOculusFrog()
	{
		if (this.oculusMaterial)
		{
			this.frogRenderer.material = this.oculusMaterial;
		}
	}

	public virtual void Main()
	{
	}
}
