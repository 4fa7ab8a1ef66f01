/*
 * Holds spawn locations, three prefabs and per-kind intervals (3 seconds by default); Start only
 * waits for the end of the first frame and starts no spawning.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class fjSecretaseDistribution : MonoBehaviour
{
	public Transform[] spawnLocations;

	public GameObject naturalAlpha;

	public GameObject naturalGamma;

	public GameObject naturalBeta;

	protected int currentBeta;

	protected int currentAlpha;

	protected int currentGamma;

	public float alphaInterval;

	public float betaInterval;

	public float gammaInterval;

	protected bool isSpawningAlpha;

	protected bool isSpawningBeta;

	protected bool isSpawningGamma;

	public fjSecretaseDistribution()
	{
		alphaInterval = 3f;
		betaInterval = 3f;
		gammaInterval = 3f;
	}

	public System.Collections.IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		yield break;
	}
}
