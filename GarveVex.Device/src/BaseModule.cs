/*
 * Base type for hardware modules: it holds a settable name, a status that reads 0 and ignores
 * writes, and Enable and Disable that do nothing unless a subclass overrides them.
 */
namespace GarveVex.Device
{
	/// <summary>
	/// 硬件模块父接口
	/// </summary>
	public abstract class BaseModule
	{
		#region 成员变量
		protected string name;
		#endregion

		#region 属性
		/// <summary>
		/// 模块名
		/// <para>使用硬件的软件，可以通过模块来判断设备类型，名称自行定义</para>
		/// </summary>
		public virtual string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public virtual uint Status
		{
			get
			{
				return 0u;
			}
			set
			{
			}
		}
		#endregion

		#region 重载
		public virtual void Enable()
		{
			
		}
		public virtual void Disable()
		{
			
		}
		#endregion
	}
}
