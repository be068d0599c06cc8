// Stand-in for the outside URLRewriter library: its configuration classes and page base class.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.UI;
using System.Xml;

namespace URLRewriter.Config
{
	public class RewriterRule
	{
		public string LookFor;
		public string SendTo;
	}

	public class RewriterRuleCollection : List<RewriterRule>
	{
	}

	/// <summary>Reads RewriterRule elements (LookFor, SendTo) below a RewriterConfig node.</summary>
	public class RewriterConfigSerializerSectionHandler : IConfigurationSectionHandler
	{
		public object Create(object parent, object configContext, XmlNode section)
		{
			return ReadRules(section);
		}

		public static RewriterRuleCollection ReadRules(XmlNode node)
		{
			RewriterRuleCollection rules = new RewriterRuleCollection();
			foreach (XmlNode rule in node.SelectNodes("descendant::RewriterRule"))
			{
				RewriterRule r = new RewriterRule();
				r.LookFor = rule.SelectSingleNode("LookFor").InnerText.Trim();
				r.SendTo = rule.SelectSingleNode("SendTo").InnerText.Trim();
				rules.Add(r);
			}
			return rules;
		}
	}

	/// <summary>A page whose form posts back to the address the visitor asked for, not the rewritten one.</summary>
	public class OLPage : Page
	{
		protected override void OnPreRender(EventArgs e)
		{
			if (Form != null)
				Form.Action = Request.RawUrl;
			base.OnPreRender(e);
		}
	}
}
