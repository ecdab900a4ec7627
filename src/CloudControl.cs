/*
 * Carries the player between checkpoints. Touching the cloud advances GameManager's points,
 * parents the player to the cloud and pans the camera. The cloud then glides to the new spawn
 * point and drops the player there. It then drifts to the next objective point and turns its
 * trigger back on for the next pickup.
 */
using UnityEngine;

public class CloudControl : MonoBehaviour
{
	public bool moveToNewCP;
	public bool moveToNextObjective;
	public float moveSpeed;
	public PlayerControl player;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (moveToNewCP) {
			transform.position = Vector2.Lerp (transform.position, GameManager.GM.currentSpawnPoint.position, moveSpeed*Time.deltaTime);
			if (Vector2.Distance (transform.position, GameManager.GM.currentSpawnPoint.position) < 0.05f) {
				PopAndDropPlayer ();
			}
		}

		if (moveToNextObjective) {
			transform.position = Vector2.Lerp (transform.position, GameManager.GM.currentObjectivePoint.position, moveSpeed*Time.deltaTime);
			if (Vector2.Distance (transform.position, GameManager.GM.currentObjectivePoint.position) < 0.05f) {
				moveToNextObjective = false;
				GetComponent<CircleCollider2D> ().enabled = true;
			}
		}

	}

	private void OnTriggerEnter2D(Collider2D col){
		if (col.tag == "Player") {
			// Turned off so the trigger can't fire again while the player rides, and turned back
			// on when the cloud reaches the objective point.
			GetComponent<CircleCollider2D> ().enabled = false;
			// Must run before the glide starts, since it updates currentSpawnPoint, which the
			// moveToNewCP branch of Update heads for.
			GameManager.GM.LevelComplete ();
			player = col.GetComponent<PlayerControl> ();
			player.PlayThisClip (1);
			player.onCloud = true;
			player.GetComponent<BoxCollider2D> ().enabled = false;
			player.gameObject.transform.SetParent (this.transform);
			moveToNewCP = true;
			Camera.main.GetComponent<CamMovement> ().makeAMove = true;
		}
	}

	public void PopAndDropPlayer(){
		player.transform.SetParent (null);
		player.GetComponent<BoxCollider2D> ().enabled = true;
		player.onCloud = false;		
		player.onPlatform = false;
		moveToNewCP = false;
		moveToNextObjective = true;

	}

}
