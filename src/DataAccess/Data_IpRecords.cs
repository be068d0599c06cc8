/*
 * Stores and reads the IP addresses recorded against items in the db_ip table, using DataExecutor
 * for all database work.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Text;

namespace DataAccess
{
    /// <summary>
    /// Data_IpRecords 的摘要说明
    /// </summary>
    public class Data_IpRecords
    {
        public Data_IpRecords()
        {
        }
        #region 添加IP记录
        public bool Add_IpRecords(string id, string ip)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO db_ip ([Iid],[Ip],[AddTime]) ");
            // Convert.ToInt32 runs while the text is built, so a non-numeric id throws before any
            // SQL is sent. AddTime is DateTime.Now formatted by the current culture and stored as
            // quoted text.
            strSql.Append("VALUES(" + Convert.ToInt32(id) + ",'" + (ip == null ? "" : ip.Replace("'", "''")) + "','" + System.DateTime.Now.ToString() + "')");

            return DataExecutor.ExeSqlcomm(strSql.ToString());
        }
        #endregion

        #region 得到IP记录
        public DataTable Get_IpRecords(string TableName)
        {
            StringBuilder strSql = new StringBuilder();
            // Each db_ip row is joined through info to its bd_stype entry to get the name, newest
            // AddTime first.
            strSql.Append(@"select I.[ID],N.[bid],I.[Ip],I.[AddTime],S.[name] from (db_ip I inner join info N on N.id=I.Iid) inner join  bd_stype S on S.id=N.bid order by AddTime desc");
            return DataExecutor.GetDataTableBySqlcomm(TableName, strSql.ToString());
        }

        //取得相应数据库下的IP
        public string Get_IP(string Iid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select [ID],[Iid],[Ip],[AddTime] from db_ip where Iid=?");
            OleDbParameter[] para = new OleDbParameter[]
				{   new OleDbParameter("@bid",OleDbType.Integer,4) };
            // The @bid label plays no part in binding; OleDb binds by position to the single ? for
            // Iid.
            para[0].Value = Convert.ToInt32(Iid);
            DataSet ds = new DataSet();
            DataExecutor.GetDsTableCollection(ref ds, "a", strSql.ToString(), para);
            // No matching row gives an empty string; otherwise the method returns the Ip of the
            // first row. With no ORDER BY, the database decides which row comes first.
            if (ds.Tables[0].Rows.Count < 1)
                return "";
            else
                return ds.Tables[0].Rows[0]["Ip"].ToString();

        }
        #endregion
    }
}
