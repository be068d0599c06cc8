// Stand-in for the bank's cn.com.chinabank.CBSecurity helper library (not served by any registry):
// only the member the ChinaBank pay page calls.
using System.Security.Cryptography;
using System.Text;

namespace cn.com.chinabank.CBSecurity
{
	public class MD5Util
	{
		/// <summary>Upper-case hex MD5 of the text's UTF-8 bytes.</summary>
		public static string getMD5(string plain)
		{
			byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(plain));
			StringBuilder sb = new StringBuilder(32);
			foreach (byte b in hash)
				sb.Append(b.ToString("X2"));
			return sb.ToString();
		}
	}
}
