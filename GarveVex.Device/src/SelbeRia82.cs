/*
 * Puts together this model's F1 key and five modules, each reading and writing a fixed
 * physical-memory register through its own DumpPhys. The constructor registers the key as the
 * KeyListener's only key. The parts are available only through getters. Dispose closes all five
 * modules before stopping the listener, whereas the finalizer covers just the barcode module and
 * the listener.
 */
namespace GarveVex.Device
{
	/// <summary>
	/// 服务设备
	/// </summary>
	public class SelbeRia82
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
		/// This key uses nFKEY as its code and register FED0E238, and it is the one key the
		/// listener is given.
		/// </summary>
		private Key fKey = new Key()
		{
			Name = "FKey",
            KeyCode = nFKEY,
			DumpPhys = new DumpPhys() { PhysAddress = "FED0E238" }
		};
		private KeyListener keyListener = new KeyListener();
		/// <summary>
		/// Each DumpPhys here calls WinIo.Initial in its constructor, six calls per device counting
		/// the key.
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
			DumpPhys = new DumpPhys() { PhysAddress = "FED8C410" }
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

        public BarcodeModule BarcodeModule
        {
            get
            {
                return barcodeModule;
            }
        }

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
        /// Exposes the constructor-configured listener. The same object comes back on every call.
        /// </summary>
        public KeyListener KeyListener
        {
            get
            {
                return keyListener;
            }
        }
		#endregion

		#region 构造函数
		public SelbeRia82()
		{
			// The listener's keys become a fresh array holding only fKey. This constructor does
			// not start the listener.
			keyListener.Keys = new Key[] { fKey };
        }
		/// <summary>
		/// The finalizer runs the barcode and listener steps of Dispose, so after an explicit
		/// Dispose they execute twice.
		/// </summary>
		~SelbeRia82()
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
			// Every module's open port is closed, whatever its power state.
			if (barcodeModule != null) barcodeModule.Close();
			// The other modules close in field order after the barcode module, and the listener is
			// stopped only after the last Close returns.
			if (fingerprintModule != null) fingerprintModule.Close();
			if (locationModule != null) locationModule.Close();
			if (rfidModule != null) rfidModule.Close();
			if (idCardModule != null) idCardModule.Close();
			if (keyListener != null) keyListener.Stop();
        }
        #endregion
    }
}
