using UnityEngine;

/// <summary>
/// Plays this object's AudioSource while the note is held and stops it on release.
/// </summary>
public class KeyNotePlay : MonoBehaviour
{
	public int keyNum;
	AudioSource aSource;
	// Use this for initialization
	void Start () {
		aSource=GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if (MidiJack.MidiMaster.GetKeyDown (keyNum)) {
			if (!aSource.isPlaying) {
				aSource.Play ();
			}
		}
		if (MidiJack.MidiMaster.GetKeyUp (keyNum)) {
			if (aSource.isPlaying) {
				aSource.Stop ();
			}
		}
	}
}
