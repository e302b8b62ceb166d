/*
 * Abstract base with one static helper that names the running process's pointer width.
 */
using System;

namespace GarveVex.Device {
    public abstract class BaseDevice {
        public BaseDevice() {
        }

        public static String getSystemVersion() {
            String version = null;
            // IntPtr.Size is the pointer size of the process, so a 32-bit process on a 64-bit OS
            // still gets "32bit".
            if (IntPtr.Size == 4) {
                version = "32bit";

            }
            else if (IntPtr.Size == 8) {
                version = "64bit";
            }
            else {
                version = "unknow";
            }

            return version;
        }
    }
}
