using UnityEngine;

public class RotateMe : MonoBehaviour {
	public float rotateSpeed;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Spins about local X at rotateSpeed degrees per second.
		transform.Rotate (Vector3.right * rotateSpeed * Time.deltaTime);
	}
}
