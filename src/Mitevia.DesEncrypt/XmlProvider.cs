/*
 * Reads one element of an XML file and returns its children as a single DataRow. The row has one
 * string column per child, named by the child's local name and holding its inner text. The file is
 * loaded again on every ReadNode call, so a changed FilePath takes effect on the next read.
 */
using System.Xml;
using System.Data;

namespace Mitevia.DesEncrypt
{
    /// <summary>
    /// XmlProvider 用于XML操作。
    /// 功能有读取XML文件等。与操作数据库功能一样，读取为DateRow，但是与操作XML文件还不一样。
    /// </summary>
    public class XmlProvider
    {
        private string _filePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public XmlProvider(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// 获取或设置文件路径
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// 根据文件路径和xPath取得相应的节点值,如果节点为空返回空值
        /// </summary>
        /// <param name="xPath">XML路径如descendant::AuthorizedInfo/AuthorizedIP('descendant::AuthorizedInfo'表示路径,'AuthorizedIP'表示节点)</param>
        /// <returns>如果节点为空返回空值</returns>
        public DataRow ReadNode(string xPath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched during Load.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(_filePath); //在构造函数不能直接directory.current的i属性.必须在这里载入
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            if (node == null)
            {
                return null;
            }
            else
            {
                XmlNodeList nodeList= node.ChildNodes;
                 DataTable table =new DataTable();
                 DataRow dr= table.NewRow();
                for(int i=0;i<nodeList.Count;i++)
                {
                    XmlNode tnode=nodeList[i];
                    // A repeated child name makes Columns.Add throw, and text or comment children
                    // add columns named "#text" or "#comment".
                    table.Columns.Add(tnode.LocalName);
                    dr[i]=tnode.InnerText;
                }
                // An element with no children still yields one row with no columns.
                table.Rows.Add(dr);

                return table.Rows[0] ;

                
            }
        }
    }
}
