/*
 * Unpacks a packed 64-bit MIDI event: the low 32 bits are the source, followed by the status,
 * data1 and data2 bytes, and the top byte is dropped.
 */
using UnityEngine;

namespace MidiJack
{
    public struct MidiMessage
    {
        public uint source;
        public byte status;
        public byte data1;
        public byte data2;
        public MidiMessage(ulong data)
        {
            // For example, 0x00403C9000000001 gives source 1, status 90, data1 3C and data2 40.
            this.source = (uint)(data & 0xFFFFFFFF);
            this.status = (byte)((data >> 32) & 0xFF);
            this.data1 = (byte)((data >> 40) & 0xFF);
            this.data2 = (byte)((data >> 48) & 0xFF);
        }
        public override string ToString()
        {
            return string.Format("s({0:X2}) d({1:X2},{2:X2}) from {3:X8}", this.status, this.data1, this.data2, this.source);
        }
    }
}
