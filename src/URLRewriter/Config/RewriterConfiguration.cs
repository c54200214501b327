/*
 * Holds the URL rewriting rules deserialized from the RewriterConfig section and keeps them in the
 * ASP.NET cache.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Configuration;

namespace URLRewriter.Config
{
	/// <summary>
	/// Summary description for Configuration.
	/// </summary>
	[XmlRoot("RewriterConfig")]
	[Serializable()]
	public class RewriterConfiguration
	{
		#region [ Fields ]

		private RewriterRuleCollection rules;

		#endregion

		public static RewriterConfiguration GetConfig()
		{
			// The first call loads the section, which runs RewriterConfigSerializerSectionHandler,
			// and caches it; later calls reuse it. A current HttpContext is required.
			if (HttpContext.Current.Cache["RewriterConfig"] == null)
				HttpContext.Current.Cache.Insert("RewriterConfig", ConfigurationSettings.GetConfig("RewriterConfig"));
			return (RewriterConfiguration)HttpContext.Current.Cache["RewriterConfig"];
		}


		#region [ Properties ]

		/// <summary>
		/// XmlSerializer fills this public read/write property from the Rules element.
		/// </summary>
		public RewriterRuleCollection Rules
		{
			get { return this.rules; }
			set { this.rules = value; }
		}
		#endregion
		}
	}
