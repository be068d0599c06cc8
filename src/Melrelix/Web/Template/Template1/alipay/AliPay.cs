/*
 * Builds a signed Alipay gateway request URL from a fixed set of named parameters. CreatUrl puts
 * them in an ordinal-sorted list, drops empty ones, and walks the list once to build two things:
 * the unencoded string that is signed and the URL-encoded query string. Because both come from the
 * same pass, they always carry the same pairs in the same order. GetMD5 then hashes the signed
 * string with the merchant key appended.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Melrelix.Web.Template.Template1.alipay
{
	/// <summary>
	/// 生成支付宝网关地址：参数按名称排序（空值不参与），与商户密钥一起做MD5签名
	/// </summary>
	public class AliPay
	{
		public string CreatUrl(string gateway,string service,string partner,string sign_type,string out_trade_no,
			string subject,string body,string payment_type,string price,string return_url,string seller_email,string key,
			string show_url,string input_charset,string notify_url,string logistics_type,string logistics_fee,string logistics_payment,
			string logistics_type_1,string logistics_fee_1,string logistics_payment_1,string quantity)
		{
			// Ordinal comparison sorts by character code, so "_input_charset" ('_' is 0x5F) comes
			// before every lowercase key, and "logistics_fee" comes before "logistics_fee_1". Add
			// throws on a duplicate key, so each name may be added only once.
			SortedList para=new SortedList(StringComparer.Ordinal);
			para.Add("service",service);
			para.Add("partner",partner);
			para.Add("out_trade_no",out_trade_no);
			para.Add("subject",subject);
			para.Add("body",body);
			para.Add("payment_type",payment_type);
			para.Add("price",price);
			para.Add("quantity",quantity);
			para.Add("return_url",return_url);
			para.Add("notify_url",notify_url);
			para.Add("show_url",show_url);
			para.Add("seller_email",seller_email);
			para.Add("logistics_type",logistics_type);
			para.Add("logistics_fee",logistics_fee);
			para.Add("logistics_payment",logistics_payment);
			para.Add("logistics_type_1",logistics_type_1);
			para.Add("logistics_fee_1",logistics_fee_1);
			para.Add("logistics_payment_1",logistics_payment_1);
			para.Add("_input_charset",input_charset);
			// GetEncoding throws for an unknown charset name. The same encoding is used both for
			// URL encoding and for the bytes that are hashed.
			Encoding encoding=Encoding.GetEncoding(input_charset);

			StringBuilder plain=new StringBuilder();
			StringBuilder url=new StringBuilder(gateway);
			foreach(DictionaryEntry de in para)
			{
				// Null or empty values are neither sent nor signed.
				if((string)de.Value==null || (string)de.Value=="")
					continue;
				// plain and url gain pairs together, so plain's length decides the separator for
				// both. The first pair follows gateway directly, so gateway must already end with
				// "?".
				if(plain.Length>0)
				{
					plain.Append("&");
					url.Append("&");
				}
				plain.Append(de.Key+"="+de.Value);
				url.Append(de.Key+"="+HttpUtility.UrlEncode((string)de.Value,encoding));
			}
			// The key is appended with no separator, e.g. "a=1&b=2" + key. sign and sign_type are
			// added after the loop, so they are not part of the signed string.
			url.Append("&sign="+GetMD5(plain.ToString()+key,encoding)+"&sign_type="+sign_type);
			return url.ToString();
		}

		/// <summary>
		/// 小写十六进制MD5
		/// </summary>
		public static string GetMD5(string s,Encoding encoding)
		{
			byte[] hash=MD5.Create().ComputeHash(encoding.GetBytes(s));
			// Two lowercase hex digits per byte give 32 characters for the 16-byte hash.
			StringBuilder sb=new StringBuilder(32);
			foreach(byte b in hash)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}
}
