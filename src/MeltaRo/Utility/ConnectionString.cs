using System;
using System.Configuration;

namespace MeltaRo.Utility
{
	/// <summary>
	/// ConnectionString 的摘要说明：数据库连接串由配置文件的 ConnectionString 设置提供。
	/// </summary>
	public class ConnectionString
	{
		public static string GetConnectionString()
		{
			return ConfigurationSettings.AppSettings["ConnectionString"];
		}
	}
}
