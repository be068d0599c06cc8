// Stand-in for the bank's cn.com.chinabank.CBSecurity helper library (not served by any registry):
// only the member the ChinaBank pay page calls.
using System.Web.Security;

namespace cn.com.chinabank.CBSecurity
{
	public class MD5Util
	{
		/// <summary>Upper-case hex MD5 of the text's UTF-8 bytes.</summary>
		public static string getMD5(string plain)
		{
			return FormsAuthentication.HashPasswordForStoringInConfigFile(plain, "MD5");
		}
	}
}
