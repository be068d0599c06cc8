// Stand-in for the outside Wuqi.Webdiyer.AspNetPager paging control (not served by NuGet):
// page links that post back and raise PageChanged with the new page index (1-based).
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
	public class PageChangedEventArgs : EventArgs
	{
		private readonly int newPageIndex;

		public PageChangedEventArgs(int newPageIndex)
		{
			this.newPageIndex = newPageIndex;
		}

		public int NewPageIndex { get { return newPageIndex; } }
	}

	public delegate void PageChangedEventHandler(object src, PageChangedEventArgs e);

	public class AspNetPager : WebControl, IPostBackEventHandler
	{
		public event PageChangedEventHandler PageChanged;

		public int CurrentPageIndex
		{
			get { return ViewState["CurrentPageIndex"] == null ? 1 : (int)ViewState["CurrentPageIndex"]; }
			// As the real control's, the index never goes below the first page.
			set { ViewState["CurrentPageIndex"] = Math.Max(1, value); }
		}

		public int PageSize
		{
			get { return ViewState["PageSize"] == null ? 10 : (int)ViewState["PageSize"]; }
			set { ViewState["PageSize"] = value; }
		}

		public int RecordCount
		{
			get { return ViewState["RecordCount"] == null ? 0 : (int)ViewState["RecordCount"]; }
			set { ViewState["RecordCount"] = value; }
		}

		public int PageCount
		{
			get { return Math.Max(1, (RecordCount + PageSize - 1) / PageSize); }
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			for (int i = 1; i <= PageCount; i++)
			{
				if (i == CurrentPageIndex)
					writer.Write("<b>" + i + "</b> ");
				else
					writer.Write("<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()) + "\">" + i + "</a> ");
			}
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if (PageChanged != null)
				PageChanged(this, new PageChangedEventArgs(int.Parse(eventArgument)));
		}
	}
}
