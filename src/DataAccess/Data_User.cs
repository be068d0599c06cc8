/*
 * Wraps every read and write against the admin table behind OleDb commands that are handed to
 * DataExecutor, covering login checks, adding, updating and deleting accounts, password lookup and
 * change, and per-user Visits lists. Each method first writes its statement into the shared sql
 * field and then passes it, with a parameter array, to one DataExecutor helper, so that field only
 * ever holds the latest statement. Only CheckUser hashes its input. The write methods store the
 * password string exactly as given, so a login succeeds only when the pass column holds the MD5
 * hex form of the typed password.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// Data_User 的摘要说明
/// </summary>

namespace DataAccess
{
    public class Data_User
    {
        /// <summary>
        /// Holds the statement for the current call only. Every method overwrites it before use, so
        /// no value carries over from one call to the next.
        /// </summary>
        private string sql = string.Empty;
        public Data_User()
        {
        }
        /// <summary>
        /// 检验合法用户
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        /// <returns></returns>
        public bool CheckUser(string userName, string passWord)
        {
            // Replaces the plain password with its MD5 hash as 32 uppercase hex characters. That
            // fits the 50-character parameter and is compared directly with the stored pass
            // column.
            passWord = FormsAuthentication.HashPasswordForStoringInConfigFile(passWord, "MD5");
            sql = "select * from admin where admin=? and pass=?";
            // OleDb binds the ? placeholders by position, not by the @ names, so the array order
            // must match the order of the ? marks in the statement.
            OleDbParameter[] para =			{
				new OleDbParameter("@userName",OleDbType.VarChar,50),
				new OleDbParameter("@passWord",OleDbType.VarChar,50)
			};
            para[0].Value = userName;
            para[1].Value = passWord;
            OleDbDataReader dr = null;
            DataExecutor.GetReader(ref dr, sql, para);
            // Any matching row means the credentials are valid. The row content is never read, and
            // the reader is closed on both branches before returning.
            if (dr.HasRows)
            {
                dr.Close();
                return true;
            }
            else
            {
                dr.Close();
                return false;
            }
        }
        /// <summary>
        /// 增加合法用户
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        /// <returns></returns>
        public bool AddUser(string userName, string passWord, string VisitList)
        {
            // The password is written as passed, with no hashing here, so callers must supply the
            // already hashed form for CheckUser to match it later.
            sql = "insert into admin(admin,pass,Visits) values(?,?,?)";
            OleDbParameter[] para =			{
                                                
				                          new OleDbParameter("@userName",OleDbType.VarChar,50),
				                          new OleDbParameter("@passWord",OleDbType.VarChar,50),
                                          new OleDbParameter("@Visits",OleDbType.VarChar,50)
			                          };
            para[0].Value = userName;
            para[1].Value = passWord;
            para[2].Value = VisitList;
            return DataExecutor.RunSqlcomm(sql, para);
        }
        /// <summary>
        /// 检查是否已经存在此用户
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool IsExistUser(string userName)
        {
            sql = "select count(*) from admin where admin=?";
            OleDbParameter[] para =			{
				new OleDbParameter("@userName",OleDbType.VarChar,50)
			};
            para[0].Value = userName;
            // Treats any count above zero as an existing user, so a name stored more than once
            // still reads as true.
            if (DataExecutor.GetRecordCount(sql, para) > 0) return true;
            else return false;
        }
        /// <summary>
        /// 修改用户资料
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        /// <returns></returns>
        public bool UpdateUser(string id, string userName, string passWord, string VisitList)
        {
            // The id placeholder comes last in the WHERE clause, so its Integer parameter must
            // stay the fourth array element. The string id is converted to an integer only when
            // the command runs.
            sql = "update admin set admin=?,pass=?,Visits=? where id=?";
            OleDbParameter[] para =			{
				new OleDbParameter("@userName",OleDbType.VarChar,50),
				new OleDbParameter("@passWord",OleDbType.VarChar,50),
                new OleDbParameter("@Visits",OleDbType.VarChar,50),
				new OleDbParameter("@id",OleDbType.Integer)
			};
            para[0].Value = userName;
            para[1].Value = passWord;
            para[2].Value = VisitList;
            para[3].Value = id;
            return DataExecutor.RunSqlcomm(sql, para);
        }
        /// <summary>
        /// 删除用户资料
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool DeleteUser(string userName)
        {
            // Deletes by name rather than by id, so every row with that admin value is removed.
            sql = "delete from admin where admin=?";
            OleDbParameter[] para =			{
				new OleDbParameter("@userName",OleDbType.VarChar,50)
			};
            para[0].Value = userName;
            return DataExecutor.RunSqlcomm(sql, para);
        }
        /// <summary>
        /// 得到所有合法用户
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllUser()
        {
            sql = "select * from admin";
            DataSet ds = new DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);
            return ds;
        }
        /// <summary>
        /// 获取指定的用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OleDbDataReader GetOneUser(string id)
        {
            sql = "select * from admin where id=?";
            OleDbParameter[] para =			{
				new OleDbParameter("@id",OleDbType.Integer)
			};
            para[0].Value = id;
            OleDbDataReader dr = null;
            DataExecutor.GetReader(ref dr, sql, para);
            // The reader is returned still open, and this class keeps no reference to it, so the
            // caller must read and close it.
            return dr;
        }
        /// <summary>
        /// 获得指定用户的密码
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public string GetOlePassWord(string userName)
        {
            sql = "select pass from admin where admin=?";
            
            OleDbParameter[] para =			{
				new OleDbParameter("@userName",OleDbType.VarChar,50)
			};
            para[0].Value = userName;
            OleDbDataReader dr = null;
            DataExecutor.GetReader(ref dr, sql, para);
            // Only the first matching row is read. An unknown user yields an empty string rather
            // than null.
            if (dr.Read())
            {
                string pass = dr["pass"].ToString();
                dr.Close();
                return pass;
            }
            else
            {
                dr.Close();
                return "";
            }
        }
        /// <summary>
        /// 修改口令
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        /// <returns></returns>
        public bool ChangePssWord(string userName, string passWord)
        {
            // Here the password placeholder comes before the name, so the parameter array is in
            // the reverse order from CheckUser and DeleteUser.
            sql = "update admin set pass=? where admin=?";
            OleDbParameter[] para =			{
				new OleDbParameter("@passWord",OleDbType.VarChar,50),
				new OleDbParameter("@userName",OleDbType.VarChar,50)
			};
            para[0].Value = passWord;
            para[1].Value = userName;
            return DataExecutor.RunSqlcomm(sql, para);
        }

        /// <summary>
        /// 获取栏目权限
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public string GetVisitList(string UserName)
        {
            // This is the default returned when no row matches the name.
            string VisitList = "1";
            // Builds the statement by concatenation instead of parameters. Doubling each single
            // quote keeps the name inside the literal, so a'b becomes 'a''b', and a null name is
            // turned into an empty string.
            sql = "select * from admin where [admin]='" + (UserName ?? string.Empty).Replace("'", "''") + "'";
            DataSet ds = new DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);
            // Only the Visits value of the first matching row is used.
            if (ds.Tables[0].Rows.Count > 0)
            {
                VisitList = ds.Tables[0].Rows[0]["Visits"].ToString();
            }
            return VisitList;
        }
    }
}
