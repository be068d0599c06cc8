/*
 * Rewrites the XML file named by the URLXmlDoc app setting, editing the text of every element
 * named either StrLookFor or SendTo. The file is loaded, DisplayTree visits each node from the
 * root down and passes it to Format, and the document is saved back.
 */
using System;
using System.Xml;
using System.Web;

namespace Mitevia.xml
{
	public class XmlProv
	{
		/// <summary>
		/// A virtual path resolved by Server.MapPath, so these calls need a current HTTP request.
		/// </summary>
		private static string filePath= System.Configuration.ConfigurationSettings.AppSettings["URLXmlDoc"].ToString();//这是你要的XML文件的路径
		
		///<summary>
		/// 查找同一个节点，将下级所有节点转给另外一个节点
		///</summary>
		///<param Name="StrLookFor">要替换内容的节点</param>
		///<param Name="SendTo">要作替换的字符串</param>
		/// <param Name="ChangeValue">要替换的内容</param>
		public static void LookForAndSendToNode(string StrLookFor,string SendTo,string  ChangeValue)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load( HttpContext.Current.Server.MapPath(filePath));//开始遍历传进XML文件的路径
			// 获得 根节点
			XmlNode root = doc.DocumentElement;
			DisplayTree(root,StrLookFor,SendTo,ChangeValue);
			doc.Save(HttpContext.Current.Server.MapPath(filePath));
		}
		///<summary>
		/// 用于遍历XML文件
		///</summary>
		///<param Name="node"></param>
		///<param Name="StrLookFor"></param>
		///<param Name="SendTo"></param>
		/// <param Name="ChangeValue"></param>
		private static void DisplayTree(XmlNode node,string StrLookFor,string SendTo,string ChangeValue)
		{
			if (node != null)
			{
				Format(node,StrLookFor,SendTo,ChangeValue);
			}

			if (node.HasChildNodes)
			{
				// 如果有孩子结点 
				node = node.FirstChild;

				while(node != null) 
				{
					DisplayTree(node,StrLookFor,SendTo,ChangeValue);
					node = node.NextSibling;
				}
			}
		}
		///<summary>
		/// 格式化到哪个相对应的节点
		///</summary>
		///<param Name="node"></param>
		///<param Name="StrLookFor"></param>
		///<param Name="SendTo"></param>
		/// <param Name="ChangeValue"></param>
		private static void Format(XmlNode node,string StrLookFor,string SendTo,string  ChangeValue)
		{
			string ele;
			string NewString="";
			int WeiZhi,WeiZhi2;
			if (node.Name == StrLookFor)
			{
				ele = node.InnerText;
				WeiZhi=ele.IndexOf("/");
				// WeiZhi is the first slash and WeiZhi2 the next one; with no slash both are -1.
				WeiZhi2=ele.IndexOf("/",WeiZhi+1);
				// Cuts out the segment between the first two slashes together with the second
				// slash: "img/old/pic.gif" becomes "img/pic.gif".
				if(WeiZhi2> -1)
				{
					NewString =ele.Substring(0,WeiZhi+1);
					NewString =NewString+ele.Substring(WeiZhi2+1);
					ele=NewString;
					NewString="";
				}
				// Puts ChangeValue and a slash right after the first slash, so "img/pic.gif" with
				// "new" ends as "img/new/pic.gif"; text with no slash gets it prepended, "abc"
				// becoming "new/abc".
				if(ChangeValue.Length>0)
				{
					NewString=ele.Substring(0,WeiZhi+1);
					NewString=NewString+ChangeValue+"/";
					NewString=NewString+ele.Substring(WeiZhi+1);
					ele=NewString;
					NewString="";
				}

				node.InnerText = ele;//重新赋值给原来的节点
			}
			else if(node.Name == SendTo)
			{
				// Same edit as the branch above.
				ele = node.InnerText;
				WeiZhi=ele.IndexOf("/");
				WeiZhi2=ele.IndexOf("/",WeiZhi+1);
				if(WeiZhi2> -1)
				{
					NewString =ele.Substring(0,WeiZhi+1);
					NewString =NewString+ele.Substring(WeiZhi2+1);
					ele=NewString;
					NewString="";
				}
				if(ChangeValue.Length>0)
				{
					NewString=ele.Substring(0,WeiZhi+1);
					NewString=NewString+ChangeValue+"/";
					NewString=NewString+ele.Substring(WeiZhi+1);
					ele=NewString;
					NewString="";
				}

				node.InnerText = ele;//重新赋值给原来的节点
			}
		}
	}
}
