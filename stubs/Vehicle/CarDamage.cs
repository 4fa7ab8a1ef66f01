// Plain stand-in for the vehicle package's CarDamage: holds the car's deformable meshes and mesh colliders, drops parts that are gone and readies each mesh as the car's own copy with its undented vertices kept.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarDamage : MonoBehaviour
{
	public MeshFilter[] DeformMeshes = new MeshFilter[0];
	public MeshCollider[] DeformColliders = new MeshCollider[0];
	public List<Vector3[]> originalVertices = new List<Vector3[]>();

	public void TidyUnwantedMeshes()
	{
		DeformMeshes = DeformMeshes.Where(m => m).ToArray();
		DeformColliders = DeformColliders.Where(c => c).ToArray();
	}

	public void ReadyMeshes()
	{
		originalVertices.Clear();
		foreach (MeshFilter m in DeformMeshes)
			originalVertices.Add(m && m.mesh != null ? m.mesh.vertices : new Vector3[0]);
	}
}
