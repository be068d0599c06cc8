/*
 * Routes every data call in the layer through one static gateway: each method picks a connection
 * string by the configured database kind, hands the call to a new DbObjectForAccess and returns
 * its result unchanged. Three settings and a single authorization check are read once, at type
 * initialization, and Type() combines them on every call. Callers such as Data_FormType and
 * Data_IpRecords never build connections themselves. They only choose the overload that fits: a
 * statement or a procedure, with or without parameters, and a string, count, reader, table or
 * DataSet result.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Collections;
using System.Web;

namespace DataAccess
{
    /// <summary>
    /// Summary description for DataAccess.
    /// </summary>
    public class DataExecutor
    {

        /// <summary>
        /// Delegates entirely to SystemFrameWorks.DoString.IsShouQuan. It is invoked once, from the
        /// initializer of the authorization field, so its answer is fixed for the life of the
        /// application domain and is not rechecked per call.
        /// </summary>
        public static bool isAuthorization()
        {
            return SystemFrameWorks.DoString.IsShouQuan();
        }
        
        /// <summary>
        /// Static initializers run in the order written, so this setting is read first. The sqlConn
        /// key must exist in appSettings: ToString() on the null returned for a missing key throws,
        /// and the whole type then fails to initialize.
        /// </summary>
        public static string connectionStringForSql = ConfigurationSettings.AppSettings["sqlConn"].ToString().Trim();
        /// <summary>
        /// Joins three parts: the accessConn prefix, the physical path that Server.MapPath resolves
        /// from the accessPath setting, and a closing semicolon. HttpContext.Current is read here,
        /// so the type must first be touched while a web request is being handled. Outside a
        /// request the context is null and initialization fails.
        /// </summary>
        public static string connectionStringForAcc = ConfigurationSettings.AppSettings["accessConn"].ToString().Trim() + HttpContext.Current.Server.MapPath(ConfigurationSettings.AppSettings["accessPath"].ToString().Trim()) + ";";
        /// <summary>
        /// Compared case-sensitively against "sql" in Type(). Trim removes surrounding spaces, but
        /// a value such as SQL still selects the Access branch.
        /// </summary>
        public static string DataBaseType = ConfigurationSettings.AppSettings["DataBaseType"].ToString().Trim();
        /// <summary>
        /// Declared after the three settings, so if any of them throws, this check never runs. When
        /// it is false, Type() ignores DataBaseType entirely.
        /// </summary>
        public static Boolean authorization = isAuthorization();
        /// <summary>
        /// Decides the branch for every public method. It returns "sql" only when the authorization
        /// flag is true and DataBaseType is exactly "sql"; every other combination, including an
        /// unrecognized DataBaseType, yields "acc". For example, authorization false with
        /// DataBaseType "sql" still returns "acc".
        /// </summary>
        private static string Type()
        {
            if (authorization)
            {
                if (DataBaseType == "sql")
                    return "sql";
                else return "acc";
            }
            return "acc";
        }
        /// <summary>
        /// All members are static, so callers use the class without an instance. The type argument
        /// has no effect on which database is used; that comes only from Type().
        /// </summary>
        public DataExecutor(string type)
        {
        }


        ///返回string类型 只返回查询到的第一条记录的第一条数据
        public static string GetFirstData(string sqlcomm)
        {
            // Every public method follows the same pattern: evaluate Type(), build a new
            // DbObjectForAccess with the matching connection string, and forward the arguments
            // unchanged. Both branches call the same class and differ only in the connection
            // string. Data_FormType.AddFormType uses this method to read back a newly inserted id
            // as a string.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetFirstData(sqlcomm);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetFirstData(sqlcomm);
        }
        ///用于执行增删改 Sql语句进行的操作
        ///参数sqlcomm 为传进来的sql语句
        ///
        public static Boolean ExeSqlcomm(string sqlcomm)
        {
            // Takes a complete statement with no parameters. Data_IpRecords.Add_IpRecords builds
            // its INSERT text and passes it here, so the caller must already have quoted any
            // values.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).Exesqlcomm(sqlcomm);
            else
                return new DbObjectForAccess(connectionStringForAcc).Exesqlcomm(sqlcomm);
        }

        ///用于执行insert update和delete等sql语句，
        ///传一个OleDbParameter[]类型的参数
        public static Boolean RunSqlcomm(string sqlcomm, OleDbParameter[] OleDbParameters)
        {
            // Parameters are passed through as given. OleDb matches them to the ? placeholders by
            // position, so callers must order the array to match the statement, as Data_FormType
            // does for its INSERT and UPDATE.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).RunSqlcomm(sqlcomm, OleDbParameters);
            else
                return new DbObjectForAccess(connectionStringForAcc).RunSqlcomm(sqlcomm, OleDbParameters);
        }

        ///根据sql语句返回记录个数
        public static int GetRecordCount(string sqlcomm)
        {
            // Data_FormType passes COUNT statements here, for example to compute the px of a new
            // row and in both getCount helpers.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetRecordCount(sqlcomm);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetRecordCount(sqlcomm);
        }

        ///带参数的sql语句返回个数，参数为数组
        public static int GetRecordCount(string sqlcomm, OleDbParameter[] OleDbParameters)
        {
            // IsExistFormType uses this overload and treats any result above zero as a match.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetRecordCount(sqlcomm, OleDbParameters);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetRecordCount(sqlcomm, OleDbParameters);
        }
        #region 执行无返回结果的存储过程
        /// <summary>
        /// The procedure overloads take a procedure name instead of statement text and pass it and
        /// the parameters through untouched.
        /// </summary>
        public static Boolean RunProcedure(string procedureName, OleDbParameter[] OleDbParameters)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).RunProcedure(procedureName, OleDbParameters);
            else
                return new DbObjectForAccess(connectionStringForAcc).RunProcedure(procedureName, OleDbParameters);
        }
        public static Boolean RunProcedure(string procedureName)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).RunProcedure(procedureName);
            else
                return new DbObjectForAccess(connectionStringForAcc).RunProcedure(procedureName);
        }
        #endregion
        #region 从数据库读取数据
        ///
        /// <summary>把sqlcomm传进来的sql语句，返回成功与否，把查询的数据集放在resultDataReader参数中</summary>
        public static bool GetReader(string sqlcomm, ref OleDbDataReader resultDataReader)
        {
            // The reader comes back through the ref argument and the bool reports success. A plain
            // string statement as the first argument is what separates this overload from the
            // procedure overload below.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetReader(sqlcomm, ref resultDataReader);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetReader(sqlcomm, ref resultDataReader);
        }

        public static bool GetReader(ref OleDbDataReader resultDataReader, string procedureName) //执行存储过程返回记录集
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetReader(ref resultDataReader, procedureName);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetReader(ref resultDataReader, procedureName);
		}

        /// <summary>
        /// Data_FormType.GetOneFormType calls this overload with a null reader and returns whatever
        /// the ref argument holds afterwards. If the argument is never assigned, that caller
        /// receives null.
        /// </summary>
        public static bool GetReader(ref OleDbDataReader resultDataReader, string sqlcomm, OleDbParameter[] OleDbParameters) //执行带参数的sql语句返回记录集
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetReader(ref resultDataReader, sqlcomm, OleDbParameters);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetReader(ref resultDataReader, sqlcomm, OleDbParameters);
        }
        //执行带参数的存储过程
        public static DataTable GetDataTable(string tableName, string procedureName, OleDbParameter[] OleDbParameters)
        {
            // The GetDataTable overloads differ only in parameter types and order. Moving the
            // parameter array or adding a ref DataTable changes which overload runs.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTable(tableName, procedureName, OleDbParameters);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTable(tableName, procedureName, OleDbParameters);
        }
        //执行无参数的存储过程
        public static DataTable GetDataTable(string tableName,string procedureName)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTable(tableName, procedureName);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTable(tableName, procedureName);
        }
        //返回datatable
        public static DataTable GetDataTableBySqlcomm(string tableName, string sqlcomm)
        {
            // Takes plain statement text plus a table name for the result.
            // Data_IpRecords.Get_IpRecords uses it for its join query.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTableBySqlcomm(tableName, sqlcomm);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTableBySqlcomm(tableName, sqlcomm);
        }

        //执行无参数的存储过程
        public static DataTable GetDataTable(string tableName, string procedureName, int startRecordNo, int pageSize)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTable(tableName, procedureName, startRecordNo, pageSize);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTable(tableName, procedureName, startRecordNo, pageSize);
        }
        /// <summary>
        /// The bool-returning paging overloads deliver the table through the ref argument.
        /// startRecordNo and pageSize are forwarded without checking.
        /// </summary>
        public static bool GetDataTable(ref DataTable resultTable, string tableName, string procedureName, int startRecordNo, int pageSize)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTable(ref resultTable, tableName, procedureName, startRecordNo, pageSize);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTable(ref resultTable, tableName, procedureName, startRecordNo, pageSize);
        }
        public static bool GetDataTable(ref DataTable resultTable, string tableName, string procedureName, int startRecordNo, int pageSize, OleDbParameter[] OleDbParameters)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTable(ref resultTable, tableName, procedureName, startRecordNo, pageSize, OleDbParameters);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTable(ref resultTable, tableName, procedureName, startRecordNo, pageSize, OleDbParameters);

        }
        //执行带参数的存储过程
        public static DataTable GetDataTable(string tableName, string procedureName, OleDbParameter[] OleDbParameters, int startRecordNo, int pageSize)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTable(tableName, procedureName, OleDbParameters, startRecordNo, pageSize);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTable(tableName, procedureName, OleDbParameters, startRecordNo, pageSize);
        }
        ///
        /// <summary>把sqlcomm传进来的sql语句，返回成功与否，把查询的数据集放在ResultTable参数中</summary>

        public static bool GetDataTable(string sqlComm, ref DataTable ResultTable, string TableName, int StartRecordNo, int PageSize)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDataTable(sqlComm, ref ResultTable, TableName, StartRecordNo, PageSize);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDataTable(sqlComm, ref ResultTable, TableName, StartRecordNo, PageSize);
        }

        //执行无参数的存储过程
        public static bool GetDsTableCollection(ref DataSet ds, string tableName, string procedureName, int startRecordNo, int pageSize)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDsTableCollection(ref ds, tableName, procedureName, startRecordNo, pageSize);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDsTableCollection(ref ds, tableName, procedureName, startRecordNo, pageSize);
        }

        //执行带参数的存储过程
        public static bool GetDsTableCollection(ref DataSet ds, string tableName, string procedureName, OleDbParameter[] OleDbParameters, int startRecordNo, int pageSize)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDsTableCollection(ref ds, tableName, procedureName, OleDbParameters, startRecordNo, pageSize);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDsTableCollection(ref ds, tableName, procedureName, OleDbParameters, startRecordNo, pageSize);
        }

        //执行无参数的存储过程
        public static bool GetDsTableCollection(ref DataSet ds, string tableName, string procedureName)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDsTableCollection(ref ds, tableName, procedureName);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDsTableCollection(ref ds, tableName, procedureName);
        }
        /// sqlcomm为查询所用的Sql语句，返回数据集dataset
        public static bool GetDsTableCollection(DataSet ds, string sqlcomm)
        {
            // The DataSet is passed by value, so the callee cannot swap it for another instance.
            // Callers see results only in tables added to the very object they passed, which is
            // how Data_FormType reads ds.Tables[0] afterwards.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDsTableCollection(ds, sqlcomm);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDsTableCollection(ds, sqlcomm);
        }
        //执行带参数的sql语句
        public static bool GetDsTableCollection(ref DataSet ds, string tableName, string sqlcomm, OleDbParameter[] OleDbParameters)
        {
            // Data_IpRecords.Get_IP calls this overload with the table name "a" and one positional
            // parameter.
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).GetDsTableCollection(ref ds, tableName, sqlcomm, OleDbParameters);
            else
                return new DbObjectForAccess(connectionStringForAcc).GetDsTableCollection(ref ds, tableName, sqlcomm, OleDbParameters);
        }
        #endregion
        #region 执行事务处理
        /// <summary>
        /// The whole ArrayList is forwarded in one call; only DbObjectForAccess interprets its
        /// contents.
        /// </summary>
        public static bool PlExeSqlcomm(ArrayList al)
        {
            if (Type() == "sql")
                return new DbObjectForAccess(connectionStringForSql).PlExeSqlcomm(al);
            else
                return new DbObjectForAccess(connectionStringForAcc).PlExeSqlcomm(al);
        }
        #endregion

    }
}
