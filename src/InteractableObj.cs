/*
 * Turns a MIDI key into an obstacle action chosen by obstacleIndex. Steam and spring act only
 * while the player is inside the trigger and may interact, and a press blows or springs the player
 * and plays a sound. A moving platform moves whether or not the player is present: key down steps
 * it to the next path point and key up to the previous one. It carries a player who lands on it
 * from above.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractableObj : MonoBehaviour
{
	public int keyNumber;
	public PlayerControl player;
	[Tooltip("0=steam; 1=spring; 2=movingPlatform")]public int obstacleIndex;
	public AudioClip[] obstacleSFX;
	public bool canActivate;
	public Vector2 originalScale;
	public Transform playerParent;

	[Header("Spring Vars")]public float springPower;
	public SpriteRenderer springShockSR;

	[Header("Steam Vars")]
	public GameObject steamParticles;
	[Header("Path Follow Vars")]
	public float moveDelay;
	public float moveDelayOG;
	public float pathMoveSpeed;
	public float distanceFromPlatToStop;
	public List<Transform> objsToFollow;
	public int nextOBJIndex;
	public bool movePlat;
	// Use this for initialization
	void Start () {
		switch (obstacleIndex) {
		case 1:
			// GetComponentsInChildren includes this object, and the last name containing "Spring
			// Shock" wins.
			foreach (Transform w in this.transform.GetComponentsInChildren<Transform>()) {
				if (w.gameObject.name.Contains ("Spring Shock")) {
					springShockSR = w.GetComponent<SpriteRenderer> ();
				}
			}
			springShockSR.enabled = false;
			break;
		case 2:
			// Searches from the parent, so the path points can be siblings or their children. The
			// list is then sorted by name to fix the path order.
			foreach (Transform w in this.transform.parent.GetComponentsInChildren<Transform>()) {
				if (w.gameObject.name.Contains ("pathOBJ")) {
					objsToFollow.Add (w);
				}
			}
			break;
		}
		objsToFollow.Sort (delegate(Transform x, Transform y) {
			return x.gameObject.name.CompareTo (y.gameObject.name);
		});
	}
	
	// Update is called once per frame
	void Update () {
		
		if (canActivate) {
			if (player != null) {
				if (player.canInteract) {
					// The steam push uses what MidiMaster.GetKey returns for the key, while the
					// spring uses the fixed springPower.
					if (MidiJack.MidiMaster.GetKeyDown (keyNumber)) {
						switch (obstacleIndex) {
						case 0:
							player.GetBlown (0, MidiJack.MidiMaster.GetKey (keyNumber));
							Instantiate (steamParticles, transform.position, Quaternion.identity);
							AudioSource.PlayClipAtPoint (AudioManager.AM.obstaclesSFX [0], Camera.main.transform.position, 0.3f);
							break;
						case 1:
							player.GetSprung (0, springPower);
							springShockSR.enabled = true;
							AudioSource.PlayClipAtPoint (AudioManager.AM.obstaclesSFX [1], Camera.main.transform.position, 0.3f);
							break;
						}
					}
				}
			}
		}

		switch (obstacleIndex) {
		case 1:
			// Runs whether or not the player is present, so the shock sprite hides on any release.
			if (MidiJack.MidiMaster.GetKeyUp (keyNumber)) {
				springShockSR.enabled = false;
			}
			break;
		case 2:
			// A press followed by a release returns to the same point. With three points, index 2
			// wraps to 0 on press and back to 2 on release.
			if (MidiJack.MidiMaster.GetKeyDown (keyNumber)) {
				IncrementIndex ();
				movePlat = true;
			}
			if (MidiJack.MidiMaster.GetKeyUp (keyNumber)) {
				DecrementIndex ();
				movePlat = true;
			}
			if (movePlat) {
				MoveTowardsOBJ (objsToFollow [nextOBJIndex], pathMoveSpeed);
			}
			break;

		}
	}

	public void MoveTowardsOBJ(Transform pathOBJ, float speed){
		// MoveTowards moves at a constant pathMoveSpeed units per second. Comparing local
		// positions tracks real distance only when the path point has the same parent as the
		// platform.
		transform.localPosition = Vector2.MoveTowards (transform.localPosition, pathOBJ.transform.localPosition, speed*Time.deltaTime);
		if (Vector2.Distance (transform.localPosition, pathOBJ.transform.localPosition) < distanceFromPlatToStop) {
			movePlat = false;

		}
	}

	public void IncrementIndex(){
		if (nextOBJIndex < objsToFollow.Count-1) {
			nextOBJIndex++;
		} else {
			nextOBJIndex = 0;
		}
	}

	public void DecrementIndex(){
		if (nextOBJIndex > 0) {
			nextOBJIndex--;
		} else {
			nextOBJIndex = objsToFollow.Count-1;
		}
	}

	public void GetPlayerParent(){
		foreach (Transform w in GetComponentsInChildren<Transform>()) {
			if (w.name == "PlayerParent") {
				playerParent = w;
			}
		}
	}
	private void OnTriggerEnter2D(Collider2D col){
		if (col.tag == "Player") {
			if (player == null) {
				player = col.gameObject.GetComponent<PlayerControl> ();
			}
			canActivate = true;
			if (obstacleIndex == 2) {
				if (!player.onCloud) {
					GetPlayerParent ();
					// Only a player more than 0.2 units above the platform's origin is parented to
					// PlayerParent, keeping its world position, so side contact doesn't carry it.
					// onPlatform is set either way.
					if (col.transform.position.y > transform.position.y) {
						if (col.transform.position.y - transform.position.y > 0.2) {
							col.transform.SetParent (playerParent, true);
						}
					}
					player.onPlatform = true;
				}
			}
		}
	}

	/// <summary>
	/// Unparents on exit, unless the cloud has already taken the player.
	/// </summary>
	private void OnTriggerExit2D(Collider2D col){
		if (col.tag == "Player") {
			canActivate = false;
			if (obstacleIndex == 2 && !player.onCloud) {
				col.transform.SetParent (null);
				player.onPlatform = false;
			}
		}
	}
}
