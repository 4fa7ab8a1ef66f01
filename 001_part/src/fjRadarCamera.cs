/*
 * Keeps a transform to track, but its Start and LateUpdate bodies are empty, so it has no
 * per-frame effect.
 */
using System;
using UnityEngine;

[Serializable]
public class fjRadarCamera : MonoBehaviour
{
	public Transform trackTransform;

	public virtual void Start()
	{
	}

	public virtual void LateUpdate()
	{
	}
}
