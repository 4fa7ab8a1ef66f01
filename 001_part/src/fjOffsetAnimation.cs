/*
 * On start, sets the Animator's speed to a random value between 0.6 and 1.4, so copies of the same
 * animation play out of step.
 */
using UnityEngine;

[System.Serializable]
public class fjOffsetAnimation : MonoBehaviour {
	
	protected Animator avatar;
	
	public virtual void Start () 
	{
		avatar = (Animator)GetComponent(typeof(Animator));
		avatar.speed = 1 + Random.Range(-.4f,.4f);
	}

	public virtual void Main () {
	}
}
