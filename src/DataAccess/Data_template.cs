/*
 * Reads and writes the template table (name, folder, sel, id), a code in shouquan and the
 * template_id of a bd_stype row. It builds SQL text and passes it to DataExecutor, with OleDb
 * parameters where used. The sel column marks the chosen template: UpdateTemplate sets it on one
 * id, and getSeleteFolder, getSeleteFileName and NotDefaultViewAllTemplate filter on it. The sql
 * field is only scratch space, rewritten at the start of every method.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography;

namespace DataAccess
{
	public class Data_Template
	{
		string sql="";

		#region 构造函数
		public Data_Template()
		{
			
		}

		#endregion
		/// <summary>
		/// 判断是否存在Template格式
		/// </summary>
		public bool IsExistTemplate(string  name,string folder)
		{
			sql="select count(*) from Template where name=? or folder=?";
			// OleDb binds ? markers by position, so the array order must match the order of the
			// markers; the @ names play no part in matching.
			OleDbParameter[] parameter=new OleDbParameter[]
				{
					new OleDbParameter("@name",OleDbType.VarChar ,50),
					new OleDbParameter("@folder",OleDbType.VarChar ,50)
				};
			parameter[0].Value=name;
			parameter[1].Value=folder;
			// True when either value is already used: a known name paired with a new folder still
			// counts as existing.
			if(DataExecutor.GetRecordCount(sql,parameter)>0)
				return true;
			else 
				return false;
		}

		/// <summary>
		/// 添加Template
		/// </summary>
		/// <param name="name">内容</param>
		public bool AddTemplate(string  name,string folder)
		{
			sql=@"insert into template(name,folder) values(?,?)";
			OleDbParameter[] parameter=new OleDbParameter[]
				{
					new OleDbParameter("@name",OleDbType.VarChar ,50),
					new OleDbParameter("@folder",OleDbType.VarChar ,50) 
				};
			parameter[0].Value=name;
			parameter[1].Value=folder;
			return DataExecutor.RunSqlcomm(sql,parameter);
		}
		

		/// <summary>
		/// 修改Template
		/// </summary>
		public bool UpdateTemplate(string id)
		{
			// Clearing every row first leaves sel=1 only on rows with this id. The result of this
			// first statement is not checked, so the return value reflects only the second.
			sql="update template set sel=0";
			DataExecutor.ExeSqlcomm(sql);

			sql="update template set sel=1 where id=?";
			OleDbParameter[] parameter=new OleDbParameter[]
				{
					new OleDbParameter("@id",OleDbType.Integer)
				};
			parameter[0].Value=id;
			return DataExecutor.RunSqlcomm(sql,parameter);
		}

		/// <summary>
		/// 删除Template
		/// </summary>
		public bool DeleteTemplate(string id)
		{
			sql="delete from template where [id]=?";
			OleDbParameter[] parameter=new OleDbParameter[]
				{
					new OleDbParameter ("@id",OleDbType.Integer)
				};
			// Convert.ToInt32 throws FormatException for non-numeric text before any query runs; a
			// null id becomes 0.
			parameter[0].Value=Convert.ToInt32(id);
			return DataExecutor.RunSqlcomm(sql,parameter);
		}

		public string getSeleteFolder()
		{
			sql="select folder from template where sel=1";
			return DataExecutor.GetFirstData(sql);
		}
		public string getSeleteFileName()
		{
			sql="select [Name] from template where sel=1";
			return DataExecutor.GetFirstData(sql);
		}

		/// <summary>
		/// 显示Template
		/// </summary>
		public DataSet ViewAllTemplate()
		{
			sql="select * from template";
			DataSet Ds=new DataSet();
			DataExecutor.GetDsTableCollection(Ds,sql);
			return Ds;
		}
		/// <summary>
		/// 显示Template
		/// </summary>
		public DataSet NotDefaultViewAllTemplate()
		{
			// Rows whose sel is NULL are left out too, since NULL<>1 is not true in SQL.
			sql="select * from template where sel<>1";
			DataSet Ds=new DataSet();
			DataExecutor.GetDsTableCollection(Ds,sql);
			return Ds;
		}
	
		public string GetShqCode()
		{
			sql="select code from shouquan";
			return DataExecutor.GetFirstData(sql);
		}
		public bool UpdateShqCode(string code)
		{
			sql="update shouquan set code=?";
			OleDbParameter[] parameter=new OleDbParameter[]
			
				{
					new OleDbParameter("@code",OleDbType.VarChar,50)
				};
			parameter[0].Value=code;
			return DataExecutor.RunSqlcomm(sql,parameter);
		}

		public string getSeletetemplate_id(string typeId)
		{
			// typeId is concatenated into the SQL only after Convert.ToInt32, so only an integer
			// reaches the text.
			sql="select [template_id] from bd_stype where id="+Convert.ToInt32(typeId);
			return DataExecutor.GetFirstData(sql);
		}

		public DataSet ToViewAllTemplate(int id)
		{
			sql="select * from template where id=" +id;
			DataSet Ds=new DataSet();
			DataExecutor.GetDsTableCollection(Ds,sql);
			return Ds;
		}
	}
}
