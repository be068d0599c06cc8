/*
 * On the first request, opens the OLE DB database named in app settings, alters the info table so
 * its upload column becomes Memo, and shows a success or failure message in Literal1.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;

namespace MiteViaUpdate
{
    public class IOSUpdate : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Literal Literal1;
        protected HyperLink HyperLink1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Bind runs only on the initial request, so a postback does not run the ALTER
            // statement again.
            if (!IsPostBack)
            {
                Bind();
            }
        }
        /// <summary>
        /// 方法：更新IOS信息
        /// </summary>
        private void Bind()
        {
            // The accessConn setting is followed directly by the server-mapped accessPath file
            // path and a closing semicolon, so accessConn has to end just where the file path
            // belongs.
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["accessConn"].ToString().Trim() + Context.Server.MapPath(System.Configuration.ConfigurationManager.AppSettings["accessPath"].ToString().Trim()) + ";";
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                string sql = "ALTER TABLE info ALTER COLUMN upload Memo";
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                // A count above zero shows the success text; zero or a negative count shows the
                // failure text.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    Literal1.Text = "更新成功！";
                }
                else
                {
                    Literal1.Text = "更新失败！";
                }
            }
        }
    }
}
