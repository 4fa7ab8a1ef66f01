/*
 * Provides a lazily found singleton: GetInstance returns the cached component, otherwise finds one
 * in the scene, otherwise creates an object to hold one. DropPeptide then makes num copies of the
 * peptide prefab, all at the same position and rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class fjPeptideCreator : MonoBehaviour
{
	[NonSerialized]
	public static fjPeptideCreator instance;

	public GameObject peptide;

	public static fjPeptideCreator GetInstance()
	{
		if (!instance)
		{
			instance = (fjPeptideCreator)UnityEngine.Object.FindObjectOfType(typeof(fjPeptideCreator));
			if (!instance)
			{
				GameObject creatorObject = new GameObject("PeptideCreator");
				instance = (fjPeptideCreator)creatorObject.AddComponent(typeof(fjPeptideCreator));
			}
		}
		return instance;
	}

	public virtual void resetVars()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void DropPeptide(Vector3 pos, Quaternion rot, int num)
	{
		for (int i = 0; i < num; i++)
		{
			UnityEngine.Object.Instantiate(peptide, pos, rot);
		}
	}
}
