/*
 * A key whose state is its DumpPhys value: Status reads it, or returns 0 when no DumpPhys is set,
 * and KeyListener reports the key whenever Status equals the code given to Start.
 */
using GarveVex.WinIO;

namespace GarveVex.Device {
    public class Key : BaseModule {
        /// <summary>
        /// KeyListener writes the matched code into KeyCode, so after a report KeyCode holds the
        /// value passed to Start.
        /// </summary>
        public const uint KEYCODE_FKEY = 0x00;
        public const uint KEYCODE_nFKEY = 0x01;

        private uint keyCode;

        private DumpPhys dumpPhys;

        public DumpPhys DumpPhys {
            get { return dumpPhys; }
            set { dumpPhys = value; }
        }
        
        public Key() { }

        override public uint Status {
            get {
                if (dumpPhys == null)
                    return 0;
                return dumpPhys.PhysValue;
            }
        }

        public uint KeyCode {
            get { return keyCode; }
            set { keyCode = value; }
        }

        override public void Enable() {
            if (dumpPhys != null) {
                dumpPhys.PhysValue = 1;
            }
        }

        override public void Disable() {
            if (dumpPhys != null) {
                dumpPhys.PhysValue = 0;
            }
        }
    }
}
