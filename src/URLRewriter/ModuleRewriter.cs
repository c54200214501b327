using System;
using System.Text.RegularExpressions;
using System.Web;
using URLRewriter.Config;

namespace URLRewriter
{
	/// <summary>
	/// Rewrites each request's path to the target of the first rule of RewriterConfig whose pattern
	/// matches it. "~" stands for the application root on both sides of a rule.
	/// </summary>
	public class ModuleRewriter : IHttpModule
	{
		public void Init(HttpApplication app)
		{
			app.BeginRequest += new EventHandler(this.BeginRequest);
		}

		public void Dispose() {}

		private void BeginRequest(object sender, EventArgs e)
		{
			HttpApplication app = (HttpApplication) sender;
			RewriterRuleCollection rules = RewriterConfiguration.GetConfig().Rules;
			string requestedPath = app.Request.Path;

			for (int i = 0; i < rules.Count; i++)
			{
				Regex re = new Regex("^" + ResolveUrl(app.Request.ApplicationPath, rules[i].LookFor) + "$", RegexOptions.IgnoreCase);
				if (re.IsMatch(requestedPath))
				{
					app.Context.RewritePath(ResolveUrl(app.Request.ApplicationPath, re.Replace(requestedPath, rules[i].SendTo)));
					break;
				}
			}
		}

		private static string ResolveUrl(string appPath, string url)
		{
			if (url.StartsWith("~"))
				return appPath.TrimEnd('/') + url.Substring(1);
			return url;
		}
	}
}
