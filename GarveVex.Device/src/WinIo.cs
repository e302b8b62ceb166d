using System;
using System.Runtime.InteropServices;
using GarveVex.Device;

namespace GarveVex.WinIO
{
	/// <summary>
	/// WinIo驱动库：物理内存读写
	/// <para>WinIo64.dll serves a 64-bit process, WinIo32.dll a 32-bit one. Every Initial is
	/// matched by a Dispose; the driver is opened on the first Initial and shut down only when
	/// every Initial has been disposed again.</para>
	/// </summary>
	public static unsafe class WinIo
	{
		#region 委托
		public delegate bool GetPhysLong(UIntPtr address, uint* value);
		public delegate bool SetPhysLong(UIntPtr address, uint value);
		#endregion

		#region 成员变量
		private static readonly object locker = new object();
		private static readonly bool is64 = BaseDevice.getSystemVersion() == "64bit";
		private static int initialCount = 0;

		/// <summary>
		/// Bound while the driver is initialised, null otherwise.
		/// </summary>
		public static GetPhysLong GetPhysLongDelegate;
		public static SetPhysLong SetPhysLongDelegate;
		#endregion

		#region 方法
		/// <summary>
		/// 初始化WinIo
		/// </summary>
		public static void Initial()
		{
			lock (locker)
			{
				if (initialCount++ > 0)
					return;
				if (is64 ? WinIo64.InitializeWinIo() : WinIo32.InitializeWinIo())
				{
					GetPhysLongDelegate = is64 ? (GetPhysLong)WinIo64.GetPhysLong : WinIo32.GetPhysLong;
					SetPhysLongDelegate = is64 ? (SetPhysLong)WinIo64.SetPhysLong : WinIo32.SetPhysLong;
				}
			}
		}

		/// <summary>
		/// 释放WinIo
		/// </summary>
		public static void Dispose()
		{
			lock (locker)
			{
				if (initialCount == 0 || --initialCount > 0)
					return;
				if (GetPhysLongDelegate != null)
				{
					if (is64)
						WinIo64.ShutdownWinIo();
					else
						WinIo32.ShutdownWinIo();
				}
				GetPhysLongDelegate = null;
				SetPhysLongDelegate = null;
			}
		}
		#endregion

		#region 驱动库
		private static class WinIo64
		{
			[DllImport("WinIo64.dll")]
			public static extern bool InitializeWinIo();
			[DllImport("WinIo64.dll")]
			public static extern void ShutdownWinIo();
			[DllImport("WinIo64.dll")]
			public static extern bool GetPhysLong(UIntPtr address, uint* value);
			[DllImport("WinIo64.dll")]
			public static extern bool SetPhysLong(UIntPtr address, uint value);
		}

		private static class WinIo32
		{
			[DllImport("WinIo32.dll")]
			public static extern bool InitializeWinIo();
			[DllImport("WinIo32.dll")]
			public static extern void ShutdownWinIo();
			[DllImport("WinIo32.dll")]
			public static extern bool GetPhysLong(UIntPtr address, uint* value);
			[DllImport("WinIo32.dll")]
			public static extern bool SetPhysLong(UIntPtr address, uint value);
		}
		#endregion
	}
}
