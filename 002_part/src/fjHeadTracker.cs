/*
 * A Unity component whose only state is a private flag initialised to false.
 */
using UnityEngine;

public class fjHeadTracker : MonoBehaviour {

	bool isNpc = false;
}
