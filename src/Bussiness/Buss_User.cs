/*
 * Manages administrator accounts and their permissions through Data_User. Before storing or
 * comparing a password, it hashes it with FormsAuthentication.HashPasswordForStoringInConfigFile
 * using MD5, which gives a hex string. Stored passwords are therefore hashes, and every path that
 * writes or checks one must hash the same way. Write methods report through a bool and a Chinese
 * message in the ref returnValue argument. VisitList defines the permission codes that a user's
 * visit list refers to.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;
using DataAccess;
using System.Web.Security;


namespace Bussiness
{
    public class Buss_User
    {
        public Buss_User()
        {
        }

        /// <summary>
        /// 校验用户
        /// </summary>
        /// <returns></returns>
        public bool CheckUser(string userName, string passWord)
        {
            // The password is passed on exactly as given, so any hashing needed for the comparison
            // has to happen in Data_User or in the caller.
            return new Data_User().CheckUser(userName, passWord);
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <returns></returns>
        public bool AddUser(ref string returnValue, string userName, string passWord, string VisitList)
        {
            // The password is hashed before the existence check, so the plain text never reaches
            // Data_User.
            passWord = FormsAuthentication.HashPasswordForStoringInConfigFile(passWord, "MD5");
            // If the user already exists, the method returns false with a message and inserts
            // nothing.
            if (new Data_User().IsExistUser(userName) == true)
            {
                returnValue = "用户已存在.";
                return false;
            }
            else
            {
                if (new Data_User().AddUser(userName, passWord, VisitList))
                {
                    returnValue = "添加成功.";
                    return true;
                }
                else
                {
                    returnValue = "添加失败.";
                    return false;
                }
            }
        }

        /// <summary>
        /// 更新用户
        /// </summary>
        /// <returns></returns>
        public bool UpdateUser(ref string returnValue, string id, string userName, string passWord, string VisitList, bool IsMd5)
        {
            // When IsMd5 is false the value is stored as given. This lets a caller pass back a
            // hash it already holds without hashing it twice.
            if (IsMd5)
            {
                passWord = FormsAuthentication.HashPasswordForStoringInConfigFile(passWord, "MD5");
            }
            if (new Data_User().UpdateUser(id, userName, passWord, VisitList))
            {
                returnValue = "修改成功.";
                return true;
            }
            else
            {
                returnValue = "修改失败.";
                return false;
            }

        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <returns></returns>
        public bool DeleteUser(ref string returnValue, string userName)
        {
            if (new Data_User().DeleteUser(userName))
            {
                returnValue = "删除成功.";
                return true;
            }
            else
            {
                returnValue = "删除失败.";
                return false;
            }
        }

        /// <summary>
        /// 查看所有用户
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllUser()
        {
            return new Data_User().ViewAllUser();
        }

        /// <summary>
        /// 查看一个用户
        /// </summary>
        /// <returns></returns>
        public System.Data.OleDb.OleDbDataReader GetOneUser(string id)
        {
            return new Data_User().GetOneUser(id);
        }

        /// <summary>
        /// 修改用户密码
        /// </summary>
        /// <returns></returns>
        public bool ChangePssWord(ref string returnValue, string oldPssWord, string userName, string passWord)
        {
            // The new password is hashed up front, but it is only saved if the old password
            // matches.
            passWord = FormsAuthentication.HashPasswordForStoringInConfigFile(passWord, "MD5");
            // The old password is hashed the same way and compared exactly to the stored hash, so
            // both must come from the same MD5 hex format.
            if (FormsAuthentication.HashPasswordForStoringInConfigFile(oldPssWord, "MD5") == new Data_User().GetOlePassWord(userName))
            {
                if (new Data_User().ChangePssWord(userName, passWord))
                {
                    returnValue = "修改成功.";
                    return true;
                }
                else
                {
                    returnValue = "修改失败.";
                    return false;
                }
            }
            else
            {
                returnValue = "旧密码输入错误.";
                return false;
            }
        }

        /// <summary>
        /// 获取权限
        /// </summary>
        /// <returns></returns>
        public static SortedList VisitList()
        {
            // The keys are the strings "0" to "9". SortedList orders them as strings, and with
            // single digits that gives the same order as the numbers.
            SortedList sl = new SortedList();
            sl.Add("0", "订单查看");
            sl.Add("1", "订单编辑");
            sl.Add("2", "订单删除");
            sl.Add("3", "订单状态");
            sl.Add("4", "表单管理");
            sl.Add("5", "系统设置");
            sl.Add("6", "修改密码");
            sl.Add("7", "支付参数");
            sl.Add("8", "模板管理");
            sl.Add("9", "管理员");
            return sl;
        }

        /// <summary>
        /// 获取权限
        /// </summary>
        /// <returns></returns>
        public string GetVisitList(string UserName)
        {
            // Returns the user's stored visit list as a string. Its entries are the keys defined
            // by VisitList.
            return new Data_User().GetVisitList(UserName);
        }
    }
}
