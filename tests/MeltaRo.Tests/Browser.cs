/*
 * A test client for the running site that keeps one cookie jar, so a sign-in persists across every
 * later request. Send is the only route to the server: it stores the status, content type, final
 * path and body in the public fields. Post then rebuilds its form from that stored Page and
 * resolves the form's action against the stored Path. A page must therefore be fetched before Post
 * is called, as SignIn does with the login page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace MeltaRo.Tests
{
	/// <summary>
	/// Opens the site that test.sh started (MELTARO_URL) as a browser does: it keeps the cookies,
	/// follows redirects, and posts a page's form back with the values the page holds.
	/// </summary>
	public class Browser
	{
		public static readonly string Site = Environment.GetEnvironmentVariable("MELTARO_URL");
		private CookieContainer cookies = new CookieContainer();
		public string Page = "";
		public string Path = "";
		public int Status;
		public string ContentType;

		public static Browser SignIn(string name)
		{
			Browser browser = new Browser();
			browser.Get("/Admin/Login.aspx");
			// The name is sent as both user name and password. The button's name and value are
			// included so ASP.NET treats the post as a click on it.
			browser.Post("txtName", name, "txtPassword", name, "btnLogin", "登录");
			return browser;
		}

		public string Get(string path)
		{
			return Send(path, null);
		}

		/// <summary>
		/// Posts the page's form: its hidden and text fields, ticked boxes and chosen options, with
		/// the given names set to the given values (null leaves the field out).
		/// </summary>
		public string Post(params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(Page, "<input ([^>]*)>"))
			{
				string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
				// As in a browser, unticked checkboxes are left out. A ticked box with no value
				// attribute posts "on".
				if (type == "hidden" || type == "text" || ((type == "checkbox") && input.Value.Contains("checked=")))
					form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
			}
			foreach (Match select in Regex.Matches(Page, "(?s)<select name=\"([^\"]+)\".*?</select>"))
			{
				Match option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				// With no selected option, the first option is posted, as a browser does. A select
				// with no options is left out.
				if (!option.Success) option = Regex.Match(select.Value, "<option value=\"([^\"]*)\"");
				if (option.Success) form[select.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
			}
			foreach (Match area in Regex.Matches(Page, "<textarea name=\"([^\"]+)\"[^>]*>([^<]*)</textarea>"))
				form[area.Groups[1].Value] = WebUtility.HtmlDecode(area.Groups[2].Value);
			// Fields must come in name/value pairs; an odd count reads past the end of the array.
			for (int i = 0; i < fields.Length; i += 2)
				if (fields[i + 1] == null) form.Remove(fields[i]); else form[fields[i]] = fields[i + 1];

			StringBuilder body = new StringBuilder();
			foreach (KeyValuePair<string, string> field in form)
				body.Append(WebUtility.UrlEncode(field.Key) + "=" + WebUtility.UrlEncode(field.Value) + "&");
			// The action is relative to the current page. For example, Path "/Admin/Login.aspx"
			// with action "./Login.aspx?a=1" gives "/Admin/Login.aspx?a=1".
			string action = WebUtility.HtmlDecode(Regex.Match(Page, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
			return Send(new Uri(new Uri(Site + Path), action).PathAndQuery, body.ToString());
		}

		/// <summary>
		/// The messages of the page's alert scripts.
		/// </summary>
		public List<string> Alerts()
		{
			List<string> alerts = new List<string>();
			foreach (Match alert in Regex.Matches(Page, @"alert\('([^']*)'\)"))
				alerts.Add(alert.Groups[1].Value);
			return alerts;
		}

		/// <summary>
		/// The postback target of the grid row that shows text.
		/// </summary>
		public string RowCommand(string text)
		{
			foreach (Match row in Regex.Matches(Page, "(?s)<tr[^>]*>.*?</tr>"))
				if (row.Value.Contains(text))
					return Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]+)&#39;").Groups[1].Value;
			return null;
		}

		private static string Attribute(string tag, string name)
		{
			Match attribute = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
			return attribute.Success ? WebUtility.HtmlDecode(attribute.Groups[1].Value) : null;
		}

		private string Send(string path, string form)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Site + path);
			request.CookieContainer = cookies;
			if (form != null)
			{
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				byte[] bytes = Encoding.UTF8.GetBytes(form);
				using (Stream stream = request.GetRequestStream())
					stream.Write(bytes, 0, bytes.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e)
			{
				// Error statuses such as 404 or 500 still carry a response, which is read so tests
				// can check Status. Only failures with no response are rethrown.
				if (e.Response == null) throw;
				response = (HttpWebResponse)e.Response;
			}
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				Status = (int)response.StatusCode;
				ContentType = response.ContentType;
				// ResponseUri is the address after redirects, so Path names the page actually
				// shown.
				Path = response.ResponseUri.AbsolutePath;
				Page = reader.ReadToEnd();
			}
			return Page;
		}
	}
}
