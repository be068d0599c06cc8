/*
 * A layer over Data_Template for display templates, the folder and file name of the selected
 * template, and a stored code value. Add and delete report through both a bool result and a
 * Chinese message set through the ref returnValue argument. All other calls return the data
 * layer's result directly.
 */
using System.Data;
using DataAccess;

namespace Bussiness
{
    public class Buss_Template
    {
        public Buss_Template()
        {
        }

        /// <summary>
        /// 添加模板
        /// </summary>
        /// <returns></returns>
        public bool AddTemplate(ref string returnValue, string name, string folder)
        {
            // returnValue is always assigned, whichever branch runs, so a caller can show it
            // straight after the call.
            if (new Data_Template().AddTemplate(name, folder))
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

        /// <summary>
        /// 更新模板不按钮事件状态(对默认状态做选择)
        /// </summary>
        /// <returns></returns>
        public bool UpdateTemplate(string id)
        {
            // Only the template id is passed, and any change to the default selection is made by
            // Data_Template.
            return new Data_Template().UpdateTemplate(id);
        }

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <returns></returns>
        public bool DeleteTemplate(ref string returnValue, string id)
        {
            // Same pattern as AddTemplate: the message and the bool always agree.
            if (new Data_Template().DeleteTemplate(id))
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
        /// 获取后台文件夹
        /// </summary>
        /// <returns></returns>
        public string getSeleteFolder()
        {
            // Returns the folder of the currently selected template as a string from
            // Data_Template.
            return new Data_Template().getSeleteFolder();
        }

        /// <summary>
        /// 获取默认样式名称
        /// </summary>
        /// <returns></returns>
        public string getSeleteFileName()
        {
            // Returns the selected template's file name, the partner of getSeleteFolder.
            return new Data_Template().getSeleteFileName();
        }

        /// <summary>
        /// 查看所有模板
        /// </summary>
        /// <returns></returns>
        public DataSet ViewAllTemplate()
        {
            return new Data_Template().ViewAllTemplate();
        }

        /// <summary>
        /// 查看默认样式以外模板
        /// </summary>
        /// <returns></returns>
        public DataSet NotDefaultViewAllTemplate()
        {
            // Same as ViewAllTemplate but leaves out the default template.
            return new Data_Template().NotDefaultViewAllTemplate();
        }

        /// <summary>
        /// 根据录入状态获取上送验证码
        /// </summary>
        /// <returns></returns>
        public string GetShqCode()
        {
            // Reads the stored code as a string. Which row it comes from is decided by
            // Data_Template.
            return new Data_Template().GetShqCode();
        }

        /// <summary>
        /// 修改/根据替换状态替换上送验证码
        /// </summary>
        /// <returns></returns>
        public bool UpdateShqCode(string code)
        {
            // The new code is passed as given, and the bool reports whether Data_Template saved
            // it.
            return new Data_Template().UpdateShqCode(code);
        }

        /// <summary>
        /// 获取select主键
        /// </summary>
        /// <returns></returns>
        public string getSeletetemplate_id(string typeId)
        {
            // typeId is a category id, and the template id linked to it comes back as a string.
            return new Data_Template().getSeletetemplate_id(typeId);
        }

        /// <summary>
        /// 归为默认样式之前需要先查出原先默认样式包括几个页面
        /// </summary>
        /// <returns></returns>
        public DataSet ToViewAllTemplate(int id)
        {
            // Lists the pages of the current default template, so they can be seen before another
            // template is made the default.
            return new Data_Template().ToViewAllTemplate(id);
        }
    }
}
