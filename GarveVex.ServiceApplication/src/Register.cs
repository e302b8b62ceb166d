/*
 * Reads and writes registry values. Reads take the root, subkey and name as arguments, while
 * writes use the Domain and SubKey properties, which must be set first. Every call opens its root
 * through RegistryView.Default and disposes the key it opens.
 */
using Microsoft.Win32;

namespace GarveVex.Registry
{
	/// <summary>
	/// 注册表读写
	/// </summary>
	public class Register
	{
		#region 属性
		/// <summary>
		/// 根键
		/// </summary>
		public RegDomain Domain { get; set; }

		/// <summary>
		/// 子键路径
		/// </summary>
		public string SubKey { get; set; }

		/// <summary>
		/// 键值名
		/// </summary>
		public string RegeditKey { get; set; }
		#endregion

		#region 方法
		/// <summary>
		/// 键值是否存在
		/// </summary>
		public bool IsRegeditKeyExist(string name, string subKey, RegDomain domain)
		{
			// A missing subkey and a missing value both count as absent.
			return ReadRegeditKey(name, subKey, domain) != null;
		}

		/// <summary>
		/// 读取键值，不存在时返回null
		/// </summary>
		public object ReadRegeditKey(string name, string subKey, RegDomain domain)
		{
			using (RegistryKey key = OpenBaseKey(domain).OpenSubKey(subKey))
			{
				return key == null ? null : key.GetValue(name);
			}
		}

		/// <summary>
		/// 在Domain的SubKey下写入键值，子键不存在时创建
		/// </summary>
		public void WriteRegeditKey(string name, object value)
		{
			// CreateSubKey opens the path, or creates it when absent, so the write does not fail
			// on a new subkey.
			using (RegistryKey key = OpenBaseKey(Domain).CreateSubKey(SubKey))
			{
				key.SetValue(name, value);
			}
		}

		private static RegistryKey OpenBaseKey(RegDomain domain)
		{
			return RegistryKey.OpenBaseKey((RegistryHive)domain, RegistryView.Default);
		}
		#endregion
	}
}
