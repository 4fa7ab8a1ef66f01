// Plain stand-in for Final IK's components FullBodyBipedIK, LookAtIK and AimIK: each holds its solver (never null); Disable turns the component off so the game updates the solver itself; nothing is solved.
using UnityEngine;

namespace RootMotion.FinalIK
{
	public class FullBodyBipedIK : MonoBehaviour
	{
		public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
		public void Disable() { enabled = false; }
	}

	public class LookAtIK : MonoBehaviour
	{
		public IKSolverLookAt solver = new IKSolverLookAt();
		public void Disable() { enabled = false; }
	}

	public class AimIK : MonoBehaviour
	{
		public IKSolverAim solver = new IKSolverAim();
		public void Disable() { enabled = false; }
	}
}
