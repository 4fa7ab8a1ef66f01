/*
 * Holds editor-assigned references to a title display and two text meshes for totals, and has no
 * behavior of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class fjGameOverDisplay : MonoBehaviour
{
	public TextDisplay title;
	public TextMesh totalBeta;
	public TextMesh totalGamma;
}
