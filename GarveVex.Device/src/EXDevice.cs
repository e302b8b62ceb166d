/*
 * Gathers one device's hardware: a text identifier stored as nine 32-bit values, one key, a key
 * listener, and five modules that each get a fixed DumpPhys address when their field is
 * initialised. Guid reads or writes those nine values as 36 ASCII bytes, four bytes per value. The
 * constructor gives the single key to the listener, but nothing here starts it, so
 * KeyListener.Start must be called separately. Dispose closes every module and stops the listener;
 * the finalizer releases only two of them.
 */
using System;
using System.Text;
using GarveVex.WinIO;

namespace GarveVex.Device {
    public class EXDevice {

        /// <summary>
        /// Same values as Key.KEYCODE_FKEY (0) and KEYCODE_nFKEY (1); KeyListener.Start compares
        /// each key's Status with the code it is given.
        /// </summary>
        public const uint FKEY = Key.KEYCODE_FKEY;
        public const uint nFKEY = Key.KEYCODE_nFKEY;

        /// <summary>
        /// Keeps only the last text read or written; the getter always reads the nine values again
        /// rather than returning this field.
        /// </summary>
        private string guid;
        public string Guid {
            get {
                // New DumpPhys objects are made on every get, at nine addresses 4 apart, so each
                // read returns current values.
                DumpPhys block7C3720B3 = new DumpPhys { PhysAddress = "7C3720B3" };
                DumpPhys block7C3720B7 = new DumpPhys { PhysAddress = "7C3720B7" };
                DumpPhys block7C3720BB = new DumpPhys { PhysAddress = "7C3720BB" };
                DumpPhys block7C3720BF = new DumpPhys { PhysAddress = "7C3720BF" };
                DumpPhys block7C3720C3 = new DumpPhys { PhysAddress = "7C3720C3" };
                DumpPhys block7C3720C7 = new DumpPhys { PhysAddress = "7C3720C7" };
                DumpPhys block7C3720CB = new DumpPhys { PhysAddress = "7C3720CB" };
                DumpPhys block7C3720CF = new DumpPhys { PhysAddress = "7C3720CF" };
                DumpPhys block7C3720D3 = new DumpPhys { PhysAddress = "7C3720D3" };

                // PhysValue is a uint, so GetBytes yields 4 bytes in machine order; on a
                // little-endian CPU 0x32314241 becomes 0x41 0x42 0x31 0x32, which decodes as
                // "AB12".
                byte[] b7C3720B3 = BitConverter.GetBytes(block7C3720B3.PhysValue);
                byte[] b7C3720B7 = BitConverter.GetBytes(block7C3720B7.PhysValue);
                byte[] b7C3720BB = BitConverter.GetBytes(block7C3720BB.PhysValue);
                byte[] b7C3720BF = BitConverter.GetBytes(block7C3720BF.PhysValue);
                byte[] b7C3720C3 = BitConverter.GetBytes(block7C3720C3.PhysValue);
                byte[] b7C3720C7 = BitConverter.GetBytes(block7C3720C7.PhysValue);
                byte[] b7C3720CB = BitConverter.GetBytes(block7C3720CB.PhysValue);
                byte[] b7C3720CF = BitConverter.GetBytes(block7C3720CF.PhysValue);
                byte[] b7C3720D3 = BitConverter.GetBytes(block7C3720D3.PhysValue);

                // Nine 4-byte blocks fill exactly 36 bytes; block n lands at bytes n*4 to n*4+3,
                // so text order follows address order.
                byte[] guidb = new byte[36];

                Array.Copy(b7C3720B3, 0, guidb, 0, 4);
                Array.Copy(b7C3720B7, 0, guidb, 4, 4);
                Array.Copy(b7C3720BB, 0, guidb, 8, 4);
                Array.Copy(b7C3720BF, 0, guidb, 12, 4);
                Array.Copy(b7C3720C3, 0, guidb, 16, 4);
                Array.Copy(b7C3720C7, 0, guidb, 20, 4);
                Array.Copy(b7C3720CB, 0, guidb, 24, 4);
                Array.Copy(b7C3720CF, 0, guidb, 28, 4);
                Array.Copy(b7C3720D3, 0, guidb, 32, 4);

                // ASCII decoding turns bytes above 0x7F into '?', and zero bytes stay in the
                // string as '\0' characters, so no tail is trimmed.
                guid = Encoding.ASCII.GetString(guidb);

                return guid;
            }
            set {
                guid = value;
                // A null value throws here; non-ASCII characters are encoded as '?'. The encoding
                // must be at least 36 bytes or the copies below throw, and bytes past 36 are not
                // written.
                byte[] guidb = Encoding.ASCII.GetBytes(guid);

                byte[] b7C3720B3 = new byte[4];
                byte[] b7C3720B7 = new byte[4];
                byte[] b7C3720BB = new byte[4];
                byte[] b7C3720BF = new byte[4];
                byte[] b7C3720C3 = new byte[4];
                byte[] b7C3720C7 = new byte[4];
                byte[] b7C3720CB = new byte[4];
                byte[] b7C3720CF = new byte[4];
                byte[] b7C3720D3 = new byte[4];

                Array.Copy(guidb, 0, b7C3720B3, 0, 4);
                Array.Copy(guidb, 4, b7C3720B7, 0, 4);
                Array.Copy(guidb, 8, b7C3720BB, 0, 4);
                Array.Copy(guidb, 12, b7C3720BF, 0, 4);
                Array.Copy(guidb, 16, b7C3720C3, 0, 4);
                Array.Copy(guidb, 20, b7C3720C7, 0, 4);
                Array.Copy(guidb, 24, b7C3720CB, 0, 4);
                Array.Copy(guidb, 28, b7C3720CF, 0, 4);
                Array.Copy(guidb, 32, b7C3720D3, 0, 4);

                DumpPhys block7C3720B3 = new DumpPhys { PhysAddress = "7C3720B3" };
                DumpPhys block7C3720B7 = new DumpPhys { PhysAddress = "7C3720B7" };
                DumpPhys block7C3720BB = new DumpPhys { PhysAddress = "7C3720BB" };
                DumpPhys block7C3720BF = new DumpPhys { PhysAddress = "7C3720BF" };
                DumpPhys block7C3720C3 = new DumpPhys { PhysAddress = "7C3720C3" };
                DumpPhys block7C3720C7 = new DumpPhys { PhysAddress = "7C3720C7" };
                DumpPhys block7C3720CB = new DumpPhys { PhysAddress = "7C3720CB" };
                DumpPhys block7C3720CF = new DumpPhys { PhysAddress = "7C3720CF" };
                DumpPhys block7C3720D3 = new DumpPhys { PhysAddress = "7C3720D3" };

                // ToUInt32 uses the same byte order as GetBytes in the getter, so both directions
                // agree; the writes run one by one in address order, and if one throws the earlier
                // ones are already made.
                block7C3720B3.PhysValue = BitConverter.ToUInt32(b7C3720B3, 0);
                block7C3720B7.PhysValue = BitConverter.ToUInt32(b7C3720B7, 0);
                block7C3720BB.PhysValue = BitConverter.ToUInt32(b7C3720BB, 0);
                block7C3720BF.PhysValue = BitConverter.ToUInt32(b7C3720BF, 0);
                block7C3720C3.PhysValue = BitConverter.ToUInt32(b7C3720C3, 0);
                block7C3720C7.PhysValue = BitConverter.ToUInt32(b7C3720C7, 0);
                block7C3720CB.PhysValue = BitConverter.ToUInt32(b7C3720CB, 0);
                block7C3720CF.PhysValue = BitConverter.ToUInt32(b7C3720CF, 0);
                block7C3720D3.PhysValue = BitConverter.ToUInt32(b7C3720D3, 0);
            }
        }

        /// <summary>
        /// The only key the listener polls; KeyListener overwrites its KeyCode with the code passed
        /// to Start each time the key matches.
        /// </summary>
        private Key fKey = new Key {
            Name = "FKey",
            KeyCode = EXDevice.FKEY,
            DumpPhys = new DumpPhys {
                PhysAddress = "FED0E238",
            },
        };
        public Key FKey {
            get { return fKey; }
        }
        
        private KeyListener keyListener = new KeyListener();
        public KeyListener KeyListener {
            get { return keyListener; }
        }

        private BarcodeModule barcodeModule = new BarcodeModule {
            Name = "BarcodeModule",
            DumpPhys = new DumpPhys {
                PhysAddress = "FED0C5D8",
            },
        };
        public BarcodeModule BarcodeModule {
            get { return barcodeModule; }
        }

        /// <summary>
        /// Status, Enable and Disable act on this DumpPhys; with no DumpPhys the module would
        /// report 0 and its Open would never open the port.
        /// </summary>
        private FingerprintModule fingerprintModule = new FingerprintModule {
            Name = "FingerprintModule",
            DumpPhys = new DumpPhys {
                PhysAddress = "FED0E1A8",
            },
        };
        public FingerprintModule FingerprintModule {
            get { return fingerprintModule; }
        }

        private LocationModule locationModule = new LocationModule {
            Name = "LocationModule",
            DumpPhys = new DumpPhys {
                PhysAddress = "FED0D048",
            },
        };
        public LocationModule LocationModule {
            get { return locationModule; }
        }

        private RFIDModule rfidModule = new RFIDModule {
            Name = "RFIDModule",
            DumpPhys = new DumpPhys {
                PhysAddress = "FED0E1B8",
            },
        };
        public RFIDModule RFIDModule {
            get { return rfidModule; }
        }

        /// <summary>
        /// Given the same address string as rfidModule.
        /// </summary>
        private IDCardModule idCardModule = new IDCardModule {
            Name = "IDCardModule",
            DumpPhys = new DumpPhys {
                PhysAddress = "FED0E1B8",
            },
        };
        public IDCardModule IdCardModule {
            get { return idCardModule; }
        }

        public EXDevice() {
            // Field initialisers run before this body, so fKey is already built when it becomes
            // the listener's only key.
            keyListener.Keys = new Key[] { fKey };
        }
        /// <summary>
        /// Only the barcode module and the key listener are released here; the serial-port modules
        /// are left for Dispose to close.
        /// </summary>
        ~EXDevice() {
            if (barcodeModule != null)
                barcodeModule.Close();
            if (keyListener != null)
                keyListener.Stop();
        }
        /// <summary>
        /// Closes the four serial modules, whose Close skips a port that is already shut, and the
        /// barcode module, then stops the listener; no Disable is called, so values written by
        /// Enable are left as they are.
        /// </summary>
        public void Dispose() {
            if (barcodeModule != null)
                barcodeModule.Close();
            if (fingerprintModule != null)
                fingerprintModule.Close();
            if (locationModule != null)
                locationModule.Close();
            if (rfidModule != null)
                rfidModule.Close();
            if (idCardModule != null)
                idCardModule.Close();
            // Stop only clears the listener's flag; its thread ends at the next loop check, within
            // about one 100 ms poll.
            if (keyListener != null)
                keyListener.Stop();
        }
    }
}
