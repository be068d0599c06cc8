/*
 * Reads and writes the XML file at FilePath, which must be set before any call. Each method loads
 * the file afresh; CreateNode and ChangeNode save their edits back, and the readers return text, a
 * one-row table or a sorted key/value list.
 */
using System.Data;
using System.Xml;
using System.Collections;

namespace Mitevia.xml
{
    public class XmlSetSiteInfo
    {
        private string _filePath;
        public XmlSetSiteInfo()
        {
           
        }
		public string FilePath
		{
			get{return this._filePath;}set{this._filePath = value;}
		}
		/// <summary>
        /// 验证一个Xml节点是否存在
        /// </summary>
        /// <returns>true:存在,false:不存在</returns>
		public bool ValidateNode()
		{
			XmlDocument doc = new XmlDocument();
            doc.Load(this._filePath);
            XmlNode root=doc.DocumentElement;
            // Only checks that the root has any child node at all, not a named one.
            if (root.HasChildNodes)
			{
				return true;
			}
			else
			{
				return false;
			}
			
		}
		/// <summary>
		/// 创建一个节点
		/// </summary>
		/// <param name="xPath"></param>
		/// <param name="nodeDataList"></param>
		public void CreateNode(string xPath,string[,] nodeDataList)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(this._filePath);
			XmlNode root=doc.SelectSingleNode(xPath);
			// Row i of nodeDataList is one new element: column 0 is its name and column 1 its
			// text, appended under the xPath node in row order.
			for (int i=0;i<nodeDataList.GetLength(0);i++)
			{
				XmlElement node=doc.CreateElement(nodeDataList[i,0]);
				node.InnerText=nodeDataList[i,1];
				root.AppendChild(node);
			}
			doc.Save(this._filePath);
		}
		/// <summary>
		/// 更改节点
		/// </summary>
		/// <param name="xPath"></param>
		/// <param name="nodeDataList"></param>
		public void ChangeNode(string xPath,string[,] nodeDataList)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(this._filePath);
			XmlNode root=doc.SelectSingleNode(xPath);
			for (int i=0;i<nodeDataList.GetLength(0);i++)
			{
				// descendant:: takes the first element of that name anywhere below the xPath node,
				// not just a direct child.
				XmlElement xe=(XmlElement)root.SelectSingleNode("descendant::"+nodeDataList[i,0]);
				xe.InnerText=nodeDataList[i,1];
			}
			doc.Save(this._filePath);
		}
		/// <summary>
		/// 读取节点数据
		/// </summary>
		/// <param name="xPath">节点路径</param>
		/// <returns>节点数据集</returns>
		public DataRow ReadNode(string xPath)
		{
			XmlDocument doc=new XmlDocument();
			doc.Load(this._filePath);
            XmlNode parentNode = doc.SelectSingleNode(xPath);
			if (parentNode!=null) 
			{
				XmlNodeList childNodes=parentNode.ChildNodes;
				DataTable dt=new DataTable();
				DataRow dr=dt.NewRow();
				for (int i=0;i<childNodes.Count;i++)
				{
					XmlNode childNode ;
					childNode = childNodes[i];
					// Column i is added with child i, so dr[i] goes under that child's name;
					// duplicate child names make Columns.Add throw.
					dt.Columns.Add(childNode.LocalName);
					dr[i]=childNode.InnerText;				
				}
				dt.Rows.Add(dr);
				return dt.Rows[0];
			}
			return null;
		}
		/// <summary>
		/// 读取节点组，返回一个排序列表，第一个参数索引，第二个参数值
		/// </summary>
		/// <param name="xPath">节点路径</param>
		/// <param name="key">主键名称</param>
		/// <param name="value">值名称</param>
		/// <returns>值集合</returns>
		public SortedList ReadNode(string xPath,string key,string value)
		{
			XmlDocument doc=new XmlDocument();
			doc.Load(this._filePath);
			XmlNodeList childNodes=doc.SelectNodes(xPath);
			SortedList sList = new SortedList();
			if (childNodes!=null) 
			{	
				for(int i=0;i<childNodes.Count;i++)
				{
					// Each matched node gives its first descendants named key and value as the
					// pair; SortedList keeps pairs ordered by key and throws on a repeated key.
					sList.Add(childNodes[i].SelectSingleNode("descendant::"+key).InnerText,childNodes[i].SelectSingleNode("descendant::"+value).InnerText);
				}
                return sList;
			}
			return null;
		}

		/// <summary>
		/// 获得某个制定路径的xml节点的值
		/// </summary>
		/// <param name="Xpath">节点路径</param>
		/// <returns></returns>
		public string GetSelectNodeText(string Xpath)
		{
			XmlDocument doc=new XmlDocument();
			doc.Load(this._filePath);
			XmlNode node =doc.DocumentElement;
			// Xpath is evaluated with the root element as context.
			XmlNode select=node.SelectSingleNode(Xpath);
			return select.InnerText;		
		}
    }
 }
