/*
 * Decides whether the product may run on the current web host. It reads the AuthorizedInfo element
 * from the XML file at XmlPath and decodes its fields with DesEncrypt.DESDecrypt followed by
 * DecryptText. IsUserAuthorize compares each decoded entry in one of two ways: an IPv4 entry is
 * compared with the decoded WebServerIP field, and any other entry with the current request's host
 * cut down to two labels. XmlPath must be set first, and every read reloads the file through a new
 * XmlProvider. The host lookups need HttpContext.Current, so these calls belong inside a web
 * request.
 */
using System;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Web;
using System.Data;
using System.Security.Cryptography.X509Certificates;


namespace Mitevia.DesEncrypt
{
    /// <summary>
    /// 用户授权判断类,用于判断产品可不可以使用
    /// </summary>
    public class UserAuthorize
    {
        private string _xmlPath;

        /// <summary>
        /// 设置或获取授权文件路径
        /// </summary>
        public string XmlPath
        {
            set { _xmlPath = value; }
            get { return _xmlPath; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserAuthorize()
        {
        }
        /// <summary>
        /// 判断用户是否合法
        /// </summary>
        /// <returns></returns>
        public bool IsUserAuthorize()
        {
            string host = "";
            string tempUserAuthorizeUrl = "";
            //取得当前主机的ip地址和名称
            string webHostName = GetWebHostName();//获取当前主机域名的一级和二级
            XmlProvider xmlP = new XmlProvider(_xmlPath);
            DataRow dr = xmlP.ReadNode("descendant::AuthorizedInfo");
            if (dr != null)
            {
                host = dr["AuthorizedIP"].ToString();
                // Both decoding layers run on the stored value, and a missing AuthorizedIP column
                // makes the DataRow indexer throw.
                tempUserAuthorizeUrl = DesEncrypt.DecryptText(DesEncrypt.DESDecrypt(host, "DES_KEY_PLACEHOLDER", "DES_KEY_PLACEHOLDER"));
            }
            else return false ;

            if (tempUserAuthorizeUrl != "")//授权的格式有域名和IP地址两种
            {
                // Entries are separated by '|' and the first match returns true; an empty entry,
                // as in "a||b", has no dot and is compared with the host name as it is.
                if (tempUserAuthorizeUrl.IndexOf('|') > -1)
                {
                    string[] UserAuthorizeUrl = tempUserAuthorizeUrl.Split('|');
                    for (int i = 0; i < UserAuthorizeUrl.Length; i++)
                    {
                        if (ValiderIP(UserAuthorizeUrl[i]))//如果是IP地址接不要做任何处理
                        {
                            // IP entries are matched against the WebServerIP field of the same
                            // file, not the request's address, and that field is reloaded and
                            // decoded again for every IP entry.
                            if (UserAuthorizeUrl[i] == GetWebServerIP()) return true;
                        }
                        else
                        {
                            if (UserAuthorizeUrl[i].IndexOf('.') > -1)
                            {
                                string[] tmp = UserAuthorizeUrl[i].Split('.');
                                // Three or more labels keep only the second and third, so "a.b.c"
                                // and "a.b.c.d" both give "b.c"; two labels stay whole, matching
                                // what GetWebHostName does to the request host.
                                string authorizeHost = tmp.Length > 2 ? tmp[1].ToString() + "." + tmp[2].ToString() : UserAuthorizeUrl[i];//获取的域名的一级和二级
                                if (webHostName == authorizeHost) return true;
                            }
                            else
                            {
                                if (UserAuthorizeUrl[i] == webHostName) return true;
                            }
                        }
                    }
                    return false;
                }
                else//如果只有一个
                {
                    // Same checks as one pass of the loop above, applied to the only entry.
                    if (ValiderIP(tempUserAuthorizeUrl))//如果是IP地址接不要做任何处理
                    {
                        if (tempUserAuthorizeUrl == GetWebServerIP()) return true;
                    }
                    else
                    {
                        if (tempUserAuthorizeUrl.IndexOf('.') > -1)
                        {
                            string[] tmp = tempUserAuthorizeUrl.Split('.');
                            string authorizeHost = tmp.Length > 2 ? tmp[1].ToString() + "." + tmp[2].ToString() : tempUserAuthorizeUrl;//获取的域名的一级和二级
                            if (webHostName == authorizeHost) return true;
                        }
                        else
                        {
                            if (tempUserAuthorizeUrl == webHostName) return true;
                        }
                    }
                    return false;
                }
            }
            else return false;                 
        }

        private string GetIP()
        {
            return  HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString()+"|"+HttpContext.Current.Request.Url.Host.ToString();          
        }
        /// <summary>
        /// 获取授权文件里的授权用户的名称
        /// </summary>
        /// <returns></returns>
        public string GetCompany()
        {
            string UserAuthorizeName = "";
            XmlProvider xmlP = new XmlProvider(_xmlPath);
            DataRow dr = xmlP.ReadNode("descendant::AuthorizedInfo");
            if (dr != null)
            {
                UserAuthorizeName = (string)dr["PoweredBy"];
               // PoweredBy goes through the same two decoding layers; with no AuthorizedInfo
               // element the result stays empty.
               UserAuthorizeName= DesEncrypt.DecryptText( DesEncrypt.DESDecrypt(UserAuthorizeName,"DES_KEY_PLACEHOLDER","DES_KEY_PLACEHOLDER"));
            }

            return UserAuthorizeName;
        }
        /// <summary>
        /// 得到MD5加密字符串
        /// </summary>
        /// <param name="input_str"></param>
        /// <returns></returns>
        private string Desc(string input_str)
        {
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(input_str, "MD5").ToString().ToLower();
        }
        /// <summary>
        /// 取当前客户端IP地址
        /// </summary>
        /// <returns></returns>
        private  string GetWebIP()
        {
            return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();           
        }
        /// <summary>
        /// 取当前主机名中去掉二级域名的主机名。
        /// </summary>
        /// <returns></returns>
        private string GetWebHostName()
        {
            // The host comes from the current request URL, so HttpContext.Current must be set.
            string host = HttpContext.Current.Request.Url.Host.ToString();
            if (host.IndexOf('.') > -1)
            {
                string[] tmp = host.Split('.');
                // Two-label hosts are returned whole; longer ones keep only labels two and three,
                // e.g. "a.b.c.d" gives "b.c".
                if (tmp.Length < 3) return host;
                return tmp[1].ToString() + "." + tmp[2].ToString();
            }
            else
            {
                return host;
            }
        }

        private bool ValiderIP(string StrIP)
        {
          
            // Each octet allows one or two digits (leading zero included), 1xx, 2[0-4]x or
            // 25[0-5], so an octet of 255 passes while 256 fails, and fewer than four parts never
            // match.
            Regex RegIP = new Regex(@"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$", RegexOptions.IgnoreCase);

            return RegIP.IsMatch(StrIP);
        }

        public string GetWebServerIP()
        {
            string tempUserAuthorizeIP = "";
            XmlProvider xmlP = new XmlProvider(_xmlPath);
            DataRow dr = xmlP.ReadNode("descendant::AuthorizedInfo");
            if (dr != null)
            {
                tempUserAuthorizeIP =(string)dr["WebServerIP"];
                // Stays empty when AuthorizedInfo is missing, and no entry that passes ValiderIP
                // can equal an empty string.
                tempUserAuthorizeIP = DesEncrypt.DecryptText(DesEncrypt.DESDecrypt(tempUserAuthorizeIP, "DES_KEY_PLACEHOLDER", "DES_KEY_PLACEHOLDER"));
            }


            return tempUserAuthorizeIP;
        }

    }
}
