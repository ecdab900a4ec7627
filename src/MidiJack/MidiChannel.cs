/*
 * Defines sixteen MIDI channels numbered from zero, plus an All value.
 */
using UnityEngine;

namespace MidiJack
{
    public enum MidiChannel {
        Ch1 = 0, 
        Ch2, Ch3, Ch4, Ch5, Ch6, Ch7, Ch8,
        Ch9,  Ch10, Ch11, Ch12, Ch13, Ch14, Ch15, Ch16,
        All 
    }
}
