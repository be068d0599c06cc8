// Stand-in for the outside FredCK.FCKeditorV2 rich-text editor control (not served by NuGet):
// a plain text area whose Value survives the postback.
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace FredCK.FCKeditorV2
{
	public class FCKeditor : Control, IPostBackDataHandler
	{
		public string Value
		{
			get { return (string)ViewState["Value"] ?? ""; }
			set { ViewState["Value"] = value; }
		}

		public string Height { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<textarea name=\"" + UniqueID + "\" id=\"" + ClientID + "\" rows=\"10\" cols=\"80\" style=\"width:100%;height:" + (Height ?? "200px") + "\">" + HttpUtility.HtmlEncode(Value) + "</textarea>");
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[postDataKey];
			if (posted == null || posted == Value)
				return false;
			Value = posted;
			return true;
		}

		public void RaisePostDataChangedEvent()
		{
		}
	}
}
