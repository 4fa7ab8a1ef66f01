using UnityEngine;

public class fjExplodingCar : MonoBehaviour
{
	public GameObject explosion;
	public Rigidbody body;
	public Rigidbody[] wheels;
	public Transform explosionPos;

	// Use this for initialization
	void Start () {
		// Only spawns the explosion; body and wheels are not used here.
		GameObject expl = (GameObject)Instantiate( explosion, explosionPos.position, explosionPos.rotation );
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
