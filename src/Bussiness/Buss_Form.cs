/*
 * A thin layer over Data_Form for the custom form fields and the option lists attached to them.
 * Each call makes a new Data_Form, passes its arguments through unchanged, and for write
 * operations turns the bool result into a Chinese status message. The add and update paths for
 * option lists first ask Data_Form whether the same entry exists and write nothing if it does.
 * Reads return the DataSet, DataTable or reader from the data layer directly.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using DataAccess;

namespace Bussiness
{
    public class Buss_Form
    {
        /// <summary>
        /// Shared by every write method and overwritten on each call, so it only holds the message
        /// of the most recent one.
        /// </summary>
        private string returnValue = string.Empty;
        public Buss_Form()
        {
        }

        /// <summary>
        /// 查看订单分类下最大的信息ID
        /// </summary>
        /// <returns></returns>
        public int GetNewInfoMaxID(string Lable, string bid)
        {
            // Returns whatever maximum id Data_Form finds for this Lable and bid pair, with no
            // adjustment here.
            return new Data_Form().GetNewInfoMaxID(Lable, bid);
        }
      

        /// <summary>
        /// 添加表单
        /// </summary>
        /// <returns></returns>
        public string AddForm(string Label,string Type, string Required, string FieldName,
            string height, string width, string Labe2, string gaoji, string tmaxlength, string kq, string bid)
        {
            // The full overload carries size, length and other settings (height, width,
            // tmaxlength, gaoji, kq) along with the basic fields.
            if (new Data_Form().AddForm(Label, Type, Required, FieldName,
                height, width, Labe2, gaoji, tmaxlength, kq, bid))
            {
                returnValue = "添加成功.";
            }
            else
            {
                returnValue = "添加失败.";
            }
            return returnValue;
        }

        /// <summary>
        /// The short overload passes only the basic fields, so Data_Form's matching overload
        /// decides what the other columns get.
        /// </summary>
        public string AddForm(string Label, string Type, string Required, string FieldName,string Labe2, string bid)
        {
            if (new Data_Form().AddForm(Label, Type, Required, FieldName,Labe2, bid))
            {
                returnValue = "添加成功.";
            }
            else
            {
                returnValue = "添加失败.";
            }
            return returnValue;
        }


        /// <summary>
        /// 修改表单
        /// </summary>
        /// <returns></returns>
        public string UpdateForm(string id, string Label, string Type, string Required, string FieldName,
            string height, string width, string Labe2, string gaoji, string tmaxlength, string kq)
        {
            // Same split as AddForm: this overload writes the extended settings for the row named
            // by id.
            if (new Data_Form().UpdateForm(id, Label, Type, Required, FieldName,
                height, width, Labe2, gaoji, tmaxlength, kq))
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
        /// The short overload updates only the basic fields of the row with this id.
        /// </summary>
        public string UpdateForm(string id, string Label, string Type, string Required, string FieldName, string Labe2)
        {
            if (new Data_Form().UpdateForm(id, Label, Type, Required, FieldName, Labe2))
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
        /// 删除表单
        /// </summary>
        /// <returns></returns>
        public string DeleteForm(string id)
        {
            // Any false result from Data_Form, whatever its cause, becomes the same failure
            // message.
            if (new Data_Form().DeleteForm(id))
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
        /// 添加表单列表
        /// </summary>
        /// <returns></returns>
        public string AddFormList(string FieldName,string vl,string Label)
        {
            // The existence check takes the arguments in the order Label, vl, FieldName, which
            // differs from AddFormList's FieldName, vl, Label. Keep that order if either signature
            // changes.
            if (new Data_Form().IsExistFormList(Label, vl, FieldName) == true)
            {
                returnValue = "此变量名已存在.";
            }
            else
            {
                if (new Data_Form().AddFormList(FieldName, vl, Label))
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
        /// 修改表单列表
        /// </summary>
        /// <returns></returns>
        public string UpdateFormList(string id,string FieldName,string vl,string Label)
        {
            // The check uses FieldName, but the update below receives only id, vl and Label, so
            // FieldName affects only the duplicate test.
            if (new Data_Form().IsExistFormList(Label, vl, FieldName) == true)
            {
                returnValue = "此变量名已存在.";
            }
            else
            {
                if (new Data_Form().UpdateFormList(id, vl,Label))
                {
                    returnValue = "修改成功.";
                }
                else
                {
                    returnValue = "修改失败.";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 删除表单列表
        /// </summary>
        /// <returns></returns>
        public string DeleteFormList(string id)
        {
            if (new Data_Form().DeleteFormList(id))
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
        /// 查看当前订单分类下的所有未删除表单
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllForm(string bid)
        {
            // bid is passed through as text, so any filtering happens in Data_Form.
            return new Data_Form().ViewAllForm(bid);
        }

        /// <summary>
        /// 查看表单列表
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllFormList(string FieldName)
        {
            return new Data_Form().ViewAllFormList(FieldName);
        }


        /// <summary>
        /// 根据表单ID查找表单数据
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetOneForm(int id)
        {
            // The reader comes straight from Data_Form, and closing it falls to the caller.
            return new Data_Form().GetOneForm(id);
        }

        /// <summary>
        /// 设置订单表单排序
        /// </summary>
        /// <returns></returns>
        public bool SetOrder(string id,string px)
        {
            // id and px are passed through as strings, with no parsing done here.
            return new Data_Form().SetOrder(id,px);
        }

        /// <summary>
        /// 根据订单分类ID查找站点名称
        /// </summary>
        /// <returns></returns>
        public DataTable getInfo(string name,int bid)
        {
            // bid is an int here, unlike the string bid used by the other methods in this class.
            return new Data_Form().getInfo(name,bid);
        }
    }
}
