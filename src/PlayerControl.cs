/*
 * Moves an auto-walking player character by its own velocity, using two gravity rates, a downward
 * raycast and trigger contacts to decide when it stands on a platform. Trigger contacts also turn
 * it around at walls and camera edges, play sounds, collect pickups, and start a death coroutine
 * on hazards or portals that ends by asking GameManager to respawn it at the checkpoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour {
	public float speed;
	public float gravity, maxDownVel, gravityUp;
	public Vector2 velocity;
	public float yVel, keyVel;
	private SpriteRenderer sr;
	private Rigidbody2D rb;
	private Vector2 originalScale;

	private AudioSource aSource;
	public AudioClip[] playerClips;

	private Animator anim;

	/// <summary>
	/// platformDetectCD counts down while airborne; landing is accepted only once it reaches zero,
	/// and standing resets it to platformDetectCDOG.
	/// </summary>
	public float platformDetectCD, platformDetectCDOG;

	public bool isPortaling;

	[Header("Obstacle Vars")]
	public float blowVel;
	public float springVel;
	public float platformDiffCheck = .4f;
	public bool onPlatform,onCloud,canInteract,isDying;

	public LayerMask layerMask;
	public float rayDist, rayLength;
	void Awake(){
		aSource = GetComponent<AudioSource> ();
	}
	void Start () {
		sr = GetComponent<SpriteRenderer> ();
		rb = GetComponent<Rigidbody2D> ();
		originalScale = transform.localScale;
		velocity.x = speed;
		anim = GetComponent<Animator> ();

		GameManager.GM.player = this;
		GameManager.GM.sr = this.sr;
	}
	
	
	
	void Update () {
		
		if (!onPlatform) {
			platformDetectCD -= Time.deltaTime;
		}
		if (onPlatform) {
			velocity.y = 0;
			platformDetectCD = platformDetectCDOG;
		} else {
			// Gravity stops once velocity.y reaches -maxDownVel, capping fall speed; above 2
			// upward gravityUp applies, otherwise gravity.
			if (velocity.y > -maxDownVel) {
				if (velocity.y > 2) {
					velocity.y -= gravityUp * Time.deltaTime;
				} else if (velocity.y <= 2)	 {
					velocity.y -= gravity * Time.deltaTime;
				}
			}
		}
		Vector2 curPos = transform.position;
		Debug.DrawRay (curPos, Vector2.down * rayDist, Color.red);
		// A ray hit lands the player only if the cooldown has expired and the hit is tagged
		// Platform, while any miss clears onPlatform.
		if (Physics2D.Raycast (curPos,Vector2.down,rayLength,layerMask).collider != null) {
			if (platformDetectCD <= 0) {
				if (Physics2D.Raycast (curPos, Vector2.down, rayLength, layerMask).collider.tag == "Platform") {
					onPlatform = true;
				} 
			}

		} else {
			onPlatform = false;
		}
		// While on a cloud or dying, the rigidbody is not moved here.
		if (!onCloud && !isDying) {
			rb.MovePosition (rb.position + velocity * Time.deltaTime);
		}
		if (!isDying) {
			anim.SetBool ("onPlatform", onPlatform);
		}
		
	}
	void OnTriggerExit2D (Collider2D col) {
		if (!onCloud) {
			if (col.tag == "MainCamera") {

				// Leaving the camera trigger reverses horizontal speed and sprite facing, turning
				// the player back at the screen edge.
				velocity.x *= -1;
				if (sr.flipX == false) {
					sr.flipX = true;
				}else{
					sr.flipX = false;
				}
				GameManager.GM.sr = this.sr;
			}

			if (col.tag == "Platform" && transform.parent == null) {
				onPlatform = false;
				canInteract = false;
			}
		}

		
	}
	void OnTriggerStay2D(Collider2D col){

		if (col.tag == "Platform" && platformDetectCD <= 0) {
			
			
			if (col.transform.position.y < transform.position.y) {
				// Lands only when the player is more than platformDiffCheck above the platform;
				// with 0.4, a 0.3 gap does not land.
				if (transform.position.y - col.transform.position.y > platformDiffCheck) {
					onPlatform = true;
					velocity.y = 0;
				}
			} 


			
		}
	}
	void OnTriggerEnter2D (Collider2D col) {

		if (platformDetectCD <= 0) {
			if (col.tag == "Platform") {
				if (col.transform.position.y < transform.position.y) {
					if (transform.position.y - col.transform.position.y > platformDiffCheck) {
						onPlatform = true;
						velocity.y = 0;
					}
				}	

				// Touching a platform from below replaces any upward speed with a downward speed
				// of gravity.
				if (col.transform.position.y > transform.position.y) {
					velocity.y = 0;
					velocity.y = -gravity;
				}

				canInteract = true;
			}
		}
		if (col.tag == "Portal") {
			PlayThisClip (0);
			isDying = true;
			isPortaling = true;
			anim.SetBool ("dying", true);
			anim.SetBool ("onPlatform", false);
			// Both Portal and Death set isDying, which stops movement and animator updates in
			// Update.
			StartCoroutine("EndItNow");
			Destroy (col.gameObject);
		}
		if (col.tag == "Death") {
			PlayThisClip (0);
			isDying = true;
			anim.SetBool ("dying", true);
			anim.SetBool ("onPlatform", false);
			StartCoroutine("EndItNow");
		}

		if (col.tag ==  "Wall") {
			velocity.x *= -1;
			if (sr.flipX == false) {
				sr.flipX = true;
			}else{
				sr.flipX = false;
			}

			GameManager.GM.sr = this.sr;
		}
		if (col.tag == "SaveIcon") {
			PlayThisClip (2);
		}
		if (col.tag == "Byte") {
			PlayThisClip (3);
			Destroy (col.gameObject);
		}
	}

	/// <summary>
	/// Only direction 0 acts, lifting the player off the platform with blowVel plus force as upward
	/// speed.
	/// </summary>
	public void GetBlown(int direction,float force) {
		switch (direction) {
		case 0:
			onPlatform = false;
			velocity.y = blowVel + force;
			break;
		case 1:
			
			break;
		default:
			break;
		}
	}
	public IEnumerator EndItNow() {
		yield return new WaitForEndOfFrame ();
		// The delete image appears only for ordinary deaths, not portals.
		if (!isPortaling) {
			GameObject.Find("DeleteImage").GetComponent<Animator>().SetBool("deleteWindowOn",true);
			GameObject.Find ("DeleteImage").GetComponent<Image> ().enabled = true;
		}

		GetComponent<BoxCollider2D>().enabled = false;

		AnimatorStateInfo currentStateInfo = anim.GetCurrentAnimatorStateInfo(0);
		float currentStateLength = currentStateInfo.length;
		// Waits for the length of the state layer 0 is in after the end-of-frame wait.
		yield return new WaitForSeconds (currentStateLength);
		GameObject.Find("DeleteImage").GetComponent<Animator>().SetBool("deleteWindowOn",false);
		GameObject.Find ("DeleteImage").GetComponent<Image> ().enabled = false;


		if (isPortaling) {
			GameManager.GM.ClearPP ();

			TriggerDownload ();
		}

		Destroy (this.gameObject);
		// Destroy is deferred to the end of the frame, so this respawn call still runs.
		GameManager.GM.SpawnPlayer (GameManager.GM.checkPoint);

	}

	public void GetSprung(int direction) {
		switch (direction) {
		case 0:
			onPlatform = false;
			velocity.y = springVel;
			break;
		default:
			break;
		}
	}

	public void GetSprung(int direction,float springPower) {
		switch (direction) {
		case 0:
			onPlatform = false;
			velocity.y = springPower;
			break;
		default:
			break;
		}
	}

	public void PlayThisClip(int clipIndex) {
		aSource.clip = playerClips [clipIndex];
		// If a clip is already playing, the new clip is assigned but not started.
		if (!aSource.isPlaying) {
			aSource.Play ();
		}
	}

	public void TriggerDownload() {
		Application.OpenURL ("https://files.example/F1L3.png?dl=1");
	}
}
