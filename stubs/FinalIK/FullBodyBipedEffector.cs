// Plain stand-in for Final IK's FullBodyBipedEffector: names the nine effectors of a full-body biped solver.
namespace RootMotion.FinalIK
{
	public enum FullBodyBipedEffector { Body, LeftShoulder, RightShoulder, LeftThigh, RightThigh, LeftHand, RightHand, LeftFoot, RightFoot }
}
