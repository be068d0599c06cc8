/*
 * Manages orders (the info table) and the per-order field values stored in records. Most methods
 * forward to Data_Records. The two batch methods, DeleteInfo and AddRecords, build their own SQL
 * and run it through DataExecutor.PlExeSqlcomm as one batch. For those, SqlText escapes text
 * values and SqlLiteral checks that numeric or boolean values are well formed before they are put
 * into the SQL.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Globalization;
using DataAccess;


namespace Bussiness
{
    public class Buss_Records
    {
        /// <summary>
        /// Only DeleteInfo writes this, and each call overwrites it.
        /// </summary>
        private string returnValue = string.Empty;
        public Buss_Records()
        {
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote and turns null into an empty string, so the result can
            // sit between quotes in SQL. For example O'Neil becomes O''Neil.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 将文本转换为SQL数值或布尔常量
        /// </summary>
        /// <returns></returns>
        private static bool SqlLiteral(string value, out string literal)
        {
            decimal number;
            bool flag;
            // The decimal parse is tried first, using the invariant culture and allowing thousands
            // separators. So "1,000" gives "1000", "12.50" keeps its scale as "12.50", and "1"
            // becomes a number, not True. A null value fails this parse.
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                literal = number.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            // Only text that is not a number gets here. " true " is trimmed and becomes True.
            // Anything else, such as "abc" or null, returns false with a null literal.
            if (value != null && bool.TryParse(value.Trim(), out flag))
            {
                literal = flag ? "True" : "False";
                return true;
            }
            literal = null;
            return false;
        }

        /// <summary>
        /// 添加订单信息
        /// </summary>
        /// <returns></returns>
        public int AddInfo(string name,string bid,string upload,string jk)
        {
            // Only an exact empty string picks the three-argument overload. A null upload goes to
            // the overload that takes upload.
            if(upload=="")
                return new Data_Records().AddInfo(name,bid,jk);
            else
                return new Data_Records().AddInfo(name, bid, upload, jk);
        }

        /// <summary>
        /// 查看当前订单分类下的所有订单信息
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllInfo(string bid)
        {
            return new Data_Records().ViewAllInfo(bid);
        }

        /// <summary>
        /// 查看当前订单分类下的所有订单表单
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllRecords(string bid)
        {
            return new Data_Records().ViewAllRecords(bid);
        }

        /// <summary>
        /// 修改订单查看状态
        /// </summary>
        /// <returns></returns>
        public bool UpdateIsRead(string name)
        {
            // name identifies the order, and the read-state change itself is made by Data_Records.
            return new Data_Records().UpdateIsRead(name);
        }

        /// <summary>
        /// 修改订单上传文件
        /// </summary>
        /// <returns></returns>
        public bool UpdateUpload(string name)
        {
            return new Data_Records().UpdateUpload(name);
        }

        /// <summary>
        /// 修改订单支付信息
        /// </summary>
        /// <returns></returns>
        public bool UpdatePay(string amount,string zfrq,string v_result,string jk,string name)
        {
            // All payment values, such as amount and zfrq, are passed as strings, and conversion
            // is left to Data_Records.
            return new Data_Records().UpdatePay(amount, zfrq, v_result,jk, name);
        }

        /// <summary>
        /// 删除订单信息
        /// </summary>
        /// <returns></returns>
        public string DeleteInfo(ArrayList al)
        {
            ArrayList ar_sql = new ArrayList();
            for (int i = 0; i < al.Count; i++)
            {
                // For each order name, two statements go into one batch: the info row with that
                // name, and the records rows whose bid equals the same name.
                ar_sql.Add("delete from [info] where name='" + SqlText(al[i].ToString()) + "'");
                ar_sql.Add("delete from records where bid='" + SqlText(al[i].ToString()) + "'");
            }
            // An empty list still reaches PlExeSqlcomm as an empty batch, and its result decides
            // the message.
            if (DataExecutor.PlExeSqlcomm(ar_sql))
            {
                returnValue = "删除成功.";
            }
            else
            {
                returnValue = "删除失败.";
            }
            return returnValue;
        }

        /// <summary>
        /// 根据编号查找订单表单数据
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetOneRecord(string bid)
        {
            return new Data_Records().GetOneRecord(bid);
        }

        /// <summary>
        /// 根据编号查找订单表单数据
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetOneRecord(string bid,string name)
        {
            // The second overload narrows the lookup by name as well as bid.
            return new Data_Records().GetOneRecord(bid,name);
        }

        /// <summary>
        /// 根据ID查找信息数据
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetOneInfo(int id)
        {
            return new Data_Records().GetOneInfo(id);
        }

        /// <summary>
        /// 根据订单名称查找信息数据
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetOneInfo(string name)
        {
            return new Data_Records().GetOneInfo(name);
        }


        /// <summary>
        /// 获取数据记录数
        /// </summary>
        /// <returns></returns>
        public string GetRecCount(string sql)
        {
            // The count from DataExecutor is returned as text, using its default ToString.
            return DataExecutor.GetRecordCount(sql).ToString();
        }

        /// <summary>
        /// 批量添加表单
        /// </summary>
        /// <returns></returns>
        public bool AddRecords(ArrayList al,string cid,string bid)
        {
            ArrayList ar_sql = new ArrayList();
            string[] fields;
            string record;
            string name;
            string kq;
            string sql;
            string cidValue;
            // cid is checked once before the loop. If it is neither a number nor a boolean,
            // nothing is built and false is returned.
            if (!SqlLiteral(cid, out cidValue))
            {
                return false;
            }
            for (int i = 0; i < al.Count; i++)
            {
                // Each entry must be "record,name,kq". Fewer than three parts throws an
                // IndexOutOfRangeException, and parts after the third are ignored, so a record
                // containing a comma is cut short.
                fields = al[i].ToString().Split(',');
                record = fields[0];
                name = fields[1];
                // A bad kq in any entry returns false before any SQL runs, because statements are
                // only collected here and run after the loop.
                if (!SqlLiteral(fields[2], out kq))
                {
                    return false;
                }
                // Text columns are quoted and escaped, while kq and cid go in unquoted as checked
                // literals. For example "abc,Phone,1" with bid "X" and cid "5" gives
                // values('abc','Phone','X',1,5).
                sql = "insert into records(record,name,bid,kq,cid) values('" + SqlText(record) + "','" + SqlText(name) + "','" + SqlText(bid) + "'," + kq + "," + cidValue + ")";
                ar_sql.Add(sql);
            }
            // An empty list gives an empty batch, which returns false without calling
            // DataExecutor.
            if (ar_sql.Count > 0)
            {
                return DataExecutor.PlExeSqlcomm(ar_sql);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 修改表单信息
        /// </summary>
        /// <returns></returns>
        public bool UpdateRecords(string Bid,string record,string name)
        {
            return new Data_Records().UpdateRecords(Bid,record,name);
        }

        /// <summary>
        /// 根据订单状态名称修改订单状态
        /// </summary>
        /// <returns></returns>
        public bool UpdateInfoByGoodState(string infoName, string goodState)
        {

            // infoName selects the order, and goodState is the new state passed on as it is.
            return new Data_Records().UpdateInfoByGoodState(infoName, goodState);
        }

        /// <summary>
        /// 根据订单名称获取订单状态
        /// </summary>
        /// <returns></returns>
        public string GetGoodStateByName(string InfoName)
        {
            return new Data_Records().GetGoodStateByName(InfoName);
        }
        /// <summary>
        /// 获取订单文本搜索结果集
        /// </summary>
        /// <returns></returns>
        public DataSet GetSearchResults(string Records, string Name)
        {
            // Both search terms go to Data_Records unchanged, and how they are matched is decided
            // there.
            return new Data_Records().GetSearchResults(Records, Name);
        }
    }
}
