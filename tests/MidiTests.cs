/*
 * Feeds raw MIDI messages through MidiDevice and checks what MidiMaster reports on the next frame:
 * key state edges, knob values, delegate callbacks and the scene's indicators. The midi scene
 * turns notes into lit keys with fading sounds, and knobs into bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidiJack;
using UnityEngine;
using Xunit;

public class MidiTests : SceneTest
{
	[Fact]
	public void DeviceMessagesReachMidiMasterOnceAFrame()
	{
		// A packed message holds the source in its low four bytes, followed by the status, the
		// note and the velocity bytes.
		var message = new MidiMessage(0x00403C9112345678);
		Assert.Equal((0x12345678u, (byte)0x91, (byte)0x3C, (byte)0x40), (message.source, message.status, message.data1, message.data2));

		Scenes.Load("midi");
		Engine.Step(Frame);
		var heard = new List<string>();
		MidiMaster.noteOnDelegate += (channel, note, velocity) => heard.Add($"{channel} on {note} {velocity}");
		MidiMaster.noteOffDelegate += (channel, note) => heard.Add($"{channel} off {note}");
		MidiMaster.knobDelegate += (channel, knob, value) => heard.Add($"{channel} knob {knob} {value}");

		// Status 0x93 is a note-on on channel 4. A velocity of 127 is reported as 1, as the "Ch4
		// on 60 1" entry below shows.
		MidiDevice.Push(0x93, 60, 127);
		Engine.Step(Frame);
		Assert.True(MidiMaster.GetKeyDown(60));
		Assert.Equal(1, MidiMaster.GetKey(60));
		Engine.Step(Frame);
		// GetKeyDown is true only on the frame after the push, while GetKey stays at 1 for as long
		// as the note is held.
		Assert.False(MidiMaster.GetKeyDown(60));
		Assert.Equal(1, MidiMaster.GetKey(60));
		Assert.False(MidiMaster.GetKeyUp(60));
		// A note-on with velocity 0 lets go of the note.
		MidiDevice.Push(0x90, 60, 0);
		Engine.Step(Frame);
		Assert.True(MidiMaster.GetKeyUp(60));
		Assert.Equal(0, MidiMaster.GetKey(60));
		Engine.Step(Frame);
		Assert.False(MidiMaster.GetKeyUp(60));

		// A knob that has not been seen yet returns the default passed in.
		Assert.Equal(0.25f, MidiMaster.GetKnob(7, 0.25f));
		MidiDevice.Push(0xB0, 7, 127);
		MidiDevice.Push(0xB0, 1, 0);
		// All three changes arrive in one frame, and knob 7 ends at its last value of 0. The knob
		// list keeps the first-seen order, 7 then 1, with no duplicate.
		MidiDevice.Push(0xB0, 7, 0);
		Engine.Step(Frame);
		Assert.Equal(0, MidiMaster.GetKnob(7, 0.25f));
		Assert.Equal(new[] { 7, 1 }, MidiMaster.GetKnobNumbers());
		Assert.Equal(new[] { "Ch4 on 60 1", "Ch1 off 60", "Ch1 knob 7 1", "Ch1 knob 1 0", "Ch1 knob 7 0" }, heard);

		var tester = Find<DelegateTester>("DelegateTester");
		// This counts the delegate entries whose target is the tester, across all three MIDI
		// hooks.
		Func<int> hooks = () => new Delegate[] { MidiMaster.noteOnDelegate, MidiMaster.noteOffDelegate, MidiMaster.knobDelegate }
			.SelectMany(d => d.GetInvocationList()).Count(d => ReferenceEquals(d.Target, tester));
		Assert.Equal(3, hooks());
		tester.enabled = false;
		// Disabling the tester takes all three of its hooks off.
		Assert.Equal(0, hooks());
	}

	[Fact]
	public void PressedNoteLightsItsKeyAndItsSoundFadesOnRelease()
	{
		Scenes.Load("midi");
		Engine.Step(Frame);
		var keys = GameObject.Find("NoteIndicatorGroup").transform.GetComponentsInChildren<NoteIndicator>();
		Assert.Equal(Enumerable.Range(0, 128), keys.Select(k => k.noteNumber));
		// Key 61 is made black with keyNoteNum 2, so it must play bAudClips[2].
		keys[61].isWhiteKey = false;
		keys[61].keyNoteNum = 2;
		// A fadeSpeed of 1 lowers the volume by about 1 per second after release. That gives about
		// 0.5 after 0.5 s, and silence by 1.1 s.
		keys[60].fadeSpeed = 1;

		Press(60, 127);
		Press(61, 64);
		var white = keys[60].GetComponent<AudioSource>();
		var black = keys[61].GetComponent<AudioSource>();
		Assert.True(keys[60].keyPressSR.enabled);
		Assert.True(white.isPlaying);
		Assert.Equal((AudioManager.AM.wAudClips[0], 1f), (white.clip, white.volume));
		Assert.Equal((AudioManager.AM.bAudClips[2], 64 / 127f), (black.clip, black.volume));

		Release(60);
		Assert.False(keys[60].keyPressSR.enabled);
		Assert.True(white.isPlaying);
		Run(0.5f);
		Assert.InRange(white.volume, 0.4f, 0.6f);
		Run(0.6f);
		Assert.False(white.isPlaying);
		Assert.True(black.isPlaying);
	}

	[Fact]
	public void EachNewKnobGetsABarAsTallAsItsValue()
	{
		Scenes.Load("midi");
		Engine.Step(Frame);
		MidiDevice.Push(0xB0, 7, 127);
		MidiDevice.Push(0xB0, 1, 0);
		// Knob 1 is sent again after a few frames, to check that its existing bar is updated and
		// no second bar is added.
		Run(3 * Frame);
		MidiDevice.Push(0xB0, 1, 64);
		Engine.Step(Frame);

		var bars = GameObject.FindGameObjectsWithTag("Knob").Select(g => g.GetComponent<KnobIndicator>()).ToArray();
		Assert.Equal(new[] { 7, 1 }, bars.Select(b => b.knobNumber));
		// Bars are laid out along x in the order their knobs first arrive, and each bar's height
		// is its value out of 127.
		Assert.Equal(new[] { 0f, 1f }, bars.Select(b => b.transform.position.x));
		Assert.Equal(new[] { 1f, 64 / 127f }, bars.Select(b => b.transform.localScale.y));
	}

	[Fact]
	public void KeyNotePlaySoundsWhileItsNoteIsHeld()
	{
		Scenes.Load("midi");
		Engine.Step(Frame);
		var source = Find<AudioSource>("KeyNotePlay");
		Press(60);
		Run(1);
		Assert.True(source.isPlaying);
		Release(60);
		Assert.False(source.isPlaying);
	}
}
