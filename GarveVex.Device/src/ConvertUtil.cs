using System.Text;

namespace GarveVex.Util
{
	/// <summary>
	/// 数据转换
	/// </summary>
	public static class ConvertUtil
	{
		/// <summary>
		/// Renders each byte as two upper-case hex digits, in order and without separators.
		/// </summary>
		public static string ByteArrayToHexString(byte[] data)
		{
			StringBuilder sb = new StringBuilder(data.Length * 2);
			foreach (byte b in data)
			{
				sb.Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
