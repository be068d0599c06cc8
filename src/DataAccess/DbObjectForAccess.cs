/*
 * Wraps one OleDb connection, built from the string given to the constructor, and runs SQL text or
 * stored procedures on it, returning scalars, counts, readers, DataTables, filled DataSets or a
 * success flag. Most methods follow one pattern: OpenConnection, build a new command in __Command
 * (and for fills an adapter in __DataAdpter), execute, then close the connection and call
 * Dispose(true) in finally. Every method that runs a command catches only OleDbException, logs its
 * message through ApplicationLog and turns it into a return value such as false, "", 0 or an empty
 * table. The GetReader overloads leave the connection open for the returned reader. Dispose()
 * releases the connection at the end of the instance's life.
 */
using System;
using System.Data;
using System.Data.OleDb;
using SystemFrameWorks;
namespace DataAccess
{
	public class DbObjectForAccess:IDisposable
	{
		//定义资源变量
		private OleDbConnection __Connection=null;
		/// <summary>
		/// Holds the command of the latest call; each call overwrites it, and parameters added by
		/// an earlier call stay attached to that earlier command object.
		/// </summary>
		private OleDbCommand __Command=null;
		/// <summary>
		/// Set only by the fill methods; Dispose(bool) disposes it and resets it to null at the end
		/// of each of them.
		/// </summary>
		private OleDbDataAdapter __DataAdpter=null;
		private string connectionString="";//为私有字符串变量,命名最好与其他类不相同！
		

		/// <summary>
		/// Only creates the connection object; it is not opened here, so problems reaching the
		/// database show up when OpenConnection runs.
		/// </summary>
		public DbObjectForAccess(string newConnectionString)
		{
			//用来接收CONNECTSTRING
			connectionString=newConnectionString;
			__Connection=new OleDbConnection(connectionString);
		}
		/// <summary>
		/// Returns true when the connection was already open or opens now; an OleDbException from
		/// Open is logged and yields false, while other exception types are not caught here.
		/// </summary>
		private bool OpenConnection()
		{
			bool opened=false;

			try
			{
				// Calling Open on a connection that is already open throws
				// InvalidOperationException, so an open connection is accepted as it is.
				if(__Connection.State!=System.Data.ConnectionState.Open)
				{
					__Connection.Open();
					opened=true;
				}
				else
				{
					opened=true;
				}
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				opened=false;
			}
			return opened;
		}

		//获取首行首列的值
		public string GetFirstData(string strSql)
		{
			// Three outcomes: "" when the connection cannot open or the query raises
			// OleDbException, "-1" when there is no row or the first column is NULL, otherwise the
			// first column of the first row as text. Example: a query on an empty table gives
			// "-1", which a caller cannot tell apart from a stored value of -1.
			object obj;
		
			if(!OpenConnection())
				return "";

			try
			{
				__Command=new OleDbCommand(strSql,__Connection);
				obj=__Command.ExecuteScalar();

				if(obj!=null && obj!=DBNull.Value)
				{
					return obj.ToString();
				}
				else
				{
					return "-1";
				}
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return "";
			}
			finally
			{
				__Connection.Close();				
				// Dispose(true) only acts when an adapter exists. It then disposes the adapter and
				// its select command.
				Dispose(true);
			}
		}
		

		/// <summary>
		/// 执行SQL命令
		/// <returns>
		/// 如果命令执行成功返回TRUE,否则返回FALSE/returns>
		/// </summary>
		public bool Exesqlcomm(string Sqlcomm)
		{
			// Reports only success: the affected-row count from ExecuteNonQuery is dropped, so an
			// UPDATE matching no rows still returns true. No adapter is created, which is why the
			// finally only closes the connection.
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.CommandType=CommandType.Text;
				__Command.Connection=__Connection;
				__Command.CommandText=Sqlcomm;
				__Command.ExecuteNonQuery();
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
			}

			return true;
		}
		
		/// <summary>
		/// 返回符合条件的记录个数
		/// </summary>
		/// <returns>返回符合条件的记录个数</returns>
		public int GetRecordCount(string Sqlcomm)
		{
			// 0 stands alike for a count of zero, a failed connection and a logged OleDbException.
			int Result=0;
			if(!OpenConnection())
			{
				Result=0;
			}
			else
			{
				try
				{
					__Command=new OleDbCommand();
					__Command.Connection=__Connection;
					__Command.CommandType=CommandType.Text;
					__Command.CommandText=Sqlcomm;
					// The scalar query runs twice, once for this null test and once for the value.
					// A DBNull result passes the test and reaches Convert.ToInt32, which throws
					// InvalidCastException; the OleDbException handler does not catch it.
					if( __Command.ExecuteScalar()==null)
					{
						Result=0;
					}
					else
					{
						Result=Convert.ToInt32(__Command.ExecuteScalar());
					}
				}
				catch (OleDbException ex)
				{
					ApplicationLog log=new ApplicationLog();
					log.WriteError(ex.Message.Trim());
				}
				finally
				{
					__Connection.Close();
					Dispose(true);
				}
			}
			return Result;
		}
		/// <summary>
		/// Parameters bind by position to the ? markers in array order; their names are not used
		/// for matching.
		/// </summary>
		public int GetRecordCount(string Sqlcomm, OleDbParameter[] OleDbParameters)
		{
			int Result=0;
			if(!OpenConnection())
			{
				Result=0;
			}
			else
			{
				try
				{
					__Command=new OleDbCommand();
					__Command.Connection=__Connection;
					__Command.CommandType=CommandType.Text;
					__Command.CommandText=Sqlcomm;
					// Each OleDbParameter joins this command's collection, and one already held by
					// another collection is rejected with ArgumentException, so every call needs
					// fresh parameter objects. A null array throws NullReferenceException here,
					// outside the OleDbException handler.
					foreach (OleDbParameter parameter in OleDbParameters)
					{
						__Command.Parameters.Add(parameter);
					}
					if( __Command.ExecuteScalar()==null)
					{
						Result=0;
					}
					else
					{
						Result=Convert.ToInt32(__Command.ExecuteScalar());
					}
				}
				catch (OleDbException ex)
				{
					ApplicationLog log=new ApplicationLog();
					log.WriteError(ex.Message.Trim());
				}
				finally
				{
					__Connection.Close();
					Dispose(true);
				}
			}
			return Result;
		}

        /// <summary>
        /// 执行一个挂有参数集的查询命令
        /// </summary>
        public bool RunSqlcomm(string sqlcomm, OleDbParameter[] OleDbParameters)
        {
            // True means only that no OleDbException occurred, not that rows changed: a delete
            // whose id matches nothing still returns true. Parameters follow the same positional
            // and one-collection rules as GetRecordCount.
            if (!OpenConnection())
                return false;

            try
            {
                __Command = new OleDbCommand(sqlcomm, __Connection);
                foreach (OleDbParameter parameter in OleDbParameters)
                {
                    __Command.Parameters.Add(parameter);
                }
                __Command.ExecuteNonQuery();
            }
            catch (OleDbException ex)
            {
                ApplicationLog log = new ApplicationLog();
                log.WriteError(ex.Message.Trim());
                return false;
            }
            finally
            {
                __Connection.Close();
                Dispose(true);
            }

            return true;
        }


			
		#region//==========================执行存储过程（配合参数）===============================
		/// <summary>
		///执行Ole格式的存储过程
		/// </summary>
		/// <returns>如果存储过程执行成功返回TRUE,否则返回FALSE</returns>
		public bool RunProcedure(string ProcedureName,OleDbParameter[] OleDbParameters)
		{
			// With CommandType.StoredProcedure the provider calls ProcedureName by name;
			// parameters are passed in array order and the row count is dropped as in RunSqlcomm.
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;  
				__Command.CommandText=ProcedureName;
				foreach (OleDbParameter parameter in OleDbParameters)
				{
					__Command.Parameters.Add(parameter);
				}
				__Command.ExecuteNonQuery();
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}

			return true;
		}
		#endregion

		#region//==========================执行存储过程（不用配合参数）===============================
		///执行不用参数的存储过程
		public bool RunProcedure(string ProcedureName)
		{
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;  
				__Command.CommandText=ProcedureName;
				__Command.ExecuteNonQuery();
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}

			return true;
		}
		#endregion

		#region//==========================获取DATAREADER对象（不配合参数）===============================		
		/// <summary>
		/// 获取DataReader对象
		/// </summary>
		/// <param name="ResultDataReader">需要赋值的DataReader对象</param>
		/// <param name="sqlcomm">要执行的SQL命令行</param>
		public bool GetReader(string sqlcomm,ref OleDbDataReader ResultDataReader)
		{
			// On success the reader goes to the caller and the connection is left open. With
			// CloseConnection, closing the reader also closes the connection, so the caller must
			// close the reader. On failure the connection is closed and ResultDataReader keeps the
			// value passed in.
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.Text;  
				__Command.CommandText=sqlcomm;
				ResultDataReader=__Command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				__Connection.Close();
				return false;
			}

			return true;
		}
		/// <summary>
		/// 获取DataReader对象
		/// </summary>
		/// <param name="ResultDataReader">需要赋值的DataReader对象</param>
		/// <param name="ProcedureName">要执行的存储过程对象</param>
		public bool GetReader(ref OleDbDataReader ResultDataReader,string ProcedureName)
		{
			// Same reader and connection rules as the SQL-text overload above, but ProcedureName
			// runs as a stored procedure.
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;  
				__Command.CommandText=ProcedureName;
				ResultDataReader=__Command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				__Connection.Close();
				return false;
			}

			return true;
		}
		#endregion

		#region//==========================获取DATAREADER对象（配合参数）===============================
		/// <summary>
		/// 获取DataReader对象
		/// </summary>
		/// <param name="ResultDataReader">需要赋值的DataReader对象</param>
		/// <param name="sqlcomm">要执行的SQL命令行</param>
		public bool GetReader(ref OleDbDataReader ResultDataReader,string sqlcomm,OleDbParameter[] OleDbParameters)
		{
			// Parameters bind by position to the ? markers and remain attached to this command, so
			// the same objects cannot be passed to a later call.
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.Text;  
				__Command.CommandText=sqlcomm;
				foreach (OleDbParameter parameter in OleDbParameters)
				{
					__Command.Parameters.Add(parameter);
				}
				ResultDataReader=__Command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				__Connection.Close();
				return false;
			}

			return true;
		}

		#endregion

		#region//==========================获取DATATABLE对象（不使用存储过程）===============================
    	/// <summary>
		/// 执行SQL命令来获取DATATABLE对象
		/// </summary>
		public DataTable GetDataTableBySqlcomm(string TableName,string Sqlcomm)
		{
			DataTable Result=new DataTable(TableName);
	
			
			// There is no OpenConnection call: DataAdapter.Fill opens a closed connection itself
			// and closes it again when done. Errors give no signal beyond the log; the caller gets
			// the table named TableName, empty or partly filled.
			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.Text;
				__Command.CommandText=Sqlcomm;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				__DataAdpter.Fill(Result);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}
			
			return Result;
		}

		/// <summary>
		/// 执行SQL命令获取分页的DataTable
		/// </summary>
		public bool GetDataTable(string sqlComm,ref DataTable ResultTable,string TableName,int StartRecordNo,int PageSize)
		{
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.Text;
				__Command.CommandText=sqlComm;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				DataSet Ds=new System.Data.DataSet();
				// ResultTable must be non-null and belong to no other DataSet, or Tables.Add
				// throws an exception the handler does not catch. Fill writes into the table named
				// TableName; if ResultTable has another name, Fill adds a new table under
				// TableName and the caller receives that one instead.
				Ds.Tables.Add(ResultTable);
				// StartRecordNo is a zero-based row offset and PageSize the maximum row count:
				// start 20, size 10 gives the 21st to 30th rows. The adapter reads the query
				// result from the start and skips the earlier rows.
				__DataAdpter.Fill(Ds,StartRecordNo,PageSize,TableName);
				ResultTable=Ds.Tables[TableName];
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}

			return true;
		}


		#endregion

		#region//==========================获取DATATABLE对象（使用存储过程）==============================

		/// <summary>
		/// 返回一个没有分页功能的从存储过程中获取的不配合参数的DATATABLE对象
		/// </summary>
		public DataTable GetDataTable(string TableName,string ProcedureName)
		{
			DataTable Result=new DataTable(TableName);

			// A failed open returns the empty table, the same shape as a query that found no rows.
			if(!OpenConnection())
				return Result;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				__DataAdpter.Fill(Result);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}			

			return Result;
		}

		/// <summary>
		///获取带参数存储过程执行后的DataTable
		/// </summary>
		public DataTable GetDataTable(string TableName,string ProcedureName,OleDbParameter[] OleDbParameters)
		{
			//初始化变量
			DataTable Result=new DataTable(TableName);

			if(!OpenConnection())
				return Result;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				foreach (OleDbParameter parameter in OleDbParameters)
				{
					__Command.Parameters.Add(parameter);
				} 
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				__DataAdpter.Fill(Result);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}
			return Result;
		}
			
		/// <summary>
		/// 获取一个不带参数的DataTable
		/// </summary>
		public bool GetDataTable(ref DataTable ResultTable,string TableName,string ProcedureName,int StartRecordNo,int PageSize)
		{
			// A fresh table named TableName replaces whatever the caller passed, so Fill always
			// finds it by name. This runs before the open, so even a false return leaves the
			// caller holding an empty table.
			ResultTable=new DataTable(TableName);

			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				DataSet Ds=new System.Data.DataSet();
				Ds.Tables.Add(ResultTable);
				__DataAdpter.Fill(Ds,StartRecordNo,PageSize,TableName);
				ResultTable=Ds.Tables[TableName];
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}

			return true;
		}
		/// <summary>
		/// 获取一个DataTable
		/// </summary>
		public bool GetDataTable(ref DataTable ResultTable,string TableName,string ProcedureName,int StartRecordNo,int PageSize,OleDbParameter[] OleDbParameters)
		{
			// Unlike the overload above, ResultTable is not replaced first, so the caller's table
			// is used as is: it must be non-null, in no other DataSet, and named TableName to be
			// filled itself.
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				foreach (OleDbParameter parameter in OleDbParameters)
				{
					__Command.Parameters.Add(parameter);
				} 
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;

				DataSet Ds=new System.Data.DataSet();
				Ds.Tables.Add(ResultTable);
				__DataAdpter.Fill(Ds,StartRecordNo,PageSize,TableName);
				ResultTable=Ds.Tables[TableName];
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}

			return true;
		}


		/// <summary>
		/// 直接获取一个DataTable
		/// </summary>
		public DataTable GetDataTable(string TableName,string ProcedureName,int StartRecordNo,int PageSize)
		{
			//初始化变量
			DataTable Result=new DataTable(TableName);

			if(!OpenConnection())
				return Result;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				DataSet Ds=new System.Data.DataSet();
				// Result joins the DataSet under TableName, so Fill pages into Result itself,
				// which is returned directly. It stays a member of that DataSet, so adding it to
				// another DataSet later throws unless it is removed first.
				Ds.Tables.Add(Result);
				__DataAdpter.Fill(Ds,StartRecordNo,PageSize,TableName);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}

			return Result;
		}
		/// <summary>
		/// 直接获取一个DataTable
		/// </summary>
		public DataTable GetDataTable(string TableName,string ProcedureName,OleDbParameter[] OleDbParameters,int StartRecordNo,int PageSize)
		{
			//初始化变量
			DataTable Result=new DataTable(TableName);

			if(!OpenConnection())
				return Result;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				foreach (OleDbParameter parameter in OleDbParameters)
				{
					__Command.Parameters.Add(parameter);
				} 
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;

				DataSet Ds=new System.Data.DataSet();
				Ds.Tables.Add(Result);
				__DataAdpter.Fill(Ds,StartRecordNo,PageSize,TableName);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}

			return Result;
		}
	
		#endregion
		
		#region//==========================获取DATATABLECOLLECTION对象==============================
		public bool GetDsTableCollection(ref DataSet Ds,string TableName,string ProcedureName,int StartRecordNo,int PageSize)
		{
			if(!OpenConnection())
				return false;
		
			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				// Ds must already exist. Fill adds a table named TableName if the set has none,
				// else appends the page's rows to it, so two calls with the same set and name and
				// no primary key give duplicate rows.
				__DataAdpter.Fill(Ds,StartRecordNo,PageSize,TableName);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}			
			return true;
		}		
		public bool GetDsTableCollection(ref DataSet Ds,string TableName,string ProcedureName,OleDbParameter[] OleDbParameters,int StartRecordNo,int PageSize)
		{
			if(!OpenConnection())
				return false;

			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				foreach (OleDbParameter parameter in OleDbParameters)
				{
					__Command.Parameters.Add(parameter);
				}
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				__DataAdpter.Fill(Ds,StartRecordNo,PageSize,TableName);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}			
			return true;
		}
		#endregion

		#region//==========================获取不分页的DATATABLECOLLECTION对象==============================
		public bool GetDsTableCollection(ref DataSet Ds,string TableName,string ProcedureName)
		{
			if(!OpenConnection())
				return false;


			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.StoredProcedure;
				__Command.CommandText=ProcedureName;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				__DataAdpter.Fill(Ds,TableName);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}			
			return true;
		}

		public bool GetDsTableCollection(DataSet Ds,string strSql)
		{
			if(!OpenConnection())
				return false;
			
			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.Text;
				__Command.CommandText=strSql;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				// Without a table name Fill uses its default naming, so the first result goes into
				// a table named "Table", created if missing and appended to if present.
				__DataAdpter.Fill(Ds);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}			
			return true;
		}
		public bool GetDsTableCollection(DataSet Ds,string strSql,string TableName)
		{
			if(!OpenConnection())
				return false;


			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				__Command.CommandType=CommandType.Text;
				__Command.CommandText=strSql;
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				__DataAdpter.Fill(Ds,TableName);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}			
			return true;
		}
		#endregion

		#region//==========================获取DATATABLECOLLECTION对象==============================
		public bool GetDsTableCollection(ref DataSet Ds,string TableName,string sqlcomm,OleDbParameter[] OleDbParameters)
		{
			if(!OpenConnection())
				return false;


			try
			{
				__Command=new OleDbCommand();
				__Command.Connection=__Connection;
				// Despite its name, sqlcomm runs as SQL text, with its ? markers bound to the
				// parameters in array order.
				__Command.CommandType=CommandType.Text;
				__Command.CommandText=sqlcomm;
				foreach (OleDbParameter parameter in OleDbParameters)
				{
					__Command.Parameters.Add(parameter);
				}
				__DataAdpter=new OleDbDataAdapter();
				__DataAdpter.SelectCommand=__Command;
				__DataAdpter.Fill(Ds,TableName);
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}			
			return true;
		}	
		

		#endregion


		#region//==========================执行SQL命令集合===============================
		/// <summary>
		/// 建立一个事务执行一批SQL命令,出错时回滚
		/// <Param name="SqlcommArray">一批SQL命令行字符串数组</Param>
		/// <returns>如果命令全部执行成功返回TRUE,否则返回FALSE</returns>
		/// </summary>
		public bool PlExeSqlcomm(System.Collections.ArrayList SqlcommArrayList)
		{
			OleDbTransaction OleTransaction;
			if(!OpenConnection())
				return false;
			
			__Command=new OleDbCommand();
			__Command.Connection=__Connection;
			// All statements share one command and one transaction, and each entry's ToString()
			// becomes the command text in list order.
			OleTransaction=__Connection.BeginTransaction();
			__Command.Transaction=OleTransaction;

			try
			{
				for(int i=0;i<SqlcommArrayList.Count;i++)
				{
					__Command.CommandText=SqlcommArrayList[i].ToString();
					__Command.ExecuteNonQuery();
				}
				// Commit runs only after every entry succeeds; an empty list commits an empty
				// transaction and returns true.
				OleTransaction.Commit();
			}
			catch (OleDbException ex)
			{
				ApplicationLog log=new ApplicationLog();
				log.WriteError(ex.Message.Trim());
				// Rolls back the whole batch: with three statements where the second fails, the
				// first is undone and the third never runs.
				OleTransaction.Rollback();
				return false;
			}
			finally
			{
				__Connection.Close();
				Dispose(true);
			}
			return true;
		}
		#endregion

		#region//==========================注销资源===============================
		/// <summary>
		/// Releases the adapter, then the connection. The methods never create a new connection, so
		/// after this call no usable connection remains for later calls.
		/// </summary>
		public void Dispose()
		{ 
			Dispose(true);
			__Connection.Dispose();
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			// Only the adapter and its select command are released here, after each call. The
			// shared connection is only closed by the calls, so the next call can open it again;
			// Dispose() releases it. A command made without an adapter is not disposed here.
			if (!disposing) return;
			if (__DataAdpter != null)
			{
				if(__DataAdpter.SelectCommand!=null)
				{
					__DataAdpter.SelectCommand.Dispose();
				}
				__DataAdpter.Dispose();
				__DataAdpter = null;
			}
		}
		#endregion
		
	}
}
