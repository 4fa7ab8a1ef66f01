// Plain stand-in for Final IK's IKSolverFullBodyBiped: holds one IKEffector per FullBodyBipedEffector; Update solves nothing and only clears the per-solve positionOffsets.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
	[Serializable]
	public class IKSolverFullBodyBiped
	{
		public IKEffector[] effectors = NewEffectors();

		static IKEffector[] NewEffectors()
		{
			var list = new IKEffector[9];
			for (int i = 0; i < list.Length; i++) list[i] = new IKEffector();
			return list;
		}

		public IKEffector GetEffector(FullBodyBipedEffector effector) { return effectors[(int)effector]; }
		public IKEffector bodyEffector { get { return effectors[(int)FullBodyBipedEffector.Body]; } }
		public IKEffector leftShoulderEffector { get { return effectors[(int)FullBodyBipedEffector.LeftShoulder]; } }
		public IKEffector rightShoulderEffector { get { return effectors[(int)FullBodyBipedEffector.RightShoulder]; } }
		public IKEffector leftHandEffector { get { return effectors[(int)FullBodyBipedEffector.LeftHand]; } }
		public IKEffector rightHandEffector { get { return effectors[(int)FullBodyBipedEffector.RightHand]; } }

		public void Update()
		{
			foreach (IKEffector e in effectors) e.positionOffset = Vector3.zero;
		}
	}
}
