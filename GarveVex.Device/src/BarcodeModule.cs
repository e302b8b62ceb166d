/*
 * Pairs a serial port with a physical-memory register that is reached through DumpPhys and gates
 * the port. Enable writes 1 to the register, Disable writes 0, and Open opens the port only while
 * the register reads 1. Bytes that arrive on the port are passed straight on to any OnDataReceived
 * subscribers.
 */
namespace GarveVex.Device
{
	/// <summary>
	/// 硬件物理设备，继承该类，实现设备启用/禁用正常通讯，获取设备当前的状态
	/// </summary>
	public class BarcodeModule : BaseModule
	{
		private readonly string SERIALPORT_PORTNAME = "COM4";
		private readonly int SERIALPORT_BAUDRATE = 9600;

		#region 成员变量
		/// <summary>
		/// Stays null until a caller assigns DumpPhys. Until then Status reads 0 and both Enable
		/// and Disable do nothing.
		/// </summary>
		private DumpPhys dumpPhys;
        private SerialPort serialPort;
		public event DataReceivedEventHandler OnDataReceived;
		#endregion

		#region 属性
		public bool IsOpen
		{
			get
			{
				return serialPort.IsOpen;
			}
		}

		public string PortName
		{
			get
			{
				return serialPort.PortName;
			}
			set
			{
				serialPort.PortName = value;
			}
		}

		public int BaudRate
		{
			get
			{
				return serialPort.BaudRate;
			}
			set
			{
				serialPort.BaudRate = value;
			}
		}

		public DumpPhys DumpPhys
		{
			get
			{
				return dumpPhys;
			}
			set
			{
				dumpPhys = value;
			}
		}
		#endregion

		public BarcodeModule()
		{
			serialPort = new SerialPort();
			serialPort.PortName = SERIALPORT_PORTNAME;
			serialPort.BaudRate = SERIALPORT_BAUDRATE;
			// The handler is attached once, in the constructor rather than in Open, so reopening
			// the port never adds a second forwarding handler.
			serialPort.OnDataReceived += SerialPort_OnDataReceived;
		}

		private void SerialPort_OnDataReceived(byte[] data)
		{
			if (OnDataReceived != null)
				OnDataReceived(data);
		}

		#region 重写
		public override uint Status
		{
			get
			{
				return dumpPhys == null ? 0u : dumpPhys.PhysValue;
			}
		}

		public override void Enable()
		{
			if (dumpPhys != null)
			{
				dumpPhys.PhysValue = 1u;
			}
		}

		public override void Disable()
		{
			if (dumpPhys != null)
			{
				dumpPhys.PhysValue = 0u;
			}
		}

		public void Open()
		{
			// The register must read exactly 1. A read of 0, or of 3, leaves the port closed and
			// raises no error.
			if (Status == 1u)
			{
				serialPort.Open();
			}
		}

		/// <summary>
		/// This closes the port whenever it is open, even if the module was disabled first.
		/// </summary>
		public void Close()
		{
			if (serialPort.IsOpen)
			{
				serialPort.Close();
			}
		}
		#endregion
	}
}
