/*
 * When a collider with the chosen tag enters this object's trigger, the animator's "animate" flag
 * is set and a countdown starts, and the object destroys itself once dieAfter seconds run out.
 */
using UnityEngine;

public class AnimationDetect : MonoBehaviour
{
	public string tagToDetect;
	Animator anim;
	public float dieAfter;
	public bool dieSoonPleaseThanks;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (dieSoonPleaseThanks) {
			dieAfter -= Time.deltaTime;
			if (dieAfter <= 0) {
				Destroy (this.gameObject);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D col){
		if (col.tag == tagToDetect) {
			anim.SetBool ("animate", true);
			dieSoonPleaseThanks = true;
		}
	}
}
