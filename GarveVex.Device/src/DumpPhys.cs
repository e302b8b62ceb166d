/*
 * Reads and writes one 32-bit value at a physical address that is held as a hex string, going
 * through the WinIo delegates. Each instance calls WinIo.Initial when built and WinIo.Dispose when
 * finalized.
 */
using System;
using System.Globalization;
using GarveVex.WinIO;

namespace GarveVex.Device
{
	/// <summary>
	/// DumpPhys对物理地址的操作类
	/// </summary>
	public class DumpPhys
	{
		#region 成员变量
		/// <summary>
		/// 设备物理地址
		/// </summary>
		protected string physAddress;
		#endregion

		#region 构造函数
        /// <summary>
        /// 初始化
        /// </summary>
		public DumpPhys()
		{
			WinIo.Initial();
        }
		~DumpPhys()
		{
			WinIo.Dispose();
		}
		#endregion

		#region 属性
		/// <summary>
		/// 物理地址
		/// </summary>
		public string PhysAddress
		{
			get
			{
				return physAddress;
			}
			set
			{
				physAddress = value;
			}
		}

        /// <summary>
        /// 通过GetPhysLong获取地址值
        /// </summary>
		public unsafe uint PhysValue
		{
			get
			{
                uint value = 0;
				// The address is parsed as hex on every access; for example, "FED0E238" gives
				// 0xFED0E238. A null or non-hex address throws, and if the delegate is unset the
				// read returns 0.
				ulong memAddr = ulong.Parse(physAddress, NumberStyles.HexNumber);
                if(WinIo.GetPhysLongDelegate != null)
				{
					WinIo.GetPhysLongDelegate((UIntPtr)memAddr, &value);
				}

				return value;
			}
			set
			{
				ulong memAddr = ulong.Parse(physAddress, NumberStyles.HexNumber);
                // If the delegate is unset, the write is skipped without any error.
                if (WinIo.SetPhysLongDelegate != null)
				{
					WinIo.SetPhysLongDelegate((UIntPtr)memAddr, value);
				}
			}
		}
		#endregion
	}
}
