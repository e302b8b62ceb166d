using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GarveVex.Device {
    public delegate void KeyEventHandler(object sender, Key[] onPressedKeys);

    /// <summary>
    /// Polls the Keys array on a background thread about every 100 ms and raises OnKeyEvent while a
    /// key's register holds the pressed value.
    /// </summary>
    public class KeyListener {

        private Thread keyListenerThread;

        private bool isListening = false;

        private Key[] keys;
        public Key[] Keys {
            get { return keys; }
            set { keys = value; }
        }

        public event KeyEventHandler OnKeyEvent;

        /// <summary>
        /// Calling Start again while already listening does nothing, so the pressed value given
        /// first stays in effect until Stop or until the thread ends for want of keys.
        /// </summary>
        public void Start(uint pressedKeyCode) {
            if (isListening && keyListenerThread.IsAlive)
                return;
            isListening = true;
            keyListenerThread = new Thread(() => {
                // Replacing Keys with null or an empty array ends the thread, and Start must then
                // be called again. A thread that a later Start has replaced ends as well.
                while (isListening && keyListenerThread == Thread.CurrentThread && keys != null && keys.Length > 0) {
                    List<Key> pressedKeys = new List<Key>();
                    foreach (Key key in keys) {
                        if (key.Status == pressedKeyCode) {
                            // KeyCode is overwritten with the pressed value of this Start call, so
                            // handlers see that value rather than the one set at construction.
                            key.KeyCode = pressedKeyCode;
                            pressedKeys.Add(key);
                        }
                    }
                    // The event fires on every poll while the key stays held, so handlers receive
                    // repeats about ten times per second.
                    if (OnKeyEvent != null && pressedKeys.Count > 0) {
                        OnKeyEvent(this, pressedKeys.ToArray());
                    }
                    Thread.Sleep(100);
                }
            });
            keyListenerThread.IsBackground = true;
            keyListenerThread.Start();
        }
        public void Stop() {
            // The thread notices this only at its next loop check, up to about 100 ms later.
            isListening = false;
        }
    }
}
