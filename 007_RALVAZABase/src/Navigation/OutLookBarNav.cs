/*
 * Builds the text of a two-level menu from a DataTable of navigation rows, keeping only the rows
 * the given user may use. CreateMenuPanel picks the top-level rows. For each permitted one,
 * CreateParentMenu first asks CreateChildMenu for the permitted child entries and their count,
 * then fills a parent template with the name, the child text, a running number and a height. All
 * calls share the three templates passed to the constructor. Any exception at the top level yields
 * an empty string instead of a partial menu.
 */
using System;
using System.Data;
using System.Text;
using RALVAZA.Base.Utility;
using RALVAZA.Base.Constant;

namespace RALVAZA.Base.Navigation
{   
    /// <summary>
    /// 按用户权限拼接OutLookBar样式的导航菜单
    /// </summary>
    public class OutLookBarNav
    {
        /// <summary>
        /// These are string.Format templates. The parent templates take {0} name, {1} child text,
        /// {2} number, {3} starting height and {4} full height; the child template takes {0} link
        /// and {1} name. A placeholder past these makes Format throw, and CreateMenuPanel then
        /// returns an empty string.
        /// </summary>
        private string m_strShowParentMenu;
        private string m_strHideParentMenu;
        private string m_strChildMenu;

        public string ShowParntMenu
        {
            set { m_strShowParentMenu = value; }
        }
        public string HideParntMenu
        {
            set { m_strHideParentMenu = value; }
        }
        public string ChildMenu
        {
            set { m_strChildMenu = value;}
        }

		public OutLookBarNav(string strShowParentMenu,string strHideParentMenu,string strChildMenu)
		{
            m_strShowParentMenu = strShowParentMenu;
            m_strHideParentMenu = strHideParentMenu;
            m_strChildMenu      = strChildMenu;
        }

        /// <summary>
        /// 根据用户对象拼接一级菜单
        /// </summary>
        /// <param name="dtSysNav"></param>
        /// <param name="User"></param>
        /// <returns></returns>
        public  string CreateMenuPanel(DataTable dtSysNav, User User)
        {
            StringBuilder sbMenu = new StringBuilder();
            DataRow[] drs= null ;
            try
            {
                //取得一级菜单
                drs = dtSysNav.Select("PBizNavId=-1");
                // Top-level rows are those with PBizNavId -1, and if there are none the menu is
                // empty. A table without that column makes Select throw, and the catch also
                // returns an empty string.
                if (drs == null || drs.Length == 0)
                {
                    return "";
                }
                // The numbering counts only permitted parents. If the first top-level row is
                // denied, the next permitted one still becomes number 1 and gets the shown
                // template.
                int number = 1;
                foreach (DataRow dr in drs)
                {
                    //判断一级菜单是否有权限
                    if (PermissionUtility.getModulePermission(User, dr["BizNav_GUID"].ToString(), EPermissionType.USEABLE))
                    {
                        //拼接一级菜单
                        sbMenu.Append(CreateParentMenu(User, dtSysNav, dr, number));
                        number++;
                    }
                }
                return sbMenu.ToString();
            }
            catch
            {
                // Any failure, including a bad template in CreateParentMenu, discards everything
                // built so far.
                return "";
            }
            finally
            {
                drs = null;
            }
        }

        /// <summary>
        /// 根据当前行拼接一级菜单
        /// </summary>
        /// <param name="User"></param>
        /// <param name="m_dt"></param>
        /// <param name="m_dr"></param>
        /// <returns></returns>
        private string CreateParentMenu(User User, DataTable m_dt, DataRow m_dr, int number)
        {
            if (m_dr == null)
            {
                return "";
            }
            int childCount = 0;
            string strMenu = CreateChildMenu(User, m_dt, m_dr["BizNavId"].ToString(), out childCount);
            // The child markup is built first because the number of permitted children sets the
            // height: 20 for each child plus 20, so three children give 80 and none gives 20.
            int iHeight =  childCount * 20 + 20;

            if (number == 1)
            {
                // The first panel passes the full height as both its starting and full height, so
                // it opens expanded; later panels start at 0.
                return string.Format(m_strShowParentMenu, m_dr["NavName"].ToString(), strMenu, number, iHeight,iHeight);
            }
            else
            {
                return string.Format(m_strHideParentMenu, m_dr["NavName"].ToString(), strMenu, number, 0,iHeight);
            }
        }

        /// <summary>
        /// 创建子菜单
        /// </summary>
        /// <param name="m_dt"></param>
        /// <param name="strID"></param>
        /// <returns></returns>
        private string CreateChildMenu(User User,DataTable m_dt,string strID,out int childCount)
        {
            DataRow[] drs = null;
            // strID goes in unquoted, so the filter expects a numeric parent ID; rows whose
            // Implement is 1 are left out.
            string strSQLTemp = "PBizNavId={0} and Implement<>1";
            /*****************************
             * 将菜单的点击请求，切换到请求一个跳转方法
             *               
             ******************************/
            string strHref ="{0}?tempid={1}&&ID={2}&&BizTypeID={3}";
            string pageurl = "";
            StringBuilder sm = new StringBuilder();
            childCount = 0;
            try
            {         
                //取得第二级菜单
                drs = m_dt.Select(string.Format(strSQLTemp, strID));                
                if (drs == null || drs.Length == 0)
                {
                    return "";
                }
                foreach (DataRow dr in drs)
                {
                    //判断第二级菜单是否有权限
                    if (PermissionUtility.getModulePermission(User, dr["BizNav_GUID"].ToString(), EPermissionType.USEABLE))
                    {   
                        if (dr["Page"] != DBNull.Value)
                        {
                            pageurl = dr["Page"].ToString(); 
                        } else
                        {
                            pageurl = "" ;
                        }                        
                        // A page that already contains '?' gets the parameters joined with '&'. So
                        // 'a.aspx?x=1' becomes 'a.aspx?x=1&tempid=…', while 'a.aspx' becomes
                        // 'a.aspx?tempid=…'.
                        if (pageurl.IndexOf("?") > -1)
                        {
                            strHref = "{0}&tempid={1}&&ID={2}&&BizTypeID={3}";
                        } else
                        {
                            strHref = "{0}?tempid={1}&&ID={2}&&BizTypeID={3}";
                        }
                        // A new GUID in tempid makes each generated link differ from every earlier
                        // one, even for the same row.
                        sm.Append(string.Format(m_strChildMenu, string.Format(strHref,
                            pageurl,
                            Guid.NewGuid().ToString(),
                            dr["BizNavId"].ToString(),
                            dr["BizType_Id"].ToString()),
                        dr["NavName"].ToString()));
                        childCount = childCount + 1;
                    }                    
                }
                return sm.ToString();
            }
            catch (Exception)
            {
                // The parent is still rendered, with empty child text.
                return "";
            }
            finally
            {
                drs = null;
            }
        }
    }
}
