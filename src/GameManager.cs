/*
 * Keeps a single persistent game state: the sorted spawn and objective points, the checkpoint and
 * objective indices saved in PlayerPrefs, and the title screen. Start restores the saved indices
 * and places the camera. After MIDI note 67, TitleDeteriorate hides the title and spawns the
 * player. Each frame, MIDI notes set a horizontal speed that is passed to the player, and the
 * AudioSource pitch is re-rolled at random intervals. CloudControl calls LevelComplete to advance
 * both indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using MidiJack;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public static GameManager GM;
	public Transform currentSpawnPoint;
	public List<Transform> allSpawnPoints;
	public Transform currentObjectivePoint;
	public List<Transform> allObjectivePoints;
	public int checkPoint;
	public int objectiveIndex;

	[Header("Player Vars")]
	public GameObject[] playerPrefab;
	public PlayerControl player;
	public Vector2 velocity;
	public SpriteRenderer sr;

	[Header("Debug Vars")]
	public bool debugSpawn;
	public int debugSpawnIndex;
	public int[] whiteKeys = new int[18];
	public int[] blackKeys = new int[13];
	public float bleepRandPitchChange = 10;

	[Header("Overall Vars")]
	public bool clearPP;
	public float minPitch;
	public float maxPitch;
	public float minTime;
	public float maxTime;
	public bool titleOn;
	public GameObject titleImage;
	// Use this for initialization
	void Awake () {
		// The first instance survives scene loads and becomes GM, and any later copy destroys its
		// own game object.
		if (GM == null) {
			DontDestroyOnLoad (this);
			GM = this;
		} else if (GM != this) {
			Destroy (this.gameObject);
		}

		// Runs before Start reads PlayerPrefs, so with clearPP set both indices load as zero.
		if (clearPP) {
			ClearPP ();
		}
	}

	void Start () {
		titleOn = true;
		titleImage = GameObject.Find ("TitleImage");
		checkPoint = PlayerPrefs.GetInt ("Checkpoint", 0);
		objectiveIndex = PlayerPrefs.GetInt ("Objective", 0);
		// Must come before the two lookups below, which index the sorted lists with the saved
		// values. A saved index beyond a list's size would throw.
		GrabAndSortPoints ();
		currentSpawnPoint = allSpawnPoints [checkPoint];
		currentObjectivePoint  = allObjectivePoints [objectiveIndex];
		if (debugSpawn) {
			SpawnPlayer (debugSpawnIndex);
		}
		if(clearPP){
			ClearPP();
		}

		Camera.main.GetComponent<CamMovement> ().SetCamPosition (checkPoint);
	}
	
	// Update is called once per frame
	void Update () {
		// Holding both brackets resets the saved progress, whichever went down first.
		if (Input.GetKey (KeyCode.LeftBracket) && Input.GetKey (KeyCode.RightBracket)) {
			ClearPP ();
		}
		// Countdown in seconds. When it expires, the pitch is drawn between minPitch and maxPitch
		// and the next wait between minTime and maxTime.
		bleepRandPitchChange -= Time.deltaTime;
		if (bleepRandPitchChange <= 0) {
			GetComponent<AudioSource> ().pitch = Random.Range (minPitch, maxPitch);
			bleepRandPitchChange = Random.Range (minTime, maxTime);
		}
		// Only the first note 67 press while the title shows starts the exit coroutine, and
		// clearing titleOn keeps it from starting twice.
		if (titleOn) {
			if (MidiMaster.GetKeyDown (67)) {
				titleOn = false;
				StartCoroutine ("TitleDeteriorate");
			}
		}
		// Each note in this chain sets a speed 0.1 higher than the one before, from 0.3 for note
		// 37 to 1.5 for note 66. The sign flips when the sprite is flipped, so note 44 with flipX
		// gives -0.6. Only the first matching note counts in a frame, and velocity.y is passed on
		// unchanged.
		if (MidiMaster.GetKeyDown (37)) {
			Debug.Log ("test37");
			velocity.x = 0.3f;
			if (sr.flipX) {
				velocity.x = -0.3f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (39)) {
			velocity.x = 0.4f;
			if (sr.flipX) {
				velocity.x = -0.4f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (42)) {
			velocity.x = 0.5f;
			if (sr.flipX) {
				velocity.x = -0.5f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (44)) {
			velocity.x = 0.6f;
			if (sr.flipX) {
				velocity.x = -0.6f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (46)) {
			velocity.x = 0.7f;
			if (sr.flipX) {
				velocity.x = -0.7f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (49)) {
			velocity.x = 0.8f;
			if (sr.flipX) {
				velocity.x = -0.8f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (51)) {
			velocity.x = 0.9f;
			if (sr.flipX) {
				velocity.x = -0.9f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (54)) {
			velocity.x = 1f;
			if (sr.flipX) {
				velocity.x = -1f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (56)) {
			velocity.x = 1.1f;
			if (sr.flipX) {
				velocity.x = -1.1f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (58)) {
			velocity.x = 1.2f;
			if (sr.flipX) {
				velocity.x = -1.2f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (61)) {
			velocity.x = 1.3f;
			if (sr.flipX) {
				velocity.x = -1.3f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (63)) {
			velocity.x = 1.4f;
			if (sr.flipX) {
				velocity.x = -1.4f;
			}
			TransmitToPlayer (velocity);
		} else if (MidiMaster.GetKeyDown (66)) {
			Debug.Log ("test66");
			velocity.x = 1.5f;
			if (sr.flipX) {
				velocity.x = -1.5f;
			}
			TransmitToPlayer (velocity);
		}
	}

	public void ThisKeyBeingPressed(int noteNumber, float velocity){
		Debug.Log ("key "+ noteNumber + " being pressed with "+velocity + " velocity");
	}

	public void SpawnPlayer(int chckPt){
		// Random.Range with ints excludes the upper bound, so any prefab index from 0 to Length-1
		// can be picked. The position is the spawn point at that checkpoint in the sorted list.
		Instantiate (playerPrefab[Random.Range(0, (playerPrefab.Length))], allSpawnPoints [chckPt].position, Quaternion.identity);

	}

	/// <summary>
	/// Raises both indices and saves them. At the last point an index stays where it is.
	/// </summary>
	public void LevelComplete(){
		if (checkPoint < allSpawnPoints.Count-1) {
			checkPoint++;
		}
		// Saved so the next Start restores this point. currentSpawnPoint is the target
		// CloudControl glides toward.
		PlayerPrefs.SetInt ("Checkpoint", checkPoint);
		currentSpawnPoint = allSpawnPoints [checkPoint];
		if (objectiveIndex < allObjectivePoints.Count-1) {
			objectiveIndex++;
		}
		PlayerPrefs.SetInt ("Objective", objectiveIndex);
		currentObjectivePoint = allObjectivePoints [objectiveIndex];
	}

	public void ClearPP(){
		PlayerPrefs.SetInt ("Checkpoint", 0);
		PlayerPrefs.SetInt ("Objective", 0);
	}

	public void GrabAndSortPoints(){
		// Points are appended and then sorted with string comparison, which goes character by
		// character. Names SP1, SP10 and SP2 sort in that order, so the index follows that order,
		// not the number in the name.
		foreach (GameObject w in GameObject.FindGameObjectsWithTag("SpawnPoint"))
		{
			allSpawnPoints.Add (w.transform);

		}
		allSpawnPoints.Sort (delegate(Transform x, Transform y) {
			return x.gameObject.name.CompareTo (y.gameObject.name);
		});
		foreach (GameObject w in GameObject.FindGameObjectsWithTag("ObjectivePoint"))
		{
			allObjectivePoints.Add (w.transform);

		}
		allObjectivePoints.Sort (delegate(Transform x, Transform y) {
			return x.gameObject.name.CompareTo (y.gameObject.name);
		});
	}

	public void TransmitToPlayer(Vector2 vel){
		player.velocity = vel;
	}
	/// <summary>
	/// Waits one frame, plays the title exit, then waits for the animator to take it up and for the
	/// length of the state it is in before hiding the title and spawning.
	/// </summary>
	public IEnumerator TitleDeteriorate(){
		yield return new WaitForEndOfFrame ();
		titleImage.GetComponent<Animator> ().SetBool ("titleDeteriorate", true);
		titleImage.GetComponent<Image> ().enabled = true;
		yield return new WaitForEndOfFrame ();
		AnimatorStateInfo currentStateInfo = titleImage.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0);
		float currentStateLength = currentStateInfo.length;
		Debug.Log ("current anim takes " + currentStateLength + " secs");
		yield return new WaitForSeconds (currentStateLength);
		titleImage.GetComponent<Animator> ().SetBool ("deleteWindowOn", false);
		titleImage.SetActive (false);
		// Spawns at the restored checkpoint, so play resumes where the progress was saved.
		SpawnPlayer (checkPoint);
	}
}
