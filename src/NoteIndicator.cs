/*
 * Shows a key press and plays one clip per MIDI note, with the volume taken from the press, and
 * fades the clip out after release.
 */
using UnityEngine;

public class NoteIndicator : MonoBehaviour
{
	public bool isWhiteKey;
	public int noteNumber;
	public int keyNoteNum;
	public float noteVel;
	public Vector3 originalScale;
	public SpriteRenderer keyPressSR;
	AudioSource aSource;
	bool fadeOut;
	public float fadeSpeed = 0.1f;
	// Use this for initialization
	void Start () {
		originalScale = transform.localScale;
		keyPressSR = GetComponentInChildren<SpriteRenderer> ();
		keyPressSR.enabled = false;
		aSource = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (MidiJack.MidiMaster.GetKeyDown (noteNumber)) {
			keyPressSR.enabled = true;
			if (isWhiteKey) {
				// keyNoteNum picks a clip from the white or the black clip array, so it must lie
				// within that array.
				aSource.clip = AudioManager.AM.wAudClips [keyNoteNum];
			} else {
				aSource.clip = AudioManager.AM.bAudClips [keyNoteNum];
			}
			aSource.volume = MidiJack.MidiMaster.GetKey (noteNumber);
			if (!aSource.isPlaying) {
				aSource.Play ();
			}
			fadeOut = false;
		}
		if (MidiJack.MidiMaster.GetKeyUp (noteNumber)) {
			keyPressSR.enabled = false;
			if (aSource.isPlaying) {
				fadeOut = true;
			}
		}
		if (fadeOut) {
			if (aSource.volume > 0.05f) {
				// Lowers the volume by fadeSpeed per second until it reaches 0.05, then stops.
				// From 0.8 at 0.1 per second this takes 7.5 seconds, and a new press cancels the
				// fade.
				aSource.volume -= fadeSpeed * Time.deltaTime;
			} else {
				fadeOut = false;
				aSource.Stop ();
			}
		}
	}
}
