// Plain stand-in for Final IK's Grounder and GrounderFBBIK: hold the grounding weight the game sets; no feet are placed.
using UnityEngine;

namespace RootMotion.FinalIK
{
	public class Grounder : MonoBehaviour
	{
		public float weight = 1f;
	}

	public class GrounderFBBIK : Grounder { }
}
