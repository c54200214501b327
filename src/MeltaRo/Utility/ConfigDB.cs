/*
 * Reads the site settings from the first row of the Config table into a ConfigDetails. With no
 * row, every field keeps its default: the strings are null, the number is 0 and the flag is false.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 网站设置
	/// </summary>
	public class ConfigDetails
	{
		public bool uKeyEnabled;
		public string UKeyCode;//U盾管理代码
		public string Path;
		public string SiteLogo;
		public string DefaultHeadAD;
		public int ProductPageSize;
		public string html;//非空时生成静态首页
	}

	/// <summary>
	/// ConfigDB 的摘要说明。
	/// </summary>
	public class ConfigDB
	{
		//取得网站设置
		public ConfigDetails GetSystemConfig()
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 UKeyEnabled,UKeyCode,Path,SiteLogo,DefaultHeadAD,ProductPageSize,Html FROM Config", conn);
			conn.Open();
			OleDbDataReader reader = cmd.ExecuteReader();

			ConfigDetails details = new ConfigDetails();
			if (reader.HasRows)
			{
				reader.Read();
				// The flag is on only when the stored value's text is exactly "1"; any other
				// value, including a null column, reads as off.
				details.uKeyEnabled = reader.GetValue(0).ToString()=="1" ? true : false;
				details.UKeyCode = reader.GetString(1);
				details.Path = reader.GetString(2);
				details.SiteLogo = reader.GetString(3);
				details.DefaultHeadAD = reader.GetString(4);
				details.ProductPageSize = reader.GetInt32(5);
				details.html = reader.GetString(6);
			}
			reader.Close();
			conn.Close();
			return details;
		}
	}
}
