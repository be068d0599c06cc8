/*
 * Runs a one-time setup step that patches the site's Web.config, one folder up, for a site
 * installed in a subfolder whose name the user types in. BtSave_Click loads that file as XML and
 * makes sure configSections, appSettings and system.web/httpModules exist. It then fills them
 * through SetConfigSections, SetAppSettings and SetHttpModules, each of which only appends entries
 * whose name or key is not already there, so running it again keeps existing values. Each
 * container element must exist before its Set method runs, because that method looks the container
 * up and uses it directly. The file is then saved, the Web.config in the page's own folder is
 * deleted, and the user is sent to the admin login.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;

namespace mitevia.web
{
    public partial class SetUp : System.Web.UI.Page
    {
        /// <summary>
        /// Relative to this page's folder, so it points at the site root's config; the first click
        /// may switch it to the lower-case spelling.
        /// </summary>
        string WebConfigPath = "../Web.config";
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void BtSave_Click(object sender, EventArgs e)
        {
            // The folder name typed by the user, from which every path setting below is built:
            // "shop" gives "~/shop/Upload/" and "shop/Upload".
            string site_path = tb_filename.Text;
            // Single quotes are stripped before the name is written into attribute values and
            // paths.
            site_path = site_path.Replace("'", "").Trim();
            // Falls back to the lower-case file name when the mixed-case one isn't found; the
            // field keeps the new value for the rest of this request.
            if (!File.Exists(Server.MapPath(WebConfigPath)))
            {
                WebConfigPath = "../web.config";
            }
            //创建web.config对象
            string _webConfigPath = Server.MapPath(WebConfigPath);
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the file are not
            // fetched while loading.
            xmldoc.XmlResolver = null;
            xmldoc.Load(_webConfigPath);
            XmlNodeList webConfigNodes = xmldoc.DocumentElement.ChildNodes;
            bool flagConfigSections = false;
            bool flagAppSettings = false;
            // Only direct children of the root are checked, and names are compared without regard
            // to case.
            foreach (XmlNode nodesElement in webConfigNodes)
            {
                if (nodesElement.Name.ToLower() == "configsections")
                {
                    flagConfigSections = true;
                }
                if (nodesElement.Name.ToLower() == "appsettings")
                {
                    flagAppSettings = true;
                }
            }
            if (flagConfigSections) //仅添加xml转向node
            {
                this.SetConfigSections(xmldoc);
            }
            else// 添加以上节点并加入xml转向内容
            {
                // configSections has to be the first child of the configuration element, hence the
                // insert before the current first child; if the root has no children, the
                // reference is null and the element is appended.
                XmlElement xe3 = xmldoc.CreateElement("configSections");

                xmldoc.DocumentElement.InsertBefore(xe3, webConfigNodes[0]);

                this.SetConfigSections(xmldoc);
            }
            //添加webconfig节点名称及描述
            string[,] appSettingsArray = new string[,]
                {
                    { "URLXmlDoc","~/"+site_path+"/SetInfo/URLRewriter.xml"},
                    { "FCKeditor:BasePath","~/"+site_path+"/fckeditor/"},
                    { "FCKeditor:UserFilesPath","~/"+site_path+"/Upload/"},
                    { "UploadDir",site_path+"/Upload"},
                    { "sqlConn","server=.;uid=sa;pwd=YOUR_PASSWORD;database=melrelix;Provider=SQLOLEDB"},
					{ "accessConn","Provider=Microsoft.Jet.OLEDB.4.0;Data Source="},//微企通数据库连接
                    { "accessPath","~/"+site_path+"/database/data.mdb"},//微企通数据库路径
                    { "DataBaseType","acc"},
                    { "errorLogPath","~/"+site_path+"/error.txt"},
                    { "SetFileName",site_path} //此项不可删除

                	,{ "PayPalHost"," https://www.sandbox.paypal.com/cgi-bin/webscr?cmd=_express-checkout&amp;token=" } //paypal测试地址
					,{ "TRACE","OFF" }
					,{ "LOG_LEVEL","OFF" }
					,{ "LOG_FILE","logs\\PayflowSDK.log" }
					,{ "LOGFILE_SIZE","102300" }
                };
            // Each row of the array is a key and a value; a key already in appSettings, compared
            // without regard to case, keeps its current value and its row is skipped.
            if (flagAppSettings) //仅添加以上node节点
            {
                this.SetAppSettings(xmldoc, appSettingsArray);
            }
            else //添加以上节点并加入以上node
            {
                XmlElement xe3 = xmldoc.CreateElement("appSettings");
                // configSections is known to exist at this point, so appSettings lands directly
                // after it.
                xmldoc.DocumentElement.InsertAfter(xe3, xmldoc.DocumentElement.SelectSingleNode("configSections"));
                this.SetAppSettings(xmldoc, appSettingsArray);
            }
            //添加httpModule节点模块声明
            string[,] httpModulesArray = new string[,]
                {
                    {"ModuleRewriter","URLRewriter.ModuleRewriter, URLRewriter"},
                    {"BaseHttpModule","mitevia.web.BaseHttpModule,mitevia.web"}
                };
            // The file is expected to have a system.web element under the root, since the result
            // is used without a null check.
            XmlNode systemWebNode = xmldoc.DocumentElement.SelectSingleNode("system.web");
            XmlNodeList systemWebNodes = systemWebNode.ChildNodes;
            bool flagHttpModules = false;//是否添加<httpModules>节点开关：是否存在<httpModules>节点
            foreach (XmlNode nodesElement in systemWebNodes)
            {
                if (nodesElement.Name.ToLower() == "httpmodules")
                {
                    flagHttpModules = true;
                }
            }
            if (flagHttpModules) //有<httpModules>节点则添加新的节点
            {
                this.SetHttpModules(xmldoc, systemWebNode, httpModulesArray);
            }
            else// 添加<httpModules>节点
            {
                XmlElement xe3 = xmldoc.CreateElement("httpModules");
                // Inserted as the first child of system.web, before any existing settings; with no
                // children it is simply appended.
                systemWebNode.InsertBefore(xe3, systemWebNodes[0]);
                this.SetHttpModules(xmldoc, systemWebNode, httpModulesArray);
            }

            //保存web.config配置
            xmldoc.Save(_webConfigPath);
            //将本文件删除掉
            string filename = Server.MapPath("Web.config");
            // This is the Web.config beside the setup page itself, not the one just saved one
            // folder up.
            if (File.Exists(filename))
                File.Delete(filename);
            // A relative URL, so it resolves against the setup page's folder.
            Response.Redirect("admin/login.aspx");
        }
        /// <summary>
        /// Adds a section element named RewriterConfig with the URLRewriter handler type, unless a
        /// direct child of configSections already has that name in any letter case; the caller must
        /// have created configSections first.
        /// </summary>
        private void SetConfigSections(XmlDocument xmldoc)
        {
            XmlNode nodes = xmldoc.DocumentElement.SelectSingleNode("configSections");
            XmlNodeList subNodeList = nodes.ChildNodes;
            bool flag = false;
            if (subNodeList.Count > 0)
            {
                foreach (XmlNode xn in subNodeList)
                {
                    XmlElement xe = xn as XmlElement;
                    if (xe != null)
                    {
                        // Non-element children such as comments are skipped by the cast, but every
                        // element child must carry a name attribute, because its value is read
                        // without a check.
                        if (xe.Attributes["name"].InnerText.ToLower() == "rewriterconfig")
                        {
                            flag = true;
                        }
                    }
                }
            }

            if (!flag)
            {
                XmlElement subElement1 = xmldoc.CreateElement("section");
                subElement1.SetAttribute("name", "RewriterConfig");
                subElement1.SetAttribute("type", "URLRewriter.Config.RewriterConfigSerializerSectionHandler, URLRewriter");
                nodes.AppendChild(subElement1);
            }
        }
        /// <summary>
        /// Appends an add element for each key and value row whose key no element child of
        /// appSettings already uses, ignoring case.
        /// </summary>
        private void SetAppSettings(XmlDocument xmldoc, string[,] AppSettingsArray)
        {
            XmlNode nodes = xmldoc.DocumentElement.SelectSingleNode("appSettings");
            // ChildNodes is a live list, so elements appended in earlier rounds are seen by later
            // ones; a key repeated in the array is therefore added only once.
            XmlNodeList subNodeList = nodes.ChildNodes;
            for (int i = 0; i < AppSettingsArray.GetLength(0); i++) //循环添加每个节点
            {
                string key = AppSettingsArray[i, 0].ToString();
                string value = AppSettingsArray[i, 1].ToString();
                bool flag = false;
                if (subNodeList.Count > 0)
                {
                    foreach (XmlNode xn in subNodeList)
                    {
                        XmlElement xe = xn as XmlElement;
                        if (xe != null)
                        {
                            // GetAttribute returns an empty string when the attribute is absent,
                            // so elements without a key never match a real key.
                            if (xe.GetAttribute("key").ToLower() == key.ToLower())
                            {
                                flag = true;
                            }
                        }
                    }
                }
                if (!flag)
                {
                    //添加节点
                    XmlElement subElement1 = xmldoc.CreateElement("add");
                    subElement1.SetAttribute("key", key);
                    subElement1.SetAttribute("value", value);
                    nodes.AppendChild(subElement1);
                }
            }
        }
        /// <summary>
        /// Performs the same append-if-missing pass as SetAppSettings, keyed on the name attribute
        /// of add elements under httpModules and writing name and type.
        /// </summary>
        private void SetHttpModules(XmlDocument xmldoc, XmlNode SystemWebNode, string[,] HttpModulesArray)
        {
            // SystemWebNode must already contain httpModules; the caller creates it first when it
            // is missing.
            XmlNode nodes = SystemWebNode.SelectSingleNode("httpModules");
            XmlNodeList subNodeList = nodes.ChildNodes;
            for (int i = 0; i < HttpModulesArray.GetLength(0); i++) //循环添加每个节点
            {
                string name = HttpModulesArray[i, 0].ToString();
                string type = HttpModulesArray[i, 1].ToString();
                bool flag = false;//开关，默认没有相应节点
                if (subNodeList.Count > 0)
                {
                    foreach (XmlNode xn in subNodeList)
                    {
                        XmlElement xe = xn as XmlElement;
                        if (xe != null)
                        {
                            if (xe.GetAttribute("name").ToLower() == name.ToLower())
                            {
                                flag = true; //为true则原有相应节点
                            }
                        }
                    }
                }
                if (!flag) //为false则添加相应节点
                {
                    //添加节点
                    XmlElement subElement1 = xmldoc.CreateElement("add");
                    subElement1.SetAttribute("name", name);
                    subElement1.SetAttribute("type", type);
                    nodes.AppendChild(subElement1);
                }
            }
        }
    }
}
