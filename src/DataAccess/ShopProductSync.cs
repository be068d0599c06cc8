/*
 * Copies every row of the content table into shopxp_product as a batch of literal INSERT
 * statements, then offers a separate bulk update of shopxp_product. ImportProducts builds all
 * statements first and runs them through DataExecutor.PlExeSqlcomm only after the loop ends.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;

namespace DataAccess
{
	/// <summary>
	/// 数据转换
	/// </summary>
	public class ShopProductSync
	{
		public ShopProductSync()
		{}

		public bool ImportProducts()
		{
			ArrayList arr=new ArrayList();
			string sql="select shopxpptname,zhuang,isbn,shopxpptcontent,shichangjia,shopxphyjia,shopxpvjia,kucun,dazhe,shopxpse_id,shopxpbe_id,upfilepic,bh from content";
			DataSet ds=new DataSet();
			DataExecutor.GetDsTableCollection(ds,sql);
			// A price that cannot be converted throws inside this loop, so nothing is executed for
			// any row.
			foreach(DataRow row in ds.Tables[0].Rows)
			{
				string memberPrice,marketPrice;
				double discount;
				memberPrice=row["shopxphyjia"].ToString();
				marketPrice=row["shichangjia"].ToString();
				// Discount in tenths: member price 45 over market price 50 gives 9.0; a market
				// price of 0 gives 10.0, no discount.
				discount=Convert.ToDouble(marketPrice)==0?10:10*Convert.ToDouble(memberPrice)/Convert.ToDouble(marketPrice);
				string discountText=string.Format(CultureInfo.InvariantCulture,"{0:0.0}",discount);
				string insertSql="insert into shopxp_product(shopxpptname,zhuang,isbn,shopxpptcontent,shichangjia,shopxphyjia,shopxpvjia,kucun,dazhe,shopxpse_id,shopxpbe_id,upfilepic,p1,p2,p3,p4,bh) ";
				    // Single quotes in text are doubled; in shopxpptcontent they become double
				    // quotes after trimming. Stock kucun is fixed at 100, and p1 to p4 all copy
				    // zhuang.
				    insertSql+=" values('"+row["shopxpptname"].ToString().Replace("'","''")+"','"+row["zhuang"].ToString().Replace("'","''")+"','"+row["isbn"].ToString().Replace("'","''")+"','"+row["shopxpptcontent"].ToString().Trim().Replace("'","\"")+"',"+NumberLiteral(row["shichangjia"])+","+NumberLiteral(row["shopxphyjia"])+","+NumberLiteral(row["shopxpvjia"])+",100,"+discountText+","+NumberLiteral(row["shopxpse_id"])+","+NumberLiteral(row["shopxpbe_id"])+",'"+row["upfilepic"].ToString().Replace("'","''")+"','"+row["zhuang"].ToString().Replace("'","''")+"','"+row["zhuang"].ToString().Replace("'","''")+"','"+row["zhuang"].ToString().Replace("'","''")+"','"+row["zhuang"].ToString().Replace("'","''")+"','"+row["bh"].ToString().Replace("'","''")+"')";
				arr.Add(insertSql);
			}
			return DataExecutor.PlExeSqlcomm(arr);

		}

		/// <summary>
		/// Gives a culture-independent decimal literal, e.g. 12.5 and never "12,5". A DBNull value
		/// throws InvalidCastException.
		/// </summary>
		private static string NumberLiteral(object value)
		{
			return Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture);
		}

		public bool ApplyDiscount()
		{
			// Has no WHERE clause, so it touches every row. dazhe 9.0 becomes 0.9, and running it
			// twice gives 0.09.
			string s="update shopxp_product set dazhe=dazhe*0.1,productdanwei='件',mch='商品名称',pp='商品品牌',jj='商品单位',jg='商品价格',zl='其他资料',isbn1='商品简介',tp='商品图片',nr='商品简介',prosize='商品尺寸',procolor='商品颜色',bh1='商品编号'";
			return DataExecutor.ExeSqlcomm(s);
		}
	}
}
