/*
 * Reads and writes the bd_stype table of form types, and builds paging and counting SQL for other
 * tables, always through DataExecutor's static methods. Inserts, updates, deletes and single-row
 * reads bind values with positional OleDb parameters, while the listing, paging and count helpers
 * assemble statement text directly. Ordering lives in the px column: AddFormType gives a new row
 * the current row count as px, SetOrder rewrites it, and the listings sort by it. Paging takes two
 * steps: CreatePageSplitSql fetches the first page-times-size rows, then DataTablePageSplit cuts
 * the requested page out of them in memory.
 */
using System;
using System.Data.OleDb;

namespace DataAccess
{
    /// <summary>
    /// Data_FormType 表单操作
    /// </summary>
    public class Data_FormType
    {
        /// <summary>
        /// Shared by the instance methods that build a statement, each of which assigns it before
        /// use. DataTablePageSplit and GetFormTypeCount declare a local sql that hides it.
        /// </summary>
        private string sql = string.Empty;
        public Data_FormType()
        {

        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, and turns
        /// null into an empty string. For example, it's becomes it''s.
        /// </summary>
        private static string QuoteSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 是否存在表单
        /// </summary>
        /// <param name="name">表单名</param>
        /// <returns></returns>
        public bool IsExistFormType(string name)
        {
            // OleDb binds ? placeholders by position, so the @name label is descriptive only. What
            // matters is that the array order matches the placeholders.
            sql = "SELECT count(id) FROM bd_stype where name=?";
            OleDbParameter[] para = new OleDbParameter[] {
                new OleDbParameter("@name",OleDbType.VarChar,50)
            };
            para[0].Value = name;
            // Any count above zero, including duplicates from earlier inserts, counts as existing.
            if (DataExecutor.GetRecordCount(sql,para)>0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 添加表单
        /// </summary>
        /// <param name="jg">价格</param>
        /// <param name="advshow">是否头条</param>
        /// <param name="see">是否推荐</param>
        /// <param name="ad_view">是否滚动</param>
        /// <param name="url">网址</param>
        /// <param name="ad">网址样式</param>
        /// <param name="fj">是否有属性</param>
        /// <param name="body">简单介绍</param>
        /// <param name="zt">状态</param>
        /// <param name="title">标题</param>
        /// <param name="name">表单名称</param>
        /// <returns></returns>
        public bool AddFormType(ref string id,
                                string jg,
                                string advshow,
                                string see,
                                string url,
                                string ad_view,
                                string ad,
                                string fj,
                                string body,
                                string zt,
                                string title,
                                string name,
                                string template_id
                                )
        {
            // Thirteen columns and thirteen placeholders; para below must list its values in
            // exactly this column order.
            sql = "INSERT INTO bd_stype(jg, advshow, see, url, ad_view, ad, fj, body, zt, title, name,px,template_id) ";
            sql += "VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?)";
            // The new id is found afterwards by matching body, title and name. Ordering by id
            // descending puts the highest matching id first, which is the one read back when
            // several rows share those three values.
            string sql_id = "select id from bd_stype where body='"+QuoteSql(body)+"' and title='"+QuoteSql(title)+"' and name='"+QuoteSql(name)+"' order by id desc";
            OleDbParameter[] para = new OleDbParameter[] {
                                new OleDbParameter("@jg",OleDbType.VarChar,50),
                                new OleDbParameter("@advshow",OleDbType.Integer),
                                new OleDbParameter("@see",OleDbType.Integer),
                                new OleDbParameter("@url",OleDbType.VarChar,255),
                                new OleDbParameter("@ad_view",OleDbType.Integer),
                                new OleDbParameter("@ad",OleDbType.VarChar,255),
                                new OleDbParameter("@fj",OleDbType.Integer),
                                new OleDbParameter("@body",OleDbType.VarChar,255),
                                new OleDbParameter("@zt",OleDbType.VarChar,50),
                                new OleDbParameter("@title",OleDbType.VarChar,50),
                                new OleDbParameter("@name",OleDbType.VarChar,50),
                                new OleDbParameter("@px",OleDbType.Integer),
                                new OleDbParameter("@template_id",OleDbType.Integer)
            };
            para[0].Value = jg;
            para[1].Value = advshow;
            para[2].Value = see;
            para[3].Value = url;
            para[4].Value = ad_view;
            para[5].Value = ad;
            para[6].Value = fj;
            para[7].Value = body;
            para[8].Value = zt;
            para[9].Value = title;
            para[10].Value = name;
            // px is the row count taken before the insert. If existing px values run from 0 to
            // n-1, the new row gets n and sorts last; for example, with 4 rows the new row gets px
            // 4.
            para[11].Value = DataExecutor.GetRecordCount("select count(id) from bd_stype").ToString();
            para[12].Value = template_id;
            // The id lookup runs only after a successful insert. On failure the ref id is set to
            // "-1", so callers can tell the two cases apart even without the bool.
            bool result = DataExecutor.RunSqlcomm(sql, para);
            if (result)
                id = DataExecutor.GetFirstData(sql_id);
            else
                id = "-1";
            return result;
        }

        /// <summary>
        /// 更新表单数据
        /// </summary>
        /// <param name="jg">价格</param>
        /// <param name="advshow">是否头条</param>
        /// <param name="see">是否推荐</param>
        /// <param name="ad_view">是否滚动</param>
        /// <param name="url">网址</param>
        /// <param name="ad">网址样式</param>
        /// <param name="fj">是否有属性</param>
        /// <param name="body">简单介绍</param>
        /// <param name="zt">状态</param>
        /// <param name="title">标题</param>
        /// <param name="name">表单名称</param>
        /// <param name="id">表ID</param>
        /// <returns></returns>
        public bool UpdateFormType(string id,
                                   string jg,
                                   string advshow,
                                   string see,
                                   string url,
                                   string ad_view,
                                   string ad,
                                   string fj,
                                   string body,
                                   string zt,
                                   string title,
                                   string name,
                                   string template_id
                                   )
        {
            // px is not among the updated columns, so an edit keeps a row's position. SetOrder is
            // the only method here that updates it.
            sql = "UPDATE bd_stype SET jg =?, advshow =?, see =?, url =?";
            sql += ", ad_view =?, ad =?, fj =?, body =?, zt =?, title =?, name =?,template_id=? where id=?";
            OleDbParameter[] para = new OleDbParameter[] {
                                new OleDbParameter("@jg",OleDbType.VarChar,50),
                                new OleDbParameter("@advshow",OleDbType.Integer),
                                new OleDbParameter("@see",OleDbType.Integer),
                                new OleDbParameter("@url",OleDbType.VarChar,255),
                                new OleDbParameter("@ad_view",OleDbType.Integer),
                                new OleDbParameter("@ad",OleDbType.VarChar,255),
                                new OleDbParameter("@fj",OleDbType.Integer),
                                new OleDbParameter("@body",OleDbType.VarChar,255),
                                new OleDbParameter("@zt",OleDbType.VarChar,50),
                                new OleDbParameter("@title",OleDbType.VarChar,50),
                                new OleDbParameter("@name",OleDbType.VarChar,50),
                                new OleDbParameter("@template_id",OleDbType.Integer),
                                new OleDbParameter("@id",OleDbType.Integer)
            };
            para[0].Value = jg;
            para[1].Value = advshow;
            para[2].Value = see;
            para[3].Value = url;
            para[4].Value = ad_view;
            para[5].Value = ad;
            para[6].Value = fj;
            para[7].Value = body;
            para[8].Value = zt;
            para[9].Value = title;
            para[10].Value = name;
            para[11].Value = template_id;
            // The id goes last because its placeholder, in the WHERE clause, comes after all
            // twelve SET placeholders.
            para[12].Value = id;

            return DataExecutor.RunSqlcomm(sql, para);
        }

        /// <summary>
        /// 删除表单
        /// </summary>
        /// <param name="id">表单ID</param>
        /// <returns></returns>
        public bool DeleteFormType(int id)
        {
            sql = "DELETE FROM bd_stype where id=?";
            OleDbParameter[] para = new OleDbParameter[] { 
                new OleDbParameter("@id",OleDbType.Integer)
            };
            para[0].Value = id;
            return DataExecutor.RunSqlcomm(sql, para);
        }

        /// <summary>
        /// 显示所有的表单
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ViewAllFormType()
        {
            // Sorting by px gives the order that AddFormType and SetOrder maintain. The bool
            // result of GetDsTableCollection is not consulted before the DataSet is returned.
            sql = "SELECT bd_stype.* FROM bd_stype order by px";

            System.Data.DataSet ds = new System.Data.DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);
            return ds;
        }

        /// <summary>
        /// 显示所有的表单
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ViewAllFormType(int count)
        {
            // count is an int, so only digits reach the TOP clause; for example, count 5 yields
            // SELECT top 5 bd_stype.* FROM bd_stype order by px.
            sql = "SELECT top "+count+" bd_stype.* FROM bd_stype order by px";

            System.Data.DataSet ds = new System.Data.DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);
            return ds;
        }

        /// <summary>
        /// 查看表单
        /// </summary>
        /// <param name="id">表单ID</param>
        /// <returns></returns>
        public OleDbDataReader GetOneFormType(int id)
        {
            sql = "SELECT bd_stype.* FROM bd_stype where id=?";
            OleDbParameter[] para = new OleDbParameter[] { 
                new OleDbParameter("@id",OleDbType.Integer) 
            };
            para[0].Value=id;

            // Starts as null, so the caller receives null unless GetReader assigns a reader.
            OleDbDataReader inodr = null;
            DataExecutor.GetReader(ref inodr, sql,para);
            return inodr;
        }

        /// <summary>
        /// 设置表单排序
        /// </summary>
        /// <param name="id"></param>
        /// <param name="px"></param>
        /// <returns></returns>
        public bool SetOrder(string id, string px)
        {
            sql = "update bd_stype set px=? where id=?";
           OleDbParameter[] para= new OleDbParameter[]{
               new OleDbParameter("@px",OleDbType.Integer),
               new OleDbParameter("@id",OleDbType.Integer)
           };
            // Values are bound px first, then id, matching the placeholder order of the statement.
            para[0].Value=px;
            para[1].Value=id;

            return DataExecutor.RunSqlcomm(sql,para);
        }





        /// <summary>
        /// 返回 DataTable 按照标题
        /// </summary>
        /// <param name="fieldList">字段列表，如 "字段1,字段2...."(string)</param>
        /// <param name="tableName">操作 的表名(string)</param>
        /// <param name="orderByStr">按字段排好序的字符串(string)</param>
        /// <param name="whereStr">where 条件(string)</param>
        /// <param name="page">当前页码</param>
        /// <param name="pageSize">每页的记录数</param>
        /// <returns></returns>
        public System.Data.DataTable DataTablePageSplit(string fieldList, string tableName, string whereStr, string orderByStr, string page, string pageSize, string onlyField)
        {
            // The statement returns every row up to the end of the requested page; the loop below
            // keeps only that page.
            string sql = CreatePageSplitSql(fieldList, tableName, whereStr, orderByStr, page, pageSize, onlyField);
            System.Data.DataTable dt;
            System.Data.DataSet ds = new System.Data.DataSet();
            DataExecutor.GetDsTableCollection(ds, sql);
            dt = ds.Tables[0];
            // Clone copies the columns and constraints but no rows, giving an empty table of the
            // same shape to import into.
            System.Data.DataTable dtclone = dt.Clone();

            int currentPage = Convert.ToInt32(page);
            int currentPagSize = Convert.ToInt32(pageSize);

            // For page 3 with pageSize 10, the query fetched up to 30 rows and startPo is 20. Rows
            // 20 to 29 are copied, or rows 20 to 24 if only 25 came back. page must be at least 1:
            // page 0 makes startPo negative, and the row indexer then throws.
            int startPo = (currentPage - 1) * currentPagSize;//当前页取库中值的开始点
            for (int i = 0; i < currentPagSize; i++)
            {
                //将  原表数据的当第 （当前页-1）*当前每页的行数到<当前页*当前每页的行数的 记录 导入到 克隆此表数据的表中/
                int j = startPo + i;
                // The bound check stops at the last row fetched, so a short final page yields
                // fewer than pageSize rows and never blank ones.
                if (j < dt.Rows.Count)//如果为了不导入空行，需要作是否 查询I 大于记录总数 的 判断  
                    dtclone.ImportRow(dt.Rows[j]);
            }
            return dtclone;
        }

        /// <summary>
        /// 创建分页查询SQL语句
        /// </summary>
        /// <param name="fieldList">字段列表，如 "字段1,字段2...."(string)</param>
        /// <param name="tableName">操作 的表名(string)</param>
        /// <param name="orderByStr">按字段排好序的字符串(string)</param>
        /// <param name="whereStr">where 条件(string)</param>
        /// <param name="page">当前页码</param>
        /// <param name="pageSize">每页的记录数</param>
        /// <returns></returns>
        public string CreatePageSplitSql(string fieldList, string tableName, string whereStr, string orderByStr, string page, string pageSize, string onlyField)
        {
            string newSQL;

            // 计算 SQL 语句中的 ID 表达式
            int topCount = Convert.ToInt32(page) * Convert.ToInt32(pageSize);

            string realCondition;

            // An empty filter becomes 1=1, so the WHERE keyword in both templates still has a
            // valid condition.
            if (whereStr == "")
            {
                realCondition = "1=1";
            }
            else
            {
                realCondition = FormatWhereStr(whereStr);
            }


            // 如果 orderByFields 为空，则直接返回上一页面记录末端开始的 nPageSize 条记录
            if (orderByStr == "")
            {
                // Format placeholders are numbered by argument position, so {3} here and {4} in
                // the ordered template both stand for topCount.
                string SQL = @"SELECT TOP {3} {0} FROM {1} WHERE {2}";
                newSQL = string.Format(SQL, fieldList, tableName, realCondition, topCount.ToString());
            }
            else
            {
                string SQL = @"SELECT TOP {4} {0} FROM {1} WHERE {2} ORDER BY {3}";
                // For example, fields "id,name", table bd_stype, an empty filter, order "px", page
                // 1 and size 10 give SELECT TOP 10 id,name FROM bd_stype WHERE 1=1 ORDER BY px.
                newSQL = string.Format(SQL, fieldList, tableName, realCondition, orderByStr, topCount.ToString());
            }

            return newSQL;
        }

        protected string FormatWhereStr(string whereStr)
        {
            string sWhere = whereStr;
            if (whereStr != null)
            {
                // Rewrites a quoted value containing two to four digits, a hyphen, one or two
                // digits, a hyphen and one or two digits into the #...# delimiters that Access
                // uses for date literals. Any text around those digits inside the quotes is kept.
                sWhere = System.Text.RegularExpressions.Regex.Replace(sWhere, @"'(?<datetime>.*?\d{2,4}-\d{1,2}-\d{1,2}.*?)'", "#${datetime}#");
                // Runs after the date rewrite: every quoted '1' becomes true and every quoted '0'
                // becomes false, wherever they appear in the condition.
                sWhere = sWhere.Replace(@"'1'", "true");
                sWhere = sWhere.Replace(@"'0'", "false");
            }
            // A null filter passes through unchanged as null.
            return sWhere;
        }


        /// <summary>
        /// 与表单相关的记录数
        /// </summary>
        /// <returns></returns>
        public int GetFormTypeCount()
        {
            // The local sql hides the instance field. The count covers every row of bd_stype,
            // which equals the px value the next AddFormType will assign.
            string sql = "select count(*) from bd_stype";
            return DataExecutor.GetRecordCount(sql);
        }
        /// <summary>
        /// 函数：获取表的记录数
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="whereStr"></param>
        /// <returns>表数目</returns>
        public static int getCount(string tableName, string whereStr)
        {
            string sql = "";
            // whereStr is appended after the word where exactly as given, with none of the date or
            // boolean rewriting that CreatePageSplitSql applies. An empty string counts the whole
            // table.
            if (whereStr == "")
            {
                sql = "select count(*) from " + tableName;
            }
            else
            {
                sql = "select count(*) from " + tableName + " where " + whereStr;
            }
            return DataExecutor.GetRecordCount(sql);
        }

        /// <summary>
        /// 函数：通过sql获取记录数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>表记录数</returns>
        public static int getCount(string sql)
        {
            return DataExecutor.GetRecordCount(sql);
        }
    }
}
