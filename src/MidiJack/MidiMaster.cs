namespace MidiJack
{
    /// <summary>
    /// The scripts' view of MIDI input: what each note and knob did by this frame, and the events
    /// fired as messages arrive. The driver behind it is made on first use.
    /// </summary>
    public static class MidiMaster
    {
        static MidiDriver _driver;

        static MidiDriver Driver
        {
            get { return _driver ?? (_driver = new MidiDriver()); }
        }

        public static MidiDriver.NoteOnDelegate noteOnDelegate
        {
            get { return Driver.noteOnDelegate; }
            set { Driver.noteOnDelegate = value; }
        }

        public static MidiDriver.NoteOffDelegate noteOffDelegate
        {
            get { return Driver.noteOffDelegate; }
            set { Driver.noteOffDelegate = value; }
        }

        public static MidiDriver.KnobDelegate knobDelegate
        {
            get { return Driver.knobDelegate; }
            set { Driver.knobDelegate = value; }
        }

        /// <summary>
        /// The note's velocity, 0 to 1, while it is held, else 0.
        /// </summary>
        public static float GetKey(int noteNumber)
        {
            return Driver.GetKey(noteNumber);
        }

        public static bool GetKeyDown(int noteNumber)
        {
            return Driver.GetKeyDown(noteNumber);
        }

        public static bool GetKeyUp(int noteNumber)
        {
            return Driver.GetKeyUp(noteNumber);
        }

        public static float GetKnob(int knobNumber, float defaultValue)
        {
            return Driver.GetKnob(knobNumber, defaultValue);
        }

        public static int[] GetKnobNumbers()
        {
            return Driver.GetKnobNumbers();
        }
    }
}
