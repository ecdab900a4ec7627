using UnityEngine;

/// <summary>
/// Scene-persistent holder of note and obstacle clips, reached through the static AM.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager AM;
	public AudioClip[] wAudClips;
	public AudioClip[] bAudClips;
	public AudioClip[] obstaclesSFX;
	// Use this for initialization
	void Awake () {
		// The first instance survives scene loads; any later copy destroys itself, so AM always
		// points at the first one.
		if (AM == null) {
			DontDestroyOnLoad (this);
			AM = this;
		} else if (AM != this) {
			Destroy (this.gameObject);
		}
	}
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
