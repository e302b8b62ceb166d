using System;
using System.Runtime.InteropServices;

namespace GarveVex.WinAPI
{
	/// <summary>
	/// user32.dll窗口函数
	/// </summary>
	public static class User32
	{
		/// <summary>
		/// 切换到指定窗口
		/// </summary>
		[DllImport("user32.dll")]
		public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

		/// <summary>
		/// 设置窗口位置与Z序；hWndInsertAfter为-1时置顶
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
	}
}
