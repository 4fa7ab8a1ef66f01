// Plain stand-in for the vehicle package's CarDamage: holds the car's deformable meshes and mesh colliders, drops parts that are gone and readies each mesh as the car's own copy.
using System.Linq;
using UnityEngine;

public class CarDamage : MonoBehaviour
{
	public MeshFilter[] DeformMeshes = new MeshFilter[0];
	public MeshCollider[] DeformColliders = new MeshCollider[0];

	public void TidyUnwantedMeshes()
	{
		DeformMeshes = DeformMeshes.Where(m => m).ToArray();
		DeformColliders = DeformColliders.Where(c => c).ToArray();
	}

	public void ReadyMeshes()
	{
		foreach (MeshFilter m in DeformMeshes)
			if (m) _ = m.mesh;
	}
}
