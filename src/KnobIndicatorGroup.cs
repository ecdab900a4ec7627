/*
 * Adds one knob indicator per frame until their count equals the number of knobs MidiMaster
 * reports, each one unit to the right of the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnobIndicatorGroup : MonoBehaviour
{
	public GameObject prefab;
	List<KnobIndicator> indicators;
	// Use this for initialization
	void Start () {
		indicators = new List<KnobIndicator>();
	}
	
	// Update is called once per frame
	void Update () {
		int[] knobNumbers = MidiJack.MidiMaster.GetKnobNumbers();
		if (indicators.Count != knobNumbers.Length)
		{
			GameObject instance = Instantiate(prefab);
			// With three knobs, the indicators appear over three frames at x = 0, 1 and 2.
			instance.transform.position = Vector3.right * indicators.Count;
			KnobIndicator indicator = instance.GetComponent<KnobIndicator>();
			indicator.knobNumber = knobNumbers[indicators.Count];
			indicators.Add(indicator);
		}
	}
}
