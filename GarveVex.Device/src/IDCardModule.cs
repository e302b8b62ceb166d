/*
 * Puts a serial port behind a DumpPhys flag: Enable stores 1, Disable stores 0, and Status returns
 * the stored value, or 0 without a DumpPhys. Open acts only when Status equals 1, so a module not
 * yet enabled leaves the port closed and raises no error. Every byte array the port delivers is
 * forwarded as is through OnDataReceived.
 */
using GarveVex.WinIO;

namespace GarveVex.Device {
    public class IDCardModule : BaseModule {
        private DumpPhys dumpPhys;

        private SerialPort serialPort;

        /// <summary>
        /// Constructor defaults; the PortName and BaudRate properties replace them, PortName only
        /// while the port is closed.
        /// </summary>
        private readonly string SERIALPORT_PORTNAME = "COM4";
        private readonly int SERIALPORT_BAUDRATE = 9600;

        public event DataReceivedEventHandler OnDataReceived;

        public bool IsOpen {
            get { return serialPort.IsOpen; }
        }

        public string PortName {
            get {
                return serialPort.PortName;
            }
            set {
                serialPort.PortName = value;
            }
        }

        public int BaudRate {
            get {
                return serialPort.BaudRate;
            }
            set {
                serialPort.BaudRate = value;
            }
        }

        public DumpPhys DumpPhys {
            get { return dumpPhys; }
            set { dumpPhys = value; }
        }

        public IDCardModule() {
            serialPort = new SerialPort();
            serialPort.PortName = SERIALPORT_PORTNAME;
            serialPort.BaudRate = SERIALPORT_BAUDRATE;
            serialPort.OnDataReceived += SerialPort_OnDataReceived;
        }

        /// <summary>
        /// Called on the port's receive thread rather than the caller's, so handlers must not
        /// assume a UI thread.
        /// </summary>
        private void SerialPort_OnDataReceived(byte[] data) {
            if (OnDataReceived != null) OnDataReceived(data);
        }

        override public uint Status {
            get {
                if (dumpPhys == null)
                    return 0;
                return dumpPhys.PhysValue;
            }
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

        public void Open() {
            if (Status == 0x01) {
                serialPort.Open();
            }
        }

        /// <summary>
        /// Closes the port whenever it is open, whatever the power state.
        /// </summary>
        public void Close() {
            if (serialPort.IsOpen) {
                serialPort.Close();
            }
        }
    }
}
