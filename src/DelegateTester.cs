/*
 * Registers three empty MIDI handlers with MidiMaster when enabled and removes the same three when
 * disabled, so no handler stays subscribed after the component is off.
 */
using UnityEngine;
using MidiJack;

public class DelegateTester : MonoBehaviour
{

	private void NoteOn(MidiChannel channel, int note, float velocity){

	}
	private void NoteOff(MidiChannel channel, int note){

	}
	private void Knob(MidiChannel channel, int knobNumber, float knobValue){

	}
	void OnEnable(){
		MidiMaster.noteOnDelegate += NoteOn;
		MidiMaster.noteOffDelegate += NoteOff;
		MidiMaster.knobDelegate += Knob;
	}
	void OnDisable(){
		MidiMaster.noteOnDelegate -= NoteOn;
		MidiMaster.noteOffDelegate -= NoteOff;
		MidiMaster.knobDelegate -= Knob;
	}
}
