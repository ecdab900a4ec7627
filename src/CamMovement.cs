/*
 * Collects the camera waypoints and orders them by object name, so a checkpoint index from
 * GameManager picks the matching waypoint. The camera then either eases toward that waypoint or
 * snaps to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CamMovement : MonoBehaviour
{
	public List<GameObject> camWPs;
	public float moveSpeed;
	public bool makeAMove;
	// Use this for initialization
	void Start () {
		foreach (GameObject w in GameObject.FindGameObjectsWithTag("CamWaypoint"))
		{
			camWPs.Add (w);
		}


		camWPs.Sort (delegate(GameObject x, GameObject y) {
			return x.gameObject.name.CompareTo (y.gameObject.name);
		});
	}
	
	// Update is called once per frame
	void Update () {
		if (makeAMove) {
			// Lerp by moveSpeed*deltaTime covers a fraction of the remaining gap each frame, so
			// the camera slows as it nears. For example, 2 × 0.016 covers 3.2% of the gap.
			transform.position = Vector3.Lerp (transform.position, camWPs [GameManager.GM.checkPoint].transform.position, moveSpeed * Time.deltaTime);
			if (Vector3.Distance (transform.position, camWPs [GameManager.GM.checkPoint].transform.position) < 0.05f) {
				makeAMove = false;
			}
		}
	}

	public void SetCamPosition(int cp){
		transform.position = camWPs [cp].transform.position;

	}
}
