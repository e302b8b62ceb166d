/*
 * Maps each root key to its RegistryHive value, so one cast converts.
 */
using Microsoft.Win32;

namespace GarveVex.Registry
{
	/// <summary>
	/// 注册表根键
	/// </summary>
	public enum RegDomain
	{
		LocalMachine = RegistryHive.LocalMachine
	}
}
