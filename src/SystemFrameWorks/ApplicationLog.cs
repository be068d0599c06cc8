/*
 * Appends each error message as one line to the file that the errorLogPath setting names under the
 * site, stamped with local time.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace SystemFrameWorks
{
	/// <summary>
	/// 错误日志：追加到 errorLogPath 设置所指的文件
	/// </summary>
	public class ApplicationLog
	{
		public ApplicationLog()
		{
		}

		public void WriteError(string message)
		{
			string path=ConfigurationSettings.AppSettings["errorLogPath"];
			if(path==null || path=="" || HttpContext.Current==null)
				return;
			// Locking on the type makes appends from every instance in this process take turns.
			lock(typeof(ApplicationLog))
			{
				File.AppendAllText(HttpContext.Current.Server.MapPath(path),DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" "+message+Environment.NewLine);
			}
		}
	}
}
