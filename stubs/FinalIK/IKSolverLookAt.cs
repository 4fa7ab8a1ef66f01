// Plain stand-in for Final IK's IKSolverLookAt: holds the look target and weights the game sets; Update solves nothing.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
	[Serializable]
	public class IKSolverLookAt
	{
		public Vector3 IKPosition;
		public float IKPositionWeight = 1f, bodyWeight, headWeight = 1f;

		public void Update() { }
	}
}
