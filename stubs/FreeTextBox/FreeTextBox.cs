// Stand-in for the FreeTextBox rich-text editor control, which no package registry serves here:
// a plain text area whose Text survives a postback. The toolbar and image gallery are not rebuilt.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
	public class FreeTextBox : WebControl, IPostBackDataHandler
	{
		public string Text = "";
		public string ToolbarLayout;
		public string ImageGalleryPath;

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<textarea name=\"" + UniqueID + "\" id=\"" + ClientID + "\" rows=\"6\" cols=\"80\">" + HttpUtility.HtmlEncode(Text) + "</textarea>");
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			Text = postCollection[postDataKey];
			return false;
		}

		public void RaisePostDataChangedEvent() {}
	}
}
