/*
 * Records IP addresses against an id and reads them back, forwarding each call to a new
 * Data_IpRecords.
 */
using System.Data;
using DataAccess;

namespace Bussiness
{
    public class Buss_IpRecords
    {
        public Buss_IpRecords()
        {
        }

        /// <summary>
        /// 添加Ip
        /// </summary>
        /// <returns></returns>
        public bool Add_IpRecords(string id,string ip)
        {
            // The bool result from Data_IpRecords is returned unchanged, with no message added.
            return new Data_IpRecords().Add_IpRecords(id, ip);
        }

        /// <summary>
        /// 查看所有IP
        /// </summary>
        /// <returns></returns>
        public DataTable Get_IpRecords(string TableName)
        {
            // The table name is supplied by the caller, so the same read works for whichever table
            // holds the records.
            return new Data_IpRecords().Get_IpRecords(TableName);
        }

        /// <summary>
        /// 根据id查找ip
        /// </summary>
        /// <returns></returns>
        public string Get_IP(string Iid)
        {
            // Iid is passed as text, and the IP comes back as a string.
            return new Data_IpRecords().Get_IP(Iid);
        }



    }
}
