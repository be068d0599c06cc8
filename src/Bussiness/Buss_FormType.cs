/*
 * A layer over Data_FormType for order categories, stored in bd_stype with a see flag and a px
 * sort column. Add, update and delete return Chinese status messages. Reads and counts pass
 * through to the data layer. Adding a category first checks for an existing name, and on success
 * can return a value through the ref id argument. Two static getCount overloads and the paging
 * helper take table names, conditions or raw SQL from the caller and forward them as they are.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using DataAccess;

namespace Bussiness
{
    public class Buss_FormType
    {
        /// <summary>
        /// Overwritten by each write method, so it only holds the latest message.
        /// </summary>
        private string returnValue = string.Empty;
        public Buss_FormType()
        {
        }

        /// <summary>
        /// 添加订单分类
        /// </summary>
        /// <returns></returns>
        public string AddFormType(ref string id,string jg, string advshow, string see, string url, string ad_view, string ad, string fj, string body, string zt, string title, string name,string template_id)
        {
            // A category counts as a duplicate by name alone, and a duplicate means no insert and
            // no change to id.
            if (new Data_FormType().IsExistFormType(name) == true)
            {
                returnValue = "此分类已存在.";
            }
            else
            {
                // id is passed by ref only on this branch, so Data_FormType can hand a value back
                // to the caller. On the duplicate branch the caller's id is left as it was.
                if (new Data_FormType().AddFormType(ref id,jg, advshow, see, url, ad_view, ad, fj, body, zt, title, name,template_id))
                {
                    returnValue = "添加成功.";
                }
                else
                {
                    returnValue = "添加失败.";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 修改订单分类
        /// </summary>
        /// <returns></returns>
        public string UpdateFormType(string id,string jg, string advshow, string see, string url, string ad_view, string ad, string fj, string body, string zt, string title, string name,string template_id)
        {
            // Unlike AddFormType, nothing here checks whether another category already uses the
            // new name.
            if (new Data_FormType().UpdateFormType(id,jg,advshow,see, url, ad_view, ad, fj, body, zt, title, name, template_id))
            {
                returnValue = "修改成功.";
            }
            else
            {
                returnValue = "修改失败.";
            }
            return returnValue;
        }

        /// <summary>
        /// 删除订单分类
        /// </summary>
        /// <returns></returns>
        public string DeleteFormType(int id)
        {
            if (new Data_FormType().DeleteFormType(id))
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
        /// 查看所有分类
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllFormType()
        {
            return new Data_FormType().ViewAllFormType();
           }

        /// <summary>
        /// 分页查询数据
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable DataTablePageSplit(string fieldList, string tableName, string whereStr, string orderByStr, string page, string pageSize, string onlyField)
        {
            // Paging arguments such as page and pageSize stay strings, and Data_FormType turns
            // them into a query.
            return new Data_FormType().DataTablePageSplit(fieldList, tableName, whereStr, orderByStr, page, pageSize, onlyField);
        }

        /// <summary>
        /// 查看所有分类数量
        /// </summary>
        /// <returns></returns>
        public int  GetFormTypeCount()
        {
            return new Data_FormType().GetFormTypeCount();
        }
        /// <summary>
        /// 获取总量，根据表名与条件
        /// </summary>
        /// <returns></returns>
        public static int getCount(string tableName, string whereStr)
        {
             // Static, so counts can be taken without creating an instance. tableName and whereStr
             // are forwarded untouched.
             return Data_FormType.getCount(tableName, whereStr);
        }
       /// <summary>
       /// 获取总量
       /// </summary>
       /// <returns></returns>
        public static int getCount(string sql)
        {
            // The whole SQL text comes from the caller and is forwarded as given.
            return Data_FormType.getCount(sql);
        }

        /// <summary>
        /// 查看前几个
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllFormType(int count)
        {
            // count limits how many categories come back, and how it is applied is left to
            // Data_FormType.
            return new Data_FormType().ViewAllFormType(count);
        }

        /// <summary>
        /// 查看第一个启用的分类
        /// </summary>
        /// <returns></returns>
        public string GetOneFormTypeId()
        {
            // Picks the enabled category (see=1) with the lowest px. top 1 means at most one id is
            // returned.
            string sql = "select top 1 id from bd_stype where see=1 order by px asc";
            return DataExecutor.GetFirstData(sql);
        }

        /// <summary>
        /// 根据ID查找分类
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetOneFormType(int id)
        {
            return new Data_FormType().GetOneFormType(id);
        }

        /// <summary>
        /// 设置信息排序
        /// </summary>
        /// <returns></returns>
        public bool SetOrder(string id, string px)
        {
            // Same pass-through as the other SetOrder, but on categories instead of form fields.
            return new Data_FormType().SetOrder(id, px);
        }
    }
}
