/*
 * Static checks on input. IsShouQuan asks UserAuthorize about the XML file under the folder named
 * by the SetFileName setting. The others are regex tests for signed decimals, digit-only strings
 * and e-mail addresses, and each returns false on null.
 */
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;
using Mitevia.DesEncrypt;

namespace SystemFrameWorks
{
	/// <summary>
	/// 字符串检验与授权判断
	/// </summary>
	public class DoString
	{
		/// <summary>
		/// 是否已授权：读站点文件夹下 SetInfo/Authorized_pelletro.xml 的授权信息
		/// </summary>
		public static bool IsShouQuan()
		{
			UserAuthorize ua=new UserAuthorize();
			ua.XmlPath=HttpContext.Current.Server.MapPath("~/"+ConfigurationSettings.AppSettings["SetFileName"]+"/SetInfo/Authorized_pelletro.xml");
			return ua.IsUserAuthorize();
		}

		/// <summary>
		/// 是否为数值（可带符号和小数），如金额
		/// </summary>
		public static bool IsNumeric(string str)
		{
			// "-12.5" matches, but "12." and ".5" do not, because a dot needs digits on both
			// sides.
			return str!=null && Regex.IsMatch(str,@"^[+-]?\d+(\.\d+)?$");
		}

		/// <summary>
		/// 是否全为数字
		/// </summary>
		public static bool IsNumber(string str)
		{
			return str!=null && Regex.IsMatch(str,@"^\d+$");
		}

		/// <summary>
		/// 是否为email格式
		/// </summary>
		public static bool IfMailFormat(string str)
		{
			return str!=null && Regex.IsMatch(str,@"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
		}
	}
}
