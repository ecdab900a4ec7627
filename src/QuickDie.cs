/*
 * Destroys its game object once dieAfter seconds have counted down.
 */
using UnityEngine;

public class QuickDie : MonoBehaviour {
	public float dieAfter = 2;
	void Start () {
		
	}

	void Update () {
		dieAfter -= Time.deltaTime;
		if (dieAfter <= 0) {
			Destroy (this.gameObject);
		}
	}
}
