/*
 * Returns the first table of the v_folder query as read through Helper.GetCache under the
 * edoc_folder key, or null when that call gives back no DataSet.
 */
using System.Linq;
using System.Data;
using DNHelper;

namespace EDoc.BLL
{
    public class TreeHelper
    {
        /// <summary>
        /// 获取栏目树的DataTable
        /// </summary>
        /// <returns></returns>
        public static DataTable BuildTree()
        {
            string strSql = " select * from v_folder     ";
            DataSet ds = Helper.GetCache("edoc_folder", strSql) as DataSet;
            if (ds != null)
            {
                return ds.Tables[0];
            }

            return null;
        }

    }
}
