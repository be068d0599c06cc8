/*
 * Reads and writes the [info] and [records] tables through OleDb, always with positional "?"
 * parameters and always by way of DataExecutor. Each method stores its SQL text in the shared sql
 * field and then fills a matching parameter array. Inserts return the new id by running a second
 * "select max(id)" query after the insert. The methods that return an OleDbDataReader leave it
 * open, so the caller reads it and must close it. The DataSet methods load their result into a
 * table named "a".
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace DataAccess
{
	public class Data_Records
	{
		/// <summary>
		/// Every method overwrites this before it uses it, so no SQL text carries over from one
		/// call to the next.
		/// </summary>
		private string sql=String.Empty;

		public Data_Records()
		{

		}

		/// <summary>
		/// 增加订购.返回值为0表示无记录
		/// </summary>
		public int AddInfo(string name,string bid,string upload,string jk)
		{
			// Every inserted row gets cc=1, which ViewAllInfo and GetSearchResults filter on.
			this.sql="insert into [info](name,bid,upload,cc,jk) values(?,?,?,1,?)";
			OleDbParameter[] o_Parameter = 
				{
                 new OleDbParameter("@name",OleDbType.VarChar, 50),
				 new OleDbParameter("@bid",OleDbType.Integer), 
                 new OleDbParameter("@upload",OleDbType.VarChar, 50),
				 new OleDbParameter("@jk",OleDbType.VarChar, 50)
				};
			                       
			// OleDb binds values by position, not by the "@" names, so the values must follow the
			// order of the "?" marks: name, bid, upload, jk.
			o_Parameter[0].Value =name;
			o_Parameter[1].Value =bid;
			o_Parameter[2].Value =upload;
			o_Parameter[3].Value =jk;
			// The lookup after the insert uses its own parameter objects with the same values.
			OleDbParameter[] p_Parameter = 
				{
                 new OleDbParameter("@name",OleDbType.VarChar, 50),
				 new OleDbParameter("@bid",OleDbType.Integer), 
                 new OleDbParameter("@upload",OleDbType.VarChar, 50),
				 new OleDbParameter("@jk",OleDbType.VarChar, 50)
				};
			p_Parameter[0].Value =name;
			p_Parameter[1].Value =bid;
			p_Parameter[2].Value =upload;
			p_Parameter[3].Value =jk;
			// If the insert reports failure, the method returns 0 and runs no lookup.
			if(DataExecutor.RunSqlcomm(this.sql,o_Parameter))
			{
				// max(id) picks the newest matching row: if ids 7 and 12 both match name, bid and
				// upload, the result is 12.
				this.sql="select max(id) as id from [info] where name=? and bid=? and upload=?";
				OleDbDataReader reader=null;
				int id=0;
				DataExecutor.GetReader(ref reader,this.sql,p_Parameter);
				// If no row comes back, id stays 0, the same value a failed insert returns.
				if(reader.Read())
				{
					id=Convert.ToInt32(reader["id"].ToString());
				}
				reader.Close();
				return id;
			}
			else 
			{
				return 0;
			}
		}

        
		/// <summary>
		/// 增加订购.返回值为0表示无记录
		/// </summary>
		public int AddInfo(string name,string bid,string jk)
		{
			// Same flow as the four-argument overload, but upload is not set in the insert.
			this.sql="insert into [info](name,bid,cc,jk) values(?,?,1,?)";
			OleDbParameter[] o_Parameter = 
				{
                 new OleDbParameter("@name",OleDbType.VarChar, 50),
				 new OleDbParameter("@bid",OleDbType.Integer), 
                 new OleDbParameter("@jk",OleDbType.VarChar, 50)
				};
			                       
			o_Parameter[0].Value =name;
			o_Parameter[1].Value =bid;
			o_Parameter[2].Value =jk;
			if(DataExecutor.RunSqlcomm(this.sql,o_Parameter))
			{
				// The lookup matches on name and bid only, so it finds the newest row with that
				// pair whatever its upload value is.
				this.sql="select max(id) as id from [info] where [name]=? and bid=?";
				OleDbParameter[] p_Parameter = 
					{
                    new OleDbParameter("@name",OleDbType.VarChar, 50),
				    new OleDbParameter("@bid",OleDbType.Integer), 
                    new OleDbParameter("@jk",OleDbType.VarChar, 50)
				    };
				p_Parameter[0].Value =name;
				p_Parameter[1].Value =bid;
				p_Parameter[2].Value =jk;
				OleDbDataReader reader=null;
				int id=0;
				DataExecutor.GetReader(ref reader,this.sql,p_Parameter);
				if(reader.Read())
				{
					id=Convert.ToInt32(reader["id"].ToString());
				}
				reader.Close();
				return id;
			}
			else 
			{
				return 0;
			}
		}

		public DataSet ViewAllInfo(string bid)
		{
			// Returns only rows with cc=1 for the given bid, newest riqi first.
			this.sql="SELECT [info].* FROM [info] where cc=1 and bid=? order by riqi desc";
			OleDbParameter[] p_parameter = 
				{
					 new OleDbParameter("@bid",OleDbType.Integer)
				};
				// bid arrives as a string and is bound as Integer, so the provider converts it
				// when the command runs.
				p_parameter[0].Value=bid;
				DataSet ds=new DataSet();
			    DataExecutor.GetDsTableCollection(ref ds,"a",this.sql,p_parameter);
			    return ds;
		}

		/// <summary>
		/// 更新上传文件信息
		/// </summary>
		public bool UpdateUpload(string name)
		{
			// Sets upload to an empty string on every [info] row with this name; it does not
			// delete the row.
			this.sql="update [info] set upload='' where name=?";
			OleDbParameter[] p_parameter = 
				{
					new OleDbParameter("@name",OleDbType.VarChar, 50)
				};
			p_parameter[0].Value=name;
			return DataExecutor.RunSqlcomm(this.sql,p_parameter);		
		}

        public bool UpdateIsRead(string name)
        {
            // Sets the [view] flag to 1 on every row with this name.
            this.sql = "update [info] set [view]=1 where name=?";
            OleDbParameter[] p_parameter = 
				{
					new OleDbParameter("@name",OleDbType.VarChar, 50)
				};
            p_parameter[0].Value = name;
            return DataExecutor.RunSqlcomm(this.sql, p_parameter);
        }


		/// <summary>
		/// Updates every [info] row whose name matches. It returns whatever DataExecutor.RunSqlcomm
		/// reports.
		/// </summary>
		public bool UpdatePay(string amount,string zfrq,string v_result,string jk,string name)
		{
			// amount, zfrq and v_result arrive as strings and are converted by the provider to
			// Currency, Date and Integer when the command runs.
			this.sql="update [info] set amount=?,zfrq=?,v_result=?,jk=? where name=?";
			OleDbParameter[] p_parameter = 
				{
					new OleDbParameter("@amount",OleDbType.Currency),
					new OleDbParameter("@zfrq",OleDbType.Date),
					new OleDbParameter("@v_result",OleDbType.Integer),
					new OleDbParameter("@jk",OleDbType.VarChar, 50),
					new OleDbParameter("@name",OleDbType.VarChar, 50)
				};
			p_parameter[0].Value=amount;
			p_parameter[1].Value=zfrq;
			p_parameter[2].Value=v_result;
			p_parameter[3].Value=jk;
			p_parameter[4].Value=name;
			return DataExecutor.RunSqlcomm(this.sql,p_parameter);		
		}

		public DataSet ViewAllRecords(string bid)
		{
			// Here bid is bound as VarChar, unlike the Integer bid of [info]; rows come back in id
			// order.
			this.sql="SELECT [records].* FROM [records] where bid=? order by id";
			OleDbParameter[] p_parameter = 
			{
				 new OleDbParameter("@bid",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=bid;
			DataSet ds=new DataSet();
			DataExecutor.GetDsTableCollection(ref ds,"a",this.sql,p_parameter);
			return ds;
		}

		/// <summary>
		/// 获取表Records表中一个的记录
		/// </summary>
		public OleDbDataReader GetOneRecord(string bid)
		{
			// The returned reader is still open; the caller must read it and close it.
			this.sql="SELECT [records].* FROM [records] where bid=?";
			OleDbParameter[] p_parameter = 
			{
				 new OleDbParameter("@record",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=bid;
			OleDbDataReader reader=null;
			DataExecutor.GetReader(ref reader,this.sql,p_parameter);
			return reader;
		}

		/// <summary>
		/// 获取表Records表中一个的记录
		/// </summary>
		public OleDbDataReader GetOneRecord(string bid,string name)
		{
			// Placeholders are name then bid, so the array holds name first even though bid is the
			// first argument.
			this.sql="SELECT [records].* FROM [records] where name=? and bid=?";
			OleDbParameter[] p_parameter = 
			{
				new OleDbParameter("@name",OleDbType.VarChar, 50),
				new OleDbParameter("@record",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=name;
			p_parameter[1].Value=bid;
			OleDbDataReader reader=null;
			DataExecutor.GetReader(ref reader,this.sql,p_parameter);
			return reader;
		}


		public OleDbDataReader GetOneInfo(int id)
		{
			// Looks up by the id that AddInfo returns. The reader is returned open, as with
			// GetOneRecord.
			this.sql="SELECT [info].* FROM [info] where id=?";
			OleDbParameter[] p_parameter = 
			{
				new OleDbParameter("@id",OleDbType.Integer)
			};
			p_parameter[0].Value=id;
			OleDbDataReader reader=null;
			DataExecutor.GetReader(ref reader,this.sql,p_parameter);
			return reader;
		}
		
		public OleDbDataReader GetOneInfo(string name)
		{
			// Can match more than one row if the name is repeated; the reader yields all of them.
			this.sql="SELECT [info].* FROM [info] where name=?";
			OleDbParameter[] p_parameter = 
			{
				new OleDbParameter("@name",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=name;
			OleDbDataReader reader=null;
			DataExecutor.GetReader(ref reader,this.sql,p_parameter);
			return reader;
		}

		/// <summary>
		/// 更新Records表中的记录
		/// </summary>
		public bool UpdateRecords(string Bid,string record,string name)
		{
			// The values go in the order record, name, Bid to match the placeholders, so Bid, the
			// first argument, is bound last.
			this.sql="update Records set Record=? where name=? and bid=?";
			OleDbParameter[] p_parameter = 
			{
				new OleDbParameter("@Record",OleDbType.VarChar, 100),
				new OleDbParameter("@name",OleDbType.VarChar, 50),
				new OleDbParameter("@bid",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=record;
			p_parameter[1].Value=name;
			p_parameter[2].Value=Bid;
			return DataExecutor.RunSqlcomm(this.sql,p_parameter);
		}

		/// <summary>
		/// 更新info表中的GoodState
		/// </summary>
		public bool UpdateInfoByGoodState(string infoName,string goodState)
		{
			// Updates goodState on every [info] row with this name.
			this.sql="update [info] set goodState=? where name=?";
			OleDbParameter[] p_parameter = 
			{
				new OleDbParameter("@goodState",OleDbType.VarChar, 50),
				new OleDbParameter("@name",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=goodState;
			p_parameter[1].Value=infoName;
			return DataExecutor.RunSqlcomm(this.sql,p_parameter);
		}

		/// <summary>
		/// 获取info表中的GoodState
		/// </summary>
		public string GetGoodStateByName(string InfoName)
		{
			this.sql="select goodState from info where name=?";
			OleDbParameter[] p_parameter = 
			{
				new OleDbParameter("@name",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=InfoName;
			OleDbDataReader reader=null;
			DataExecutor.GetReader(ref reader,this.sql,p_parameter);
			// Only the first matching row is read. The reader is closed in both branches before
			// returning.
			if(reader.Read())
			{
				string goodState=reader["goodState"].ToString();
				reader.Close();
				return goodState;
			}
			else
			{
				reader.Close();
				// "-1" tells the caller that no row has this name; a row whose goodState is empty
				// returns an empty string instead.
				return "-1";
			}
		}

		/// <summary>
		/// 按条款搜索机构
		/// </summary>
		public DataSet GetSearchResults(string Records,string Name)
		{
			// The join links Records.bid to [info].name, not to an id. It keeps rows with cc=1
			// whose Records entry matches both the record text and the name.
			this.sql="select [info].* from [info] inner join Records on Records.bid=[info].name where [info].cc=1 and Records.Record=? and Records.name=?";
			OleDbParameter[] p_parameter = 
			{
				new OleDbParameter("@Records",OleDbType.VarChar, 100),
				new OleDbParameter("@Name",OleDbType.VarChar, 50)
			};
			p_parameter[0].Value=Records;
			p_parameter[1].Value=Name;

			DataSet ds=new DataSet();
			    DataExecutor.GetDsTableCollection(ref ds,"a",this.sql,p_parameter);
			    return ds;
		}

	}
}
