/*
 * Collects this model's F1 key and five hardware modules, each given a physical-memory register
 * through a DumpPhys when the fields initialise. The constructor passes the key to a KeyListener.
 * The key here uses its own large constants and register FED8C860, while the modules share the
 * addresses used by the sibling classes. Dispose closes the modules then stops the listener, and
 * the finalizer covers only the barcode module and the listener.
 */
namespace GarveVex.Device
{
	/// <summary>
	/// 服务设备
	/// </summary>
	public class SelbeRia62H
	{
		#region 常量
		/// <summary>
		/// F1按钮键值
		/// </summary>
		public const uint FKEY = 0x4c908200;
		public const uint nFKEY = 0x4c908201;
        #endregion

		#region 成员变量
		/// <summary>
		/// The key's code is nFKEY and its register is FED8C860. The constructor puts it alone in
		/// the listener's key list.
		/// </summary>
		private Key fKey = new Key()
		{
			Name = "FKey",
            KeyCode = nFKEY,
			DumpPhys = new DumpPhys() { PhysAddress = "FED8C860" }
		};
		private KeyListener keyListener = new KeyListener();
		/// <summary>
		/// Constructing each DumpPhys calls WinIo.Initial, so one device of this class makes six
		/// calls: one for the key and five for the modules.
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
        /// Always returns the listener configured by the constructor, so callers share one key
        /// list.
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
		public SelbeRia62H()
		{
			// Gives the listener a new array whose only element is fKey. The listener is not
			// started here.
			keyListener.Keys = new Key[] { fKey };
        }
		/// <summary>
		/// The finalizer runs the barcode and listener steps of Dispose, so after an explicit
		/// Dispose they execute twice.
		/// </summary>
		~SelbeRia62H()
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
			// The fingerprint, location, RFID and ID card modules are then closed in order, and
			// the listener is stopped last.
			if (fingerprintModule != null) fingerprintModule.Close();
			if (locationModule != null) locationModule.Close();
			if (rfidModule != null) rfidModule.Close();
			if (idCardModule != null) idCardModule.Close();
			if (keyListener != null) keyListener.Stop();
        }
        #endregion
    }
}
