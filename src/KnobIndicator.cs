/*
 * Starts at zero scale, then each frame its height follows the knob's value, which is 0 before any
 * input.
 */
using UnityEngine;

public class KnobIndicator : MonoBehaviour
{
	public int knobNumber;

	private void Awake()
	{
		transform.localScale = Vector3.zero;
	}

	private void Update()
	{
		float value = MidiJack.MidiMaster.GetKnob(knobNumber, 0.0f);
		transform.localScale = new Vector3(1, value, 1);
	}
}
