/*
 * Turns the RewriterConfig configuration section into a RewriterConfiguration object through
 * XmlSerializer.
 */
using System.Web;
using System.Xml.Serialization;

namespace URLRewriter.Config
{
	/// <summary>
	/// Summary description for RewriterConfigSerializerSectionHandler.
	/// </summary>
	public class RewriterConfigSerializerSectionHandler : System.Configuration.IConfigurationSectionHandler
	{
		#region IConfigurationSectionHandler Members

		/// <summary>
		/// The section node itself is deserialized, so its element name must match the XmlRoot name
		/// RewriterConfig.
		/// </summary>
		public object Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			XmlSerializer ser = new XmlSerializer(typeof(RewriterConfiguration));
			return ser.Deserialize(new System.Xml.XmlNodeReader(section));
		}
		#endregion
	}
}
