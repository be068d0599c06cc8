/*
 * Builds a Tenpay gateway URL signed with MD5. The caller sets the merchant id, key, gateway,
 * return URL, description, date, bill number, fee in integer units and attach through the
 * properties, then calls GetPayUrl. GetPayUrl derives Transaction_id, signs a fixed parameter
 * string and appends the signature to the query.
 */
using System;
using System.Web;
using System.Web.Security;

namespace Melrelix.Web.Template.tenpay
{
	/// <summary>
	/// 生成财付通支付网关地址（MD5签名）
	/// </summary>
	public class Md5Pay
	{
		private string bargainor_id="";
		private string key="";
		private string paygateurl="";
		private string return_url="";
		private string desc="";
		private string date="";
		private long sp_billno;
		private long total_fee;
		private string attach="";

		public string Bargainor_id { get { return bargainor_id; } set { bargainor_id=value; } }
		public string Key { get { return key; } set { key=value; } }
		public string Paygateurl { get { return paygateurl; } set { paygateurl=value; } }
		public string Return_url { get { return return_url; } set { return_url=value; } }
		public string Desc { get { return desc; } set { desc=value; } }
		public string Date { get { return date; } set { date=value; } }
		public long Sp_billno { get { return sp_billno; } set { sp_billno=value; } }
		public long Total_fee { get { return total_fee; } set { total_fee=value; } }
		public string Attach { get { return attach; } set { attach=value; } }

		/// <summary>
		/// 交易号：商户号+日期+10位订单号
		/// </summary>
		public string Transaction_id
		{
			// Keeps the last ten digits of sp_billno, zero-padded. With sp_billno 123 the suffix
			// is "0000000123"; with 12345678901 it is "2345678901".
			get { return bargainor_id+date+(sp_billno%10000000000L).ToString("0000000000"); }
		}

		/// <summary>
		/// 取得支付地址，缺少商户号、密钥或日期时返回false
		/// </summary>
		public bool GetPayUrl(out string url)
		{
			url="";
			// Only empty strings are rejected; a property set to null passes this check.
			if(bargainor_id=="" || key=="" || date=="")
				return false;
			// Signed values are raw, while the URL below encodes desc, return_url and attach.
			// desc, bank_type and purchaser_id are sent but not signed.
			string plain="cmdno=1&date="+date+"&bargainor_id="+bargainor_id+"&transaction_id="+Transaction_id
				+"&sp_billno="+sp_billno+"&total_fee="+total_fee+"&fee_type=1&return_url="+return_url+"&attach="+attach;
			// The key goes last as "&key=" + key, and the hash comes back as upper-case hex.
			string sign=FormsAuthentication.HashPasswordForStoringInConfigFile(plain+"&key="+key,"MD5");
			url=paygateurl+"?cmdno=1&date="+date+"&bank_type=0&desc="+HttpUtility.UrlEncode(desc)+"&purchaser_id=&bargainor_id="+bargainor_id
				+"&transaction_id="+Transaction_id+"&sp_billno="+sp_billno+"&total_fee="+total_fee+"&fee_type=1&return_url="+HttpUtility.UrlEncode(return_url)
				+"&attach="+HttpUtility.UrlEncode(attach)+"&sign="+sign;
			return true;
		}
	}
}
