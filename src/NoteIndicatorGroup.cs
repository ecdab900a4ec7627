/*
 * Creates 128 note indicators under this object, one for each MIDI note number from 0 to 127.
 */
using UnityEngine;

public class NoteIndicatorGroup : MonoBehaviour
{
	public GameObject prefab;
	// Use this for initialization
	void Start () {
		for (int i = 0; i < 128; i++)
		{
			GameObject instance = Instantiate(prefab);
			instance.transform.parent = this.transform;
			instance.GetComponent<NoteIndicator>().noteNumber = i;
		}
	}
}
