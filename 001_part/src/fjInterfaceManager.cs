/*
 * An empty component: Start and Update do nothing, so adding it to an object has no effect.
 */
using UnityEngine;

[System.Serializable]
public class fjInterfaceManager : MonoBehaviour {

	public virtual void Start () {
	
	}

	public virtual void Update () {

	}

	public virtual void Main () {
	}
}
