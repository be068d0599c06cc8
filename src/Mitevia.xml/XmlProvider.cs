using System;
using System.Xml;
using System.Web;

namespace Mitevia.xml
{
	public class XmlProvider
	{
		/// <summary>
		/// Read once from the URLXmlDoc app setting when the class is first used, then mapped per
		/// call through HttpContext, so these methods only work during a request.
		/// </summary>
		private static string filePath = System.Configuration.ConfigurationSettings.AppSettings["URLXmlDoc"].ToString();//这是你要的XML文件的路径
		/// <summary>
		/// 此方法要求传进参数：
		/// 根节点的名称，根节点属性，节点名称，替换原值的数据
		/// </summary>
		/// <param name="root_name"></param>
		/// <param name="root_Attributes"></param>
		/// <param name="NodeName"></param>
		/// <param name="ChangeValue"></param>
        public static void ChangeLookForNode(string root_name, string root_Attributes, string NodeName, string ChangeValue)
        {
            XmlDocument document = new XmlDocument();
            document.Load(HttpContext.Current.Server.MapPath(XmlProvider.filePath));//开始遍历传进XML文件的路径
            // 获得 根节点
            XmlNode root = document.DocumentElement;
            // All changes are made in memory and saved once, after the whole tree is walked.
            DisplayTree(root_name, root_Attributes, root, NodeName, ChangeValue);
            document.Save(HttpContext.Current.Server.MapPath(XmlProvider.filePath));
        }

		/// <summary>
		/// 此方法用于遍历XML文件
		/// </summary>
		/// <param name="node"></param>
		/// <param name="NodeName"></param>
		/// <param name="ChangeValue"></param>
        private static void DisplayTree(string root_name, string root_Attributes, XmlNode node, string NodeName, string ChangeValue)
        {
            if (node != null)
            {
                Format(root_name, root_Attributes, node, NodeName, ChangeValue);
            }

            if (node.HasChildNodes)
            {
                // 如果有孩子结点
                node = node.FirstChild;
                while (node != null)
                {
                    DisplayTree(root_name, root_Attributes, node, NodeName, ChangeValue);
                    node = node.NextSibling;
                }
            }
        }

		/// <summary>
		/// 格式化到哪个相对应的节点
		/// </summary>
		/// <param name="node"></param>
		/// <param name="NodeName"></param>
		/// <param name="ChangeValue"></param>
        private static void Format(string root_name, string root_Attributes, XmlNode node, string NodeName, string ChangeValue)
        {
            if (node.Name == NodeName)
            {
                string ele = node.InnerText;
                string[] strArray;
                // Text must contain a dot. Only the second segment is swapped: "index.htm" with
                // "aspx" gives "index.aspx", and "a.b.b" with "x" gives "a.x.b".
                strArray = ele.Split('.');
                strArray[1] = ChangeValue;
                ele = string.Join(".", strArray);//执行替换功能
                node.InnerText = ele;//重新赋值给原来的节点
            }
            else if (node.Name == root_name)
            {
                // The named attribute must exist; its value becomes "." plus ChangeValue, e.g.
                // ".aspx".
                node.Attributes[root_Attributes].Value = "." + ChangeValue;
            }
        }
	}
}
