/*
 * Builds one device object from an F1 key and five modules, each bound to a fixed physical-memory
 * register through its own DumpPhys. The constructor hands the key to a KeyListener. Callers reach
 * the parts through read-only properties and call Dispose to close the module ports and stop the
 * listener. Guid packs a 36-character ASCII string into nine registers four bytes apart, and reads
 * it back the same way, so the getter and the setter must keep the same address list and order.
 */
using System;
using System.Text;
using GarveVex.Device;

namespace GarveVex.Device
{
	/// <summary>
	/// 服务设备
	/// </summary>
	public class BayTrailDevice
	{
		#region 常量
        /// <summary>
        /// F1按钮键值
        /// </summary>
		public const uint FKEY = 0;
		public const uint nFKEY = 1;
        #endregion

		#region 成员变量
		/// <summary>
		/// Caches the last Guid read or written. The getter overwrites it on every read instead of
		/// returning the cached value.
		/// </summary>
		private string guid;

		/// <summary>
		/// The key is given FKEY as its code and register FED0E238. The constructor makes it the
		/// only key the listener holds.
		/// </summary>
		private Key fKey = new Key()
		{
			Name = "FKey",
            KeyCode = FKEY,
			DumpPhys = new DumpPhys() { PhysAddress = "FED0E238" }
		};
		private KeyListener keyListener = new KeyListener();
        /// <summary>
        /// Each new DumpPhys calls WinIo.Initial, so the field initialisers of one device make six
        /// such calls.
        /// </summary>
        private BarcodeModule barcodeModule = new BarcodeModule()
		{
			Name = "BarcodeModule",
			DumpPhys = new DumpPhys() { PhysAddress = "FED0C5D8" }
		};
		private FingerprintModule fingerprintModule = new FingerprintModule() 
		{
			Name = "FingerprintModule",
			DumpPhys = new DumpPhys() { PhysAddress = "FED0E1A8" }
        };
		private LocationModule locationModule = new LocationModule()
		{
			Name = "LocationModule",
			DumpPhys = new DumpPhys() { PhysAddress = "FED0D048" }
        };
		private RFIDModule rfidModule = new RFIDModule()
		{
			Name = "RFIDModule",
			DumpPhys = new DumpPhys() { PhysAddress = "FED0E1B8" }
		};
        private IDCardModule idCardModule = new IDCardModule()
        {
            Name = "IDCardModule",
            DumpPhys = new DumpPhys() { PhysAddress = "FED0E1B8" }
        };
		#endregion

		#region 属性
		/// <summary>
		/// 按键F1
		/// </summary>
		public Key FKey
		{
			get
			{
				return fKey;
			}
		}

        /// <summary>
        /// 条形码
        /// </summary>
		public BarcodeModule BarcodeModule
		{
			get
			{
				return barcodeModule;
			}
		}

		/// <summary>
		/// 指纹仪
		/// </summary>
		public FingerprintModule FingerprintModule
		{
			get
			{
				return fingerprintModule;
			}
		}
		
        /// <summary>
        /// GPS定位模块
        /// </summary>
		public LocationModule LocationModule
		{
			get
			{
				return locationModule;
			}
		}

		/// <summary>
		/// RFID读卡器
		/// </summary>
		public RFIDModule RFIDModule
		{
			get
			{
				return rfidModule;
			}
        }

        /// <summary>
        /// IC读卡器
        /// </summary>
        public IDCardModule IdCardModule
        {
            get
            {
                return idCardModule;
            }
        }

		/// <summary>
		/// 全局键盘监听类
		/// </summary>
		public KeyListener KeyListener
		{
			get
			{
				return keyListener;
			}
		}

		/// <summary>
		/// 36字节GUID
		/// </summary>
		public string Guid
		{
			get
			{
				// A fresh DumpPhys is built for each of the nine registers on every read, and each
				// one calls WinIo.Initial again.
				DumpPhys g0 = new DumpPhys() { PhysAddress = "7C3720B3" };
				DumpPhys g1 = new DumpPhys() { PhysAddress = "7C3720B7" };
				DumpPhys g2 = new DumpPhys() { PhysAddress = "7C3720BB" };
				DumpPhys g3 = new DumpPhys() { PhysAddress = "7C3720BF" };
				DumpPhys g4 = new DumpPhys() { PhysAddress = "7C3720C3" };
				DumpPhys g5 = new DumpPhys() { PhysAddress = "7C3720C7" };
				DumpPhys g6 = new DumpPhys() { PhysAddress = "7C3720CB" };
				DumpPhys g7 = new DumpPhys() { PhysAddress = "7C3720CF" };
				DumpPhys g8 = new DumpPhys() { PhysAddress = "7C3720D3" };


				// BitConverter uses the host's byte order. On a little-endian machine the low byte
				// of each register becomes the first character of its four-character slice.
				byte[] g0Bytes = BitConverter.GetBytes(g0.PhysValue);
				byte[] g1Bytes = BitConverter.GetBytes(g1.PhysValue);
				byte[] g2Bytes = BitConverter.GetBytes(g2.PhysValue);
				byte[] g3Bytes = BitConverter.GetBytes(g3.PhysValue);
                byte[] g4Bytes = BitConverter.GetBytes(g4.PhysValue);
				byte[] g5Bytes = BitConverter.GetBytes(g5.PhysValue);
				byte[] g6Bytes = BitConverter.GetBytes(g6.PhysValue);
				byte[] g7Bytes = BitConverter.GetBytes(g7.PhysValue);
				byte[] g8Bytes = BitConverter.GetBytes(g8.PhysValue);

				byte[] allByte = new byte[36];
				// Slice k of the result comes from register gk at offset 4*k. For example, g3
				// fills bytes 12 to 15.
				Array.Copy(g0Bytes, 0, allByte, 0, 4);
				Array.Copy(g1Bytes, 0, allByte, 4, 4);
				Array.Copy(g2Bytes, 0, allByte, 8, 4);
				Array.Copy(g3Bytes, 0, allByte, 12, 4);
				Array.Copy(g4Bytes, 0, allByte, 16, 4);
				Array.Copy(g5Bytes, 0, allByte, 20, 4);
				Array.Copy(g6Bytes, 0, allByte, 24, 4);
				Array.Copy(g7Bytes, 0, allByte, 28, 4);
				Array.Copy(g8Bytes, 0, allByte, 32, 4);

				// ASCII decoding turns each byte into one char, so the result has 36 characters,
				// and any byte above 127 becomes '?'.
				this.guid = Encoding.ASCII.GetString(allByte);

				return this.guid;
			}
			set
			{
				// The cache is set before encoding, so it already holds the new string even if a
				// later step throws.
				this.guid = value;
				// A null value throws here. A value that encodes to fewer than 36 bytes makes
				// Array.Copy throw before any register is written. Bytes past 36 are dropped, and
				// non-ASCII characters are encoded as '?'.
				byte[] allByte = Encoding.ASCII.GetBytes(this.guid);

				byte[] g0Bytes = new byte[4];
				byte[] g1Bytes = new byte[4];
				byte[] g2Bytes = new byte[4];
				byte[] g3Bytes = new byte[4];
				byte[] g4Bytes = new byte[4];
				byte[] g5Bytes = new byte[4];
				byte[] g6Bytes = new byte[4];
				byte[] g7Bytes = new byte[4];
				byte[] g8Bytes = new byte[4];

				// Bytes 4k to 4k+3 go to gk, which mirrors the getter's layout.
				Array.Copy(allByte, 0, g0Bytes, 0, 4);
				Array.Copy(allByte, 4, g1Bytes, 0, 4);
				Array.Copy(allByte, 8, g2Bytes, 0, 4);
				Array.Copy(allByte, 12, g3Bytes, 0, 4);
				Array.Copy(allByte, 16, g4Bytes, 0, 4);
				Array.Copy(allByte, 20, g5Bytes, 0, 4);
				Array.Copy(allByte, 24, g6Bytes, 0, 4);
				Array.Copy(allByte, 28, g7Bytes, 0, 4);
				Array.Copy(allByte, 32, g8Bytes, 0, 4);

				DumpPhys g0 = new DumpPhys() { PhysAddress = "7C3720B3" };
				DumpPhys g1 = new DumpPhys() { PhysAddress = "7C3720B7" };
				DumpPhys g2 = new DumpPhys() { PhysAddress = "7C3720BB" };
				DumpPhys g3 = new DumpPhys() { PhysAddress = "7C3720BF" };
				DumpPhys g4 = new DumpPhys() { PhysAddress = "7C3720C3" };
				DumpPhys g5 = new DumpPhys() { PhysAddress = "7C3720C7" };
				DumpPhys g6 = new DumpPhys() { PhysAddress = "7C3720CB" };
				DumpPhys g7 = new DumpPhys() { PhysAddress = "7C3720CF" };
				DumpPhys g8 = new DumpPhys() { PhysAddress = "7C3720D3" };

				// ToUInt32 uses the same host byte order as the getter's GetBytes, so each
				// four-byte slice is written back in the order the getter reads it.
				g0.PhysValue = BitConverter.ToUInt32(g0Bytes, 0);
				g1.PhysValue = BitConverter.ToUInt32(g1Bytes, 0);
				g2.PhysValue = BitConverter.ToUInt32(g2Bytes, 0);
				g3.PhysValue = BitConverter.ToUInt32(g3Bytes, 0);
				g4.PhysValue = BitConverter.ToUInt32(g4Bytes, 0);
				g5.PhysValue = BitConverter.ToUInt32(g5Bytes, 0);
				g6.PhysValue = BitConverter.ToUInt32(g6Bytes, 0);
				g7.PhysValue = BitConverter.ToUInt32(g7Bytes, 0);
				g8.PhysValue = BitConverter.ToUInt32(g8Bytes, 0);
			}
		}
		#endregion

		#region 构造函数
        /// <summary>
        /// 初始化
        /// </summary>
		public BayTrailDevice()
		{
			// Assigns a new one-element array, so the listener holds fKey alone. Nothing here
			// starts the listener.
			keyListener.Keys = new Key[] { fKey };
        }
		/// <summary>
		/// The finalizer repeats the barcode and listener steps of Dispose.
		/// </summary>
		~BayTrailDevice()
		{
			if (barcodeModule != null) barcodeModule.Close();
			if (keyListener != null) keyListener.Stop();
        }
		#endregion

		#region 方法
		/// <summary>
		/// 释放资源
		/// </summary>
		public void Dispose()
		{
			// The barcode module's Close checks IsOpen first, so a second Dispose leaves its port
			// closed without calling Close on it again. The listener is stopped only after all
			// five Close calls return.
			if (barcodeModule != null) barcodeModule.Close();
			if (fingerprintModule != null) fingerprintModule.Close();
			if (locationModule != null) locationModule.Close();
			if (rfidModule != null) rfidModule.Close();
			if (idCardModule != null) idCardModule.Close();
			if (keyListener != null) keyListener.Stop();
        }
        #endregion
    }
}
