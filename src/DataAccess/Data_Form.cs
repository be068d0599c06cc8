/*
 * Reads and writes form field definitions in the Definitons table, the option rows for each field
 * in the Lists table, and rows of the info table. Each method writes its statement into the shared
 * sql field, fills an OleDbParameter array in the same order as the ? placeholders, and passes
 * both to DataExecutor. OleDb binds parameters by position, not by name. AddForm gives each new
 * definition a px equal to the number of rows already under its bid, and ViewAllForm sorts by px.
 * The six-argument UpdateForm also carries a field-name change over to the Lists rows that use the
 * old name.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;

namespace DataAccess
{
	public class Data_Form
	{
		/// <summary>
		/// Holds the statement text of the most recent call; every method that uses it assigns it
		/// again before running anything.
		/// </summary>
		string sql=string.Empty;

		public Data_Form(){}
		/// <summary>
		/// Returns true when at least one definition already has this FieldName, in any bid.
		/// </summary>
		public bool IsExistForm(string FieldName)
		{
			sql="SELECT count(id) FROM Definitons where FieldName=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@FieldName",OleDbType.VarChar,50)
			};

			parameters[0].Value=FieldName;
			if(DataExecutor.GetRecordCount(sql,parameters)>0) 
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns the highest ID with this Label under the given bid. The result comes from the
		/// GetRecordCount scalar query, so the value is an ID, not a count.
		/// </summary>
		public int GetNewInfoMaxID(string Lable,string bid)
		{
			// The bid is concatenated into the text rather than bound. Convert.ToInt32 throws
			// FormatException for text such as "abc" and gives 0 for null.
			sql="select max(ID) from Definitons where Label=? and bid="+Convert.ToInt32(bid);
			OleDbParameter[] parameters={
				new OleDbParameter("@Label",OleDbType.VarChar)
			};
			parameters[0].Value=Lable;
			return DataExecutor.GetRecordCount(sql,parameters);
		
		}

		/// <summary>
		/// Inserts a complete definition and puts it last in its bid's order. The string arguments
		/// are converted to the OleDb types declared below when the command runs.
		/// </summary>
		public bool AddForm(string Label,string Type,string Required,string FieldName,string height,string width,string Labe2,string gaoji,string tmaxlength,string kq,string bid)
		{
			
			string px="";
			sql="INSERT INTO Definitons(Label, Type, Required, FieldName, height, width, Labe2, gaoji, tmaxlength, kq, bid,px)";
			sql+="VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";
			OleDbParameter[] parameters={
				new OleDbParameter("@Label",OleDbType.VarChar,50),
				new OleDbParameter("@Type",OleDbType.VarChar,50),
				new OleDbParameter("@Required",OleDbType.Integer),
				new OleDbParameter("@FieldName",OleDbType.VarChar,50),
				new OleDbParameter("@height",OleDbType.Integer),
				new OleDbParameter("@width",OleDbType.Integer),
				new OleDbParameter("@Labe2",OleDbType.VarChar,50),
				new OleDbParameter("@gaoji",OleDbType.Integer),
				new OleDbParameter("@tmaxlength",OleDbType.Integer),
				new OleDbParameter("@kq",OleDbType.Integer),
				new OleDbParameter("@bid",OleDbType.Integer),
				new OleDbParameter("@px",OleDbType.Integer)

			};

			parameters[0].Value = Label;
			parameters[1].Value = Type;
			parameters[2].Value = Required;
			parameters[3].Value = FieldName;
			parameters[4].Value = height;
			parameters[5].Value = width;
			parameters[6].Value = Labe2;
			parameters[7].Value = gaoji;
			parameters[8].Value = tmaxlength;
			parameters[9].Value = kq;
			parameters[10].Value = bid;

			// The row count under this bid becomes the new px. If bid 3 holds four rows numbered 0
			// to 3, the new row gets px 4. If rows were deleted or renumbered, the value can match
			// an existing px.
			OleDbParameter[] countParameters={
				new OleDbParameter("@bid",OleDbType.Integer)
			};
			countParameters[0].Value = bid;
			px=DataExecutor.GetRecordCount("select count(id) from Definitons where bid=?",countParameters).ToString();
			//添加在尾部

			parameters[11].Value =px;
			// The count is taken before the insert, so the new row is not counted in its own px.
			return DataExecutor.RunSqlcomm(sql,parameters);
		}


		/// <summary>
		/// Shorter insert that sets no px, size, gaoji, tmaxlength or kq. Whatever the table stores
		/// for those columns decides where ViewAllForm sorts this row.
		/// </summary>
		public bool AddForm(string Label,string Type,string Required,string FieldName,string Labe2,string bid)
		{
			sql="INSERT INTO Definitons(Label, Type, Required, FieldName, Labe2, bid)";
			sql+="VALUES (?,?,?,?,?,?)";
			OleDbParameter[] parameters={
				new OleDbParameter("@Label",OleDbType.VarChar,50),
				new OleDbParameter("@Type",OleDbType.VarChar,50),
				new OleDbParameter("@Required",OleDbType.Integer),
				new OleDbParameter("@FieldName",OleDbType.VarChar,50),
				new OleDbParameter("@Labe2",OleDbType.VarChar,50),
				new OleDbParameter("@bid",OleDbType.Integer)

			};

			parameters[0].Value = Label;
			parameters[1].Value = Type;
			parameters[2].Value = Required;
			parameters[3].Value = FieldName;
			parameters[4].Value = Labe2;
			parameters[5].Value = bid;
			return DataExecutor.RunSqlcomm(sql,parameters);
		}
		
		/// <summary>
		/// Overwrites every editable column of the definition with this id. Lists rows keep the old
		/// FieldName, unlike in the six-argument overload.
		/// </summary>
		public bool UpdateForm(string id,string Label,string Type,string Required,string FieldName,string height,string width,string Labe2,string gaoji,string tmaxlength,string kq)
		{
			sql="UPDATE Definitons SET Label =?, Type =?, Required =?, FieldName =?, height =?, width =?";
			sql+=", Labe2 =?, gaoji =?, tmaxlength =?, kq =? where id=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@Label",OleDbType.VarChar,50),
				new OleDbParameter("@Type",OleDbType.VarChar,50),
				new OleDbParameter("@Required",OleDbType.Integer),
				new OleDbParameter("@FieldName",OleDbType.VarChar,50),
				new OleDbParameter("@height",OleDbType.Integer),
				new OleDbParameter("@width",OleDbType.Integer),
				new OleDbParameter("@Labe2",OleDbType.VarChar,50),
				new OleDbParameter("@gaoji",OleDbType.Integer),
				new OleDbParameter("@tmaxlength",OleDbType.Integer),
				new OleDbParameter("@kq",OleDbType.Integer),
				new OleDbParameter("@id",OleDbType.Integer)

			};

			parameters[0].Value=Label;
			parameters[1].Value=Type;
			parameters[2].Value=Required;
			parameters[3].Value=FieldName;
			parameters[4].Value=height;
			parameters[5].Value=width;
			parameters[6].Value=Labe2;
			parameters[7].Value=gaoji;
			parameters[8].Value=tmaxlength;
			parameters[9].Value=kq;
			parameters[10].Value=id;
			return DataExecutor.RunSqlcomm(sql,parameters);
		}


		/// <summary>
		/// Updates the basic columns and then renames the matching option rows in Lists, so the
		/// options stay tied to the field.
		/// </summary>
		public bool UpdateForm(string id,string Label,string Type,string Required,string FieldName,string Labe2)
		{
			sql="UPDATE Definitons SET Label =?, Type =?, Required =?, FieldName =?";
			sql+=", Labe2 =? where id=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@Label",OleDbType.VarChar,50),
				new OleDbParameter("@Type",OleDbType.VarChar,50),
				new OleDbParameter("@Required",OleDbType.Integer),
				new OleDbParameter("@FieldName",OleDbType.VarChar,50),
				new OleDbParameter("@Labe2",OleDbType.VarChar,50),
				new OleDbParameter("@id",OleDbType.Integer)

			};

			parameters[0].Value=Label;
			parameters[1].Value=Type;
			parameters[2].Value=Required;
			parameters[3].Value=FieldName;
			parameters[4].Value=Labe2;
			parameters[5].Value=id;
            //为了改变list里面的字段名 fieldname
            string listsSql;
            // The old name has to be read before the update runs, because afterwards the row holds
            // the new name.
            string oldFieldName;
            int oldId;
            // If id is not a number, TryParse leaves oldId at 0 and the lookup uses id=0.
            int.TryParse(id, out oldId);
            oldFieldName = DataExecutor.GetFirstData("select fieldname from Definitons where id=" + oldId);
            // The names are written into the text with quotes doubled, so a name such as O'Neil is
            // sent as 'O''Neil'.
            listsSql = "update lists set fieldname ='" + EscapeText(FieldName) + "' where fieldname='" + EscapeText(oldFieldName) + "'";
            // Lists is changed only if the definition update reports success. The two statements
            // run one after the other, not in one transaction.
            if (DataExecutor.RunSqlcomm(sql, parameters))
                return DataExecutor.ExeSqlcomm(listsSql);
            else
                return false;
			
		}

		/// <summary>
		/// Doubles every single quote so the text can go inside a quoted SQL literal. Null becomes
		/// an empty string.
		/// </summary>
		private static string EscapeText(string text)
		{
			if(text==null)
				return string.Empty;
			return text.Replace("'","''");
		}

		/// <summary>
		/// Deletes only the definition row. This method does not touch Lists rows under the same
		/// FieldName.
		/// </summary>
		public bool DeleteForm(string id)
		{
			sql="DELETE FROM Definitons where id=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@id",OleDbType.Integer)
			};
			parameters[0].Value=id;
			return DataExecutor.RunSqlcomm(sql,parameters);
		}

		/// <summary>
		/// Returns every definition under the bid in a table named "a", sorted by px in ascending
		/// order.
		/// </summary>
		public DataSet ViewAllForm(string bid)
		{
			sql="SELECT Definitons.* FROM Definitons where bid=? order by px";
			OleDbParameter[] parameters={
				new OleDbParameter("@id",OleDbType.Integer)
			};
			parameters[0].Value=bid;
			DataSet objDataSet=new DataSet();
			DataExecutor.GetDsTableCollection(ref objDataSet,"a",sql,parameters);
			return objDataSet;

		}
		/// <summary>
		/// Returns the reader that GetReader fills for one definition. This method does not close
		/// it, so whoever calls it has to.
		/// </summary>
		public OleDbDataReader  GetOneForm(int id)
		{
            sql = "SELECT Definitons.* FROM Definitons where id=?";
            OleDbParameter[] parameters ={
				new OleDbParameter("@id",OleDbType.Integer)
			};
			parameters[0].Value=id;
			//将要返回的DataReader对象初始化为null
			OleDbDataReader objReader=null;
			//调用DataExecutor层的GetReader获取Reader对象
			DataExecutor.GetReader(ref objReader,sql,parameters);
			//返回Reader对象
			return objReader;

		}

		//以下是关于selectlist的操作

		public bool IsExistFormList(string Label,string vl,string FieldName)
		{
			// First check: true if this Label is already used for the field.
			sql="SELECT count(id) FROM Lists where Label=? and FieldName=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@Label",OleDbType.VarChar,50),
				new OleDbParameter("@FieldName",OleDbType.VarChar,50)
			};

			parameters[0].Value=Label;
			parameters[1].Value=FieldName;
			if(DataExecutor.GetRecordCount(sql,parameters)>0) 
				return true;
			else
			{
			// Second check: true if the option value is already used for the field. A null vl or
			// FieldName is sent as an empty string rather than as a database null.
			sql="SELECT count(id) FROM Lists where [Value]=? and FieldName=?";
				OleDbParameter[] valueParameters={
					new OleDbParameter("@vl",OleDbType.VarChar),
					new OleDbParameter("@FieldName",OleDbType.VarChar)
				};
				valueParameters[0].Value=vl==null?string.Empty:vl;
				valueParameters[1].Value=FieldName==null?string.Empty:FieldName;
				if(DataExecutor.GetRecordCount(sql,valueParameters)>0) 
					return true;
				else
					return false;
			}
		}


		/// <summary>
		/// Adds one option row for the field. This method does not check for duplicates;
		/// IsExistFormList does.
		/// </summary>
		public bool AddFormList(string FieldName,string vl,string Label)
		{
			sql="INSERT INTO Lists(FieldName, [Value], Label) VALUES (?,?,?)";
			OleDbParameter[] parameters={
				new OleDbParameter("@FieldName",OleDbType.VarChar,50),
				new OleDbParameter("@vl",OleDbType.VarChar,50),
				new OleDbParameter("@Label",OleDbType.VarChar,50)

			};

			parameters[0].Value = FieldName;
			parameters[1].Value = vl;
			parameters[2].Value = Label;
			return DataExecutor.RunSqlcomm(sql,parameters);
		}
		
		/// <summary>
		/// Changes the value and label of one option row. Its FieldName stays the same.
		/// </summary>
		public bool UpdateFormList(string id,string vl,string Label)
		{
			sql="UPDATE Lists SET [Value] =?, Label =? where id=?";
			OleDbParameter[] parameters={

				new OleDbParameter("@vl",OleDbType.VarChar,50),
				new OleDbParameter("@Label",OleDbType.VarChar,50),
				new OleDbParameter("@id",OleDbType.VarChar,50)

			};

			parameters[0].Value=vl;
			parameters[1].Value=Label;
			parameters[2].Value=id;
			return DataExecutor.RunSqlcomm(sql,parameters);
		}

		public bool DeleteFormList(string id)
		{
			sql="DELETE FROM Lists where id=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@id",OleDbType.Integer)
			};
			parameters[0].Value=id;
			return DataExecutor.RunSqlcomm(sql,parameters);
		}

		/// <summary>
		/// Returns every option of one field in a table named "a", with no ORDER BY.
		/// </summary>
		public DataSet ViewAllFormList(string FieldName)
		{
			sql="SELECT Lists.* FROM Lists where FieldName=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@FieldName",OleDbType.VarChar,50)
			};
			parameters[0].Value=FieldName;
			DataSet objDataSet=new DataSet();
			DataExecutor.GetDsTableCollection(ref objDataSet,"a",sql,parameters);
			return objDataSet;

		}

		/// <summary>
		/// Sets the sort position px of one definition. Swapping two rows means calling this once
		/// for each row.
		/// </summary>
		public bool SetOrder(string id,string px)
		{
			sql="update Definitons set px=? where id=?";
			OleDbParameter[] parameters={
				new OleDbParameter("@px",OleDbType.Integer),
				new OleDbParameter("@id",OleDbType.Integer)
			};

			parameters[0].Value=px;
			parameters[1].Value=id;
			return DataExecutor.RunSqlcomm(sql,parameters);
	
	}

        /// <summary>
        /// Reads info rows matching name and bid. Binding is by the order of the array, so name
        /// must stay first. It throws if GetDsTableCollection added no table to the DataSet.
        /// </summary>
        public DataTable getInfo(string name, int bid)
        {
            string sqlText = "select * from info where name=@name and bid=@bid";
            OleDbParameter[] parameters = {
                new OleDbParameter("@name",OleDbType.VarChar,50),
                new OleDbParameter("@bid",OleDbType.Integer)
            };
            parameters[0].Value = name;
            parameters[1].Value = bid;

            DataSet dsReturn = new DataSet();
            DataExecutor.GetDsTableCollection(ref dsReturn, "a", sqlText, parameters);
            return dsReturn.Tables[0];
        }
    }
}
