/*
 * Creates a hidden game object that survives scene loads and runs a supplied callback every frame,
 * giving code outside any component a per-frame hook.
 */
using UnityEngine;

namespace MidiJack
{
    public class MidiStateUpdater : MonoBehaviour
    {
        public delegate void Callback ();
        Callback _callback;

        public static void CreateGameObject(Callback callback)
        {
            var go = new GameObject("MIDI Updater");
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;

            var updater = go.AddComponent<MidiStateUpdater>();
            updater._callback = callback;
        }

        void Update()
        {
            // Update assumes CreateGameObject assigned a non-null callback.
            _callback();
        }
    }
}
