/*
 * Builds navigation node configuration from the Sys_BizNavigation table. FillTree reads the whole
 * table once, and CreateNodeInfo turns the matching row, and optionally its descendants, into
 * DataClassTreeNodeInfo. It prefers the XML stored in NavXML and fills in defaults for IDs,
 * permission IDs and the control type. FillNextNode then expands each DataRecord child of the
 * loaded configuration into one node per row of that child's table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;
using RALVAZA.Windows.DataAccess;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 通用导航树节点控制类：节点配置来自导航表 Sys_BizNavigation。
    /// 一行导航的 NavXML 列可存整段节点配置(DataClassTreeNodeInfo 的 XML，含下级与按钮)，
    /// 没有时按行的 NavName/DataWinName 生成，下级为 PBizNavID 等于本行的导航行；
    /// 配置中节点类别为数据记录(TreeNodeType.DataRecord)的子结点由它的表填充，每一行一个节点
    /// </summary>
    public class GTCommDataTreeCtrl : AbstractDataTreeCtrl
    {
        public GTCommDataTreeCtrl()
        {
        }

        #region 方法
        /// <summary>
        /// 按导航编号加载节点配置到 info，找不到时 info 为 null
        /// </summary>
        /// <param name="id">导航编号 BizNavID</param>
        /// <param name="blnFillChild">是否同时加载全部下级</param>
        public void FillTree(int id, bool blnFillChild)
        {
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                // The whole table is loaded so the recursion picks child rows from memory rather
                // than querying once per level.
                DataTable dt = db.ExecuteDataset("SELECT * From Sys_BizNavigation order by PBizNavID,SortNum").Tables[0];
                DataRow[] rows = dt.Select("BizNavID=" + id.ToString());
                // An unknown BizNavID leaves info null, which FillNextNode treats as having no
                // children.
                info = rows.Length == 0 ? null : CreateNodeInfo(dt, rows[0], blnFillChild);
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// 由导航行生成节点配置
        /// </summary>
        private DataClassTreeNodeInfo CreateNodeInfo(DataTable dt, DataRow row, bool blnFillChild)
        {
            DataClassTreeNodeInfo nodeInfo = null;
            string xml = GetString(row, "NavXML");
            // If NavXML is empty or absent, or its XML yields no object, a plain node is built
            // from NavName and DataWinName instead.
            if (xml != "")
            {
                nodeInfo = new SerializableClassTools<DataClassTreeNodeInfo>().CreateFromXMLString(xml);
            }
            if (nodeInfo == null)
            {
                nodeInfo = new DataClassTreeNodeInfo();
                nodeInfo.Lable = GetString(row, "NavName");
                nodeInfo.DataWinName = GetString(row, "DataWinName");
            }
            // ID and BizNavID always come from the row, overriding any values in the XML.
            nodeInfo.ID = Convert.ToInt32(row["BizNavID"]);
            nodeInfo.BizNavID = nodeInfo.ID;
            // A zero PermID counts as unset, so the navigation ID becomes the permission root.
            if (nodeInfo.PermID == 0)
                nodeInfo.PermID = nodeInfo.ID;
            if (string.IsNullOrEmpty(nodeInfo.TagObjectName))
                nodeInfo.TagObjectName = typeof(GTCommDataTreeCtrl).FullName;
            // Children from PBizNavID links are added only when the XML supplied none. XML that
            // lists its own children therefore ignores the table's hierarchy.
            if (blnFillChild && nodeInfo.ChildInfo.Count == 0)
            {
                foreach (DataRow child in dt.Select("PBizNavID=" + nodeInfo.ID.ToString(), "SortNum"))
                {
                    nodeInfo.ChildInfo.Add(CreateNodeInfo(dt, child, true));
                }
            }
            return nodeInfo;
        }

        private static string GetString(DataRow row, string column)
        {
            // A missing column and a database null both read as an empty string, which callers
            // treat as not configured.
            if (!row.Table.Columns.Contains(column) || row[column] == DBNull.Value)
                return "";
            return row[column].ToString();
        }

        /// <summary>
        /// 下一级中由数据表填充的节点：配置中每个数据记录类别的子结点，按主键顺序为它的表的每一行生成一个节点
        /// (编号为主键值，名称为 LableNameField 列的值，行在 ClassInfo.NodeRow)。导航的下级由主窗体按导航行加入
        /// </summary>
        public override List<DataClassTreeNodeInfo> FillNextNode()
        {
            List<DataClassTreeNodeInfo> list = new List<DataClassTreeNodeInfo>();
            if (info == null || info.ChildInfo == null)
                return list;
            foreach (DataClassTreeNodeInfo child in info.ChildInfo)
            {
                if (child.TypeID != TreeNodeType.DataRecord)
                    continue;
                DataTable dt;
                Database db = WinConnectionPool.getInstance();
                try
                {
                    dt = db.ExecuteDataset("select * from " + child.TableName + " order by " + child.PrimaryKey).Tables[0];
                }
                finally
                {
                    db.Dispose();
                }
                foreach (DataRow row in dt.Rows)
                {
                    DataClassTreeNodeInfo c = child.Clone();
                    c.ID = Convert.ToInt32(row[child.PrimaryKey]);
                    c.Lable = row[child.LableNameField].ToString();
                    c.BizNavID = info.BizNavID;
                    // 权限编号同权限管理：导航权限编号后接层号与子结点序号(其按钮的权限编号由它推出)
                    c.PermID = TreePerm.GetBizID(info.PermID, 1, info.ChildInfo.IndexOf(child));
                    // The row is kept in memory only, because TreeClassInfo excludes it from
                    // serialization.
                    c.ClassInfo.NodeRow = row;
                    if (string.IsNullOrEmpty(c.TagObjectName))
                        c.TagObjectName = typeof(GTCommDataTreeCtrl).FullName;
                    list.Add(c);
                }
            }
            return list;
        }
        #endregion
    }
}
