// Plain stand-in for Final IK's IKSolverAim: holds the aim target the game sets; Update solves nothing.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
	[Serializable]
	public class IKSolverAim
	{
		public Vector3 IKPosition;

		public void Update() { }
	}
}
