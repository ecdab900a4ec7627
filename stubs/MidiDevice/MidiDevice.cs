// Stands in for the MIDI keyboard and its native input plugin: a queue of packed 64-bit messages in
// the layout that MidiMessage reads. The host pushes to it; MidiDriver takes from it each frame.
using System.Collections.Generic;

namespace MidiJack
{
    public static class MidiDevice
    {
        static readonly Queue<ulong> _queue = new Queue<ulong>();

        /// <summary>
        /// Queues one message from source 0: status in bits 32 to 39, data in 40 to 47 and 48 to 55.
        /// </summary>
        public static void Push(byte status, byte data1, byte data2)
        {
            _queue.Enqueue((ulong)status << 32 | (ulong)data1 << 40 | (ulong)data2 << 48);
        }

        /// <summary>
        /// The oldest queued message, or 0 when none is left.
        /// </summary>
        public static ulong Dequeue()
        {
            return _queue.Count > 0 ? _queue.Dequeue() : 0;
        }
    }
}
