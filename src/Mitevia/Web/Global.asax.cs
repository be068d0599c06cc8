/*
 * Application class whose start, end and begin-request handlers are all empty, so it adds no
 * behaviour of its own.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace mitevia.web
{
	/// <summary>
	/// Summary description for Global.
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
	
		protected void Application_Start(Object sender, EventArgs e)
		{
			
			
		}
		
		protected void Application_End(Object sender, EventArgs e)
		{

		}
		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
		}
	}
}
