// Stand-in for the outside URLRewriter library (not served by any registry): rewrites the
// addresses matched by the RewriterRule LookFor/SendTo pairs of the file the URLXmlDoc setting
// names (and of a RewriterConfig section, if Web.config holds one).
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using URLRewriter.Config;

namespace URLRewriter
{
	public class ModuleRewriter : IHttpModule
	{
		public void Init(HttpApplication app)
		{
			app.AuthorizeRequest += new EventHandler(Rewrite);
		}

		public void Dispose()
		{
		}

		private void Rewrite(object sender, EventArgs e)
		{
			HttpApplication app = (HttpApplication)sender;
			RewriterRuleCollection rules = new RewriterRuleCollection();
			RewriterRuleCollection configured = ConfigurationSettings.GetConfig("RewriterConfig") as RewriterRuleCollection;
			if (configured != null)
				rules.AddRange(configured);
			string file = ConfigurationSettings.AppSettings["URLXmlDoc"];
			if (!string.IsNullOrEmpty(file))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(app.Server.MapPath(file));
				rules.AddRange(RewriterConfigSerializerSectionHandler.ReadRules(doc.DocumentElement));
			}
			string path = app.Request.Path;
			foreach (RewriterRule rule in rules)
			{
				Regex lookFor = new Regex("^" + ResolveUrl(app.Request.ApplicationPath, rule.LookFor) + "$", RegexOptions.IgnoreCase);
				if (lookFor.IsMatch(path))
				{
					string sendTo = ResolveUrl(app.Request.ApplicationPath, lookFor.Replace(path, rule.SendTo));
					string query = app.Request.QueryString.ToString();
					if (query.Length > 0)
						sendTo += (sendTo.IndexOf('?') > -1 ? "&" : "?") + query;
					app.Context.RewritePath(sendTo, false);
					return;
				}
			}
		}

		internal static string ResolveUrl(string appPath, string url)
		{
			if (url.Length > 0 && url[0] == '~')
				return (appPath == "/" ? "" : appPath) + url.Substring(1);
			return url;
		}
	}

	public class SearchDir
	{
		/// <summary>
		/// The address postfix (".html" or ".aspx") set on the root element of the rules file
		/// at the given path, relative to the current page.
		/// </summary>
		public static string GetPostfix(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(HttpContext.Current.Server.MapPath(path));
			return doc.DocumentElement.GetAttribute("postfix");
		}
	}
}
