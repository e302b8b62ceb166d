namespace GarveVex.Device
{
	/// <summary>
	/// 服务设备
	/// </summary>
	public class CherryTrailDevice
	{
		#region 常量
        /// <summary>
        /// F1按钮键值
        /// </summary>
		public const uint FKEY = 0;
		/// <summary>
		/// The key objects are given nFKEY as their code, except where FKEY is used.
		/// </summary>
		public const uint nFKEY = 1;
        #endregion

		#region 成员变量
		/// <summary>
		/// Each register address is specific to this board. The location register differs from the
		/// one used on the BayTrail board.
		/// </summary>
		private Key fKey = new Key()
		{
			Name = "FKey",
            KeyCode = FKEY,
			DumpPhys = new DumpPhys() { PhysAddress = "FED0E238" }
		};
		private KeyListener keyListener = new KeyListener();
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
		/// <summary>
		/// The RFID and ID-card modules share the register FED0E1B8. Enabling or disabling one
		/// switches the other too, and both report the same Status.
		/// </summary>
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
		#endregion

		#region 构造函数
		public CherryTrailDevice()
		{
			// The listener watches only this device's function key.
			keyListener.Keys = new Key[] { fKey };
        }
		/// <summary>
		/// The finalizer repeats the barcode Close and the Stop of Dispose. Calling Dispose
		/// explicitly runs them again when the object is collected.
		/// </summary>
		~CherryTrailDevice()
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
			if (fingerprintModule != null) fingerprintModule.Close();
			if (locationModule != null) locationModule.Close();
			if (rfidModule != null) rfidModule.Close();
			if (idCardModule != null) idCardModule.Close();
			if (keyListener != null) keyListener.Stop();
        }
        #endregion
    }
}
