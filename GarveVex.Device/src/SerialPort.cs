/*
 * Extends the framework serial port to hand each burst of received bytes to OnDataReceived as one
 * array, and to make Close wait until a receive in progress has finished. The two flags are shared
 * between the receive thread and the thread calling Close. Open and Close hide the base methods
 * with new, so calls made through a System.IO.Ports.SerialPort reference skip this waiting.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace GarveVex.Device {
    public delegate void DataReceivedEventHandler(byte[] data);

    public class SerialPort : System.IO.Ports.SerialPort {
        public event DataReceivedEventHandler OnDataReceived;

        private bool isListening = false;
        private bool isClosing = false;

        public SerialPort() {
            // 2048-byte driver buffers; NewLine "\r\n" affects only ReadLine and WriteLine, not
            // the byte event.
            this.ReadBufferSize = 2048;
            this.WriteBufferSize = 2048;
            this.NewLine = "\r\n";
            this.DataReceived += SerialPort_DataReceived;
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            try {
                // Set before isClosing is checked, so Close either sees this receive and waits
                // for it, or this receive sees Close and returns.
                isListening = true;
                if (isClosing)
                    return;
                if (IsOpen) {//此时可能off了
                    if (this.BytesToRead > 0) {
                        // The 10 ms pause lets more bytes of the same burst arrive before
                        // BytesToRead sizes the array.
                        System.Threading.Thread.Sleep(10);
                        // Read may return fewer bytes than requested, so the array is cut to the
                        // count read.
                        byte[] recBuff = new byte[this.BytesToRead];
                        Array.Resize(ref recBuff, this.Read(recBuff, 0, recBuff.Length));

                        if (OnDataReceived != null) OnDataReceived(recBuff);
                    }
                }
            }
            catch (Exception ex) {
                throw ex;
            }
            finally {
                isListening = false;
            }
        }

        public new void Open() {
            try {
                if (!this.IsOpen) {
                    base.Open();
                }
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        public new void Close() {
            try {
                if (this.IsOpen) {
                    isClosing = true;
                    // DoEvents keeps a calling UI thread pumping messages while it waits; with no
                    // receive running the loop exits at once.
                    while (isListening)
                        System.Windows.Forms.Application.DoEvents();
                    base.Close();
                    isClosing = false;
                }
            }
            catch (Exception ex) {
                throw ex;
            }
        }
    }
}
