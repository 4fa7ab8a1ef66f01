// Plain stand-in for Final IK's IKEffector: holds the target pose, offset and weights the game sets; nothing is solved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
	[Serializable]
	public class IKEffector
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public float positionWeight, rotationWeight, maintainRelativePositionWeight;
		public Vector3 positionOffset;
	}
}
