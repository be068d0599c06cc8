/*
 * An HTTP module that, on every request, reads an IP pattern and a mode from a site settings XML
 * file and ends the response with an alert script when the client address is refused. Init
 * subscribes the handler to BeginRequest. The handler builds the settings path from the
 * SetFileName app setting, resolves it to a physical file with FilePath, then reads
 * WebProhibitionIps and WebProhibitionType. Mode "1" treats the pattern as a deny list and "0" as
 * an allow list; any other mode, or an empty pattern, lets the request through.
 */
using System;
using System.Web;
using System.Text.RegularExpressions;
using Mitevia.xml;
using System.Configuration;
using System.IO;

namespace mitevia.web
{
	/// <summary>
	/// BaseHttpModule 的摘要说明
	/// </summary>
	public class BaseHttpModule:IHttpModule
	{
		public void Init(HttpApplication application)
		{
			application.BeginRequest+=new EventHandler(application_BeginRequest);
		}
		private void application_BeginRequest(object sender, System.EventArgs e)
		{
			HttpContext context = ((HttpApplication)sender).Context;
			string clientIp = context.Request.ServerVariables["REMOTE_ADDR"].ToString();
			//检查访问会员的IP
			XmlSetSiteInfo xmlFile=new XmlSetSiteInfo();
			string SetFileName=ConfigurationSettings.AppSettings["SetFileName"].ToString();
			string FilePath="";
			// An empty SetFileName gives "SetInfo/SetSiteInfo.xml"; a value such as "site1" gives
			// "site1/SetInfo/SetSiteInfo.xml".
			if(SetFileName=="")
			{
				FilePath="SetInfo/SetSiteInfo.xml";
			}
			else
			{
				FilePath=SetFileName+"/SetInfo/SetSiteInfo.xml";
			}
			
			xmlFile.FilePath=this.FilePath(FilePath);
			string ProhibitionIps=xmlFile.GetSelectNodeText("WebProhibitionIps");
			string WebProhibitionType=xmlFile.GetSelectNodeText("WebProhibitionType");
			if(ProhibitionIps.Length>0 && ProhibitionIps!="")
			{
				Regex reg=new Regex(ProhibitionIps,RegexOptions.IgnoreCase);
				
				if(reg.IsMatch(clientIp))
				{
					if(WebProhibitionType=="1")
					{
						context.Response.Write("<script>alert('你IP被禁用啦！')</script>");
						context.Response.End();
					}
				}
				else
				{
					if(WebProhibitionType=="0")
					{
						context.Response.Write("<script>alert('你的IP不在访问的范围！')</script>");
						context.Response.End();
					}
				}
			}
		}

		public void Dispose()
		{

		}
		/// <summary>
		/// Maps the path and, while no file exists there, prepends "../" and retries, so
		/// "SetInfo/a.xml" becomes "../SetInfo/a.xml", then "../../SetInfo/a.xml"; returns the
		/// first physical path that exists.
		/// </summary>
		private string FilePath(string path)
		{
			string FilePath=path;
			string PathName=HttpContext.Current.Server.MapPath(path);
			if(!File.Exists(PathName))
			{
				FilePath="../"+FilePath;
				return this.FilePath(FilePath);
			}
			else
				return PathName;
		}
		
	}
}
