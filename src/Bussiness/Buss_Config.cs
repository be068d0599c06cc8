/*
 * Reads and writes rows of the config table, which holds payment platform settings keyed by the jk
 * column, by building SQL text and passing it to DataExecutor. Queries fill a new DataSet or
 * return an OleDbDataReader. Updates run a statement batch that the caller builds. Every query
 * method overwrites the shared sql field, so it only ever holds the text of the last call.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;
using DataAccess;

namespace Bussiness
{
    public class Buss_Config
    {
        private string sql = string.Empty;
        public Buss_Config()
        {
        }

        /// <summary>
        /// 查看支付平台
        /// </summary>
        /// <returns></returns>
        public DataSet GetConfigInfo()
        {
            // Only rows whose jk is one of three fixed names are returned, ordered by px from low
            // to high.
            sql = "select * from config where jk='快钱支付' or jk='网银在线' or jk='财付通' order by px asc";
            DataSet ds = new DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);
            return ds;
        }

        /// <summary>
        /// 查看开启状态的支付平台(发送短信支付页面)
        /// </summary>
        /// <returns></returns>
        public DataSet GetConfig()
        {
            // Only id and jk are selected, and only for rows with look = 1.
            sql = "select id,jk from config where look = 1";
            DataSet ds = new DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);
            return ds;
        }

        /// <summary>
        /// 根据简称查找详细信息
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetOneConfig(string jk)
        {
            OleDbDataReader OleRead = null;
            // Single quotes are doubled so the value stays inside one SQL string literal. A null
            // jk is matched as an empty string.
            sql = "select * from config where jk='" + (jk == null ? string.Empty : jk.Replace("'", "''")) + "'";
            // GetReader hands the reader back through OleRead. It is returned as is, so the caller
            // decides when to close it.
            DataExecutor.GetReader(sql, ref OleRead);
            return OleRead;
        }

        /// <summary>
        /// 更新支付平台详细信息
        /// </summary>
        /// <returns></returns>
        public string UpdateConfig(ArrayList al)
        {
            // The whole list is run as one batch by PlExeSqlcomm, and only its bool result picks
            // the message.
            if (DataExecutor.PlExeSqlcomm(al))
            {
                return "修改成功.";
            }
            else
            {
                return "修改失败.";
            }
        }

        /// <summary>
        /// 查看货到付款开启关闭状态
        /// </summary>
        /// <returns></returns>
        public DataSet getLook()
        {
            // Gives an empty table when no row with this jk exists, so callers can test the row
            // count before calling insertconfig.
            sql = "select * from [config] where jk='货到付款'";
            DataSet ds = new DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);

            return ds;
        }

        /// <summary>
        /// 添加货到付款
        /// </summary>
        /// <returns></returns>
        public void insertconfig()
        {
            // Only jk is set here, and every other column keeps the table's own default.
            sql = "insert into [config](jk) values('货到付款')";
            DataExecutor.ExeSqlcomm(sql);
        }


    }
}
