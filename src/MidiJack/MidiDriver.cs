using System;
using System.Collections.Generic;

namespace MidiJack
{
    /// <summary>
    /// Once a frame, takes every message the input device has queued and keeps the note and knob
    /// state that MidiMaster reports. Down and up flags last until the next frame's update.
    /// </summary>
    public class MidiDriver
    {
        public delegate void NoteOnDelegate(MidiChannel channel, int note, float velocity);
        public delegate void NoteOffDelegate(MidiChannel channel, int note);
        public delegate void KnobDelegate(MidiChannel channel, int knobNumber, float knobValue);

        public NoteOnDelegate noteOnDelegate;
        public NoteOffDelegate noteOffDelegate;
        public KnobDelegate knobDelegate;

        readonly float[] _noteVelocities = new float[128];
        readonly bool[] _noteDown = new bool[128];
        readonly bool[] _noteUp = new bool[128];
        readonly Dictionary<int, float> _knobs = new Dictionary<int, float>();
        readonly List<int> _knobNumbers = new List<int>();

        public MidiDriver()
        {
            MidiStateUpdater.CreateGameObject(Update);
        }

        public float GetKey(int noteNumber)
        {
            return _noteVelocities[noteNumber];
        }

        public bool GetKeyDown(int noteNumber)
        {
            return _noteDown[noteNumber];
        }

        public bool GetKeyUp(int noteNumber)
        {
            return _noteUp[noteNumber];
        }

        public float GetKnob(int knobNumber, float defaultValue)
        {
            float value;
            return _knobs.TryGetValue(knobNumber, out value) ? value : defaultValue;
        }

        /// <summary>
        /// The knob numbers in the order they were first seen.
        /// </summary>
        public int[] GetKnobNumbers()
        {
            return _knobNumbers.ToArray();
        }

        void Update()
        {
            Array.Clear(_noteDown, 0, _noteDown.Length);
            Array.Clear(_noteUp, 0, _noteUp.Length);
            for (ulong data = MidiDevice.Dequeue(); data != 0; data = MidiDevice.Dequeue())
            {
                var message = new MidiMessage(data);
                var channel = (MidiChannel)(message.status & 0x0F);
                int type = message.status & 0xF0;
                float value = message.data2 / 127.0f;
                // A note-on with velocity 0 is a note-off.
                if (type == 0x90 && message.data2 > 0)
                {
                    _noteVelocities[message.data1] = value;
                    _noteDown[message.data1] = true;
                    if (noteOnDelegate != null) noteOnDelegate(channel, message.data1, value);
                }
                else if (type == 0x80 || type == 0x90)
                {
                    _noteVelocities[message.data1] = 0;
                    _noteUp[message.data1] = true;
                    if (noteOffDelegate != null) noteOffDelegate(channel, message.data1);
                }
                else if (type == 0xB0)
                {
                    if (!_knobs.ContainsKey(message.data1)) _knobNumbers.Add(message.data1);
                    _knobs[message.data1] = value;
                    if (knobDelegate != null) knobDelegate(channel, message.data1, value);
                }
            }
        }
    }
}
