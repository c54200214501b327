/*
 * Holds helpers shared by the pages: script snippets written into responses, resource strings, a
 * fresh challenge value, the current member looked up from the forms ticket, and saving a fetched
 * page as a static file.
 */
using System;
using System.IO;
using System.Net;
using System.Resources;
using System.Text;
using System.Web;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// WebUtils 的摘要说明：页面共用的脚本、资源字符串和当前登录会员。
	/// </summary>
	public class WebUtils
	{
		private static ResourceManager strings = new ResourceManager("MeltaRo.WebUI.Strings", typeof(WebUtils).Assembly);

		//弹出提示框的脚本
		public static string ShowMsg(string msg)
		{
			// Backslashes are doubled before quotes are escaped, so the backslash added for a
			// quote is not doubled again.
			return "<script language=javascript>alert('" + msg.Replace("\\", "\\\\").Replace("'", "\\'") + "');</script>";
		}

		//转到指定网址的脚本
		public static string Redirect(string url)
		{
			return "<script language=javascript>window.location.href='" + url.Replace("\\", "\\\\").Replace("'", "\\'") + "';</script>";
		}

		//取得资源字符串
		public static string GetString(string key)
		{
			return strings.GetString(key);
		}

		//发送给U盾的随机数，每次都不同
		public static string GetUKeyChallengeString()
		{
			return Guid.NewGuid().ToString("N");
		}

		//当前登录的会员：表单验证票据的名称为会员编号
		public static MemberDetails CurrentUser
		{
			// The identity name must be a member ID, as Login sets it; any other name makes
			// int.Parse throw.
			get { return new MemberDB().GetMemberDetails(int.Parse(HttpContext.Current.User.Identity.Name)); }
		}

		//为逗号分隔的名称加上首尾分隔符，使整个名称才能匹配：WebUtils.LeeAddSign("a,b,") 为 ",a,b,"
		public static string LeeAddSign(string names)
		{
			return "," + names.Trim(',') + ",";
		}

		//把 url 的页面保存为网站 folder 目录下的静态文件 name.html
		public static bool CreateHtml(string url, string name, string folder)
		{
			try
			{
				WebClient client = new WebClient();
				client.Encoding = Encoding.UTF8;
				string html = client.DownloadString(url);
				// The file is written under the application root, replacing any earlier copy. Any
				// failure in the download or the write returns false.
				File.WriteAllText(Path.Combine(Path.Combine(HttpRuntime.AppDomainAppPath, folder), name + ".html"), html, Encoding.UTF8);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
