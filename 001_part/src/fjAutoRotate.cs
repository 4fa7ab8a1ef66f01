using UnityEngine; 

[System.Serializable]
public class fjAutoRotate : MonoBehaviour{
	
	public Transform targetTrans;
	public float amount =1;
	public void Update(){
		
		// Spins about the world up axis at 10 degrees per second times amount.
		transform.RotateAround (transform.position, new Vector3 (0, 1, 0), Time.deltaTime * 10f * amount);
		
	}
}
