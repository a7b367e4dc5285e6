/*
 * Loads one report definition by ID and reports the outcome as a bool plus an error message
 * instead of throwing.
 */
using System;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.ReportDesign.Entity;

namespace RALVAZA.Windows.ReportDesign.Controller
{
    /// <summary>
    /// 报表定义的读取(表 Sys_ReportDef：REPORT_ID, Report_XML)
    /// </summary>
    public class ReportManager
    {
        /// <summary>
        /// 按编号读出报表定义；没有这张报表时得到 REPORT_ID 为 -1、Report_XML 为空的实体
        /// </summary>
        public static bool creatReportEntity(Database db, string strReportID, ref ReportEntity rEntity, out string strErrMsg)
        {
            strErrMsg = string.Empty;
            try
            {
                int nReportID;
                // A non-numeric ID fails before any database access, and rEntity is left exactly
                // as it was passed in.
                if (!int.TryParse(strReportID, out nReportID))
                {
                    strErrMsg = "报表编号不正确：" + strReportID;
                    return false;
                }
                rEntity = new ReportEntity();
                // The whole table is read and filtered in memory, and the first row whose
                // REPORT_ID matches wins. If no row matches, rEntity keeps its defaults and the
                // method still returns true. For example, ID "7" with rows 3 and 5 returns true
                // with REPORT_ID -1.
                DataTable dt = db.ExecuteDataset("SELECT * FROM Sys_ReportDef").Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    if (Convert.ToInt32(dr["REPORT_ID"]) != nReportID)
                        continue;
                    rEntity.REPORT_ID = nReportID;
                    rEntity.Report_XML = dr["Report_XML"].ToString();
                    break;
                }
                return true;
            }
            catch (Exception err)
            {
                // On any exception, including a REPORT_ID value that Convert.ToInt32 cannot
                // convert, the ref entity is cleared to null.
                rEntity = null;
                strErrMsg = err.Message;
                return false;
            }
        }
    }
}
