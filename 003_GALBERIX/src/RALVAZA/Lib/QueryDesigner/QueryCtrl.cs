/*
 * Holds the state of one query definition while it is designed: its QueryInfo, the view's select
 * SQL and name, and a catalog of selectable fields keyed by code. FillBaseInfo loads the view's
 * SQL, ID and name and clears the catalog. FillFields then rebuilds the catalog from fixed task
 * and organization fields plus the view's column rows, loading lookup values through BizViewDB.
 * Save, Del, CheckRepeat and GetTaskID reach the database through BizViewDB or a passed Database.
 * DesignView is built lazily over this same controller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Dict;

namespace RALVAZA.Lib.QueryDesigner
{
    public class QueryCtrl
    {
        /// <summary>
        /// Only stored and returned through QueryProcessor; nothing in this class calls it.
        /// </summary>
        private AbstractQueryProcessor _QueryProcessor;
        /// <summary>
        /// Holds the SelectSQL value read by FillBaseInfo.
        /// </summary>
        string _QueryTableName = "";
        string _ViewTable = "";
        QueryInfo _Info = null;
        QueryDesignerView _DesignView = null;
        /// <summary>
        /// Field catalog keyed by FieldInfo.Code; the fixed entries use Add directly, so a
        /// duplicate code among them would throw.
        /// </summary>
        Dictionary<string, FieldInfo> _Fields = new Dictionary<string, FieldInfo>();

        /// <summary>
        /// Starts with a fresh QueryInfo so the members that read _Info have an object to work on.
        /// </summary>
        public QueryCtrl()
        {
            _Info = new QueryInfo();
        }

        /// <summary>
        /// 根据查询ID提取查询详细信息
        /// </summary>
        /// <param name="qryID">0:空白查询,大于0表示引用已建立的查询</param>
        public int Fill(int qryID)
        {
            return 0;
        }

        /// <summary>
        /// 查询名称是否重复
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public bool CheckRepeat(Database db)
        {
            try
            {
                // Matches only other definitions with the same name, so the current record never
                // counts against itself. For example, if ID 5 is being edited with name A and ID 7
                // is also named A, a row is found and the method returns true.
                string sql = "select 1 from  {0} WHERE {1}<>{2} AND {3}='{4}'  ";
                // Single quotes are doubled so a name like O'Neil becomes O''Neil inside the
                // literal; a null name is compared as empty.
                string qryName = _Info.QryName == null ? "" : _Info.QryName.Replace("'", "''");
                sql = System.String.Format(sql, "Sys_QueryDef", "Query_ID", _Info.ID, "Query_NAME", qryName);
                if (db.ExecuteScalar(sql) != null)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                // Any failure is reported as a duplicate, so the caller refuses the name rather
                // than saving.
                return true; 
            }
            finally
            {
                // The passed Database is disposed on every path, so the caller must not reuse it
                // after this call.
                if (db != null) db.Dispose();
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public int Save()
        {
            // ID 0 marks a definition not yet stored, so it is inserted; any other ID updates the
            // existing record.
            if (Info.ID == 0) 
            {
                return BizViewDB.SaveQuery(WinConnectionPool.getInstance(), _Info);
            }
            else
            {
                return BizViewDB.ModifyQuery(WinConnectionPool.getInstance(), _Info);
            }
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public int Del()
        {
            return BizViewDB.Del(WinConnectionPool.getInstance(), _Info.ID);            
        }


        /// <summary>
        /// 获取视图所有字段
        /// </summary>
        /// <param name="table"></param>
        public void FillFields(DataTable table)
        {
            // The catalog is rebuilt from scratch on each call.
            _Fields.Clear();

            // The blank entry under key "" is added first to serve as the empty choice.
            _Fields.Add("", new FieldInfo("", "","A")); //第一行为空白项  

            //任务 
            FieldInfo field = new FieldInfo("任务名称", "Title", "A");
            // ClassID 1 groups the fixed task fields and 2 the organization fields; view columns
            // keep FieldInfo's default ClassID.
            field.ClassID = 1;
            _Fields.Add(field.Code, field);

            field = new FieldInfo("创建日期", "CreatDatetime", "D");
            field.ClassID = 1;
            _Fields.Add(field.Code, field);

            field = new FieldInfo("有效期", "EndDate", "D");
            field.ClassID = 1;
            _Fields.Add(field.Code, field);

            field = new FieldInfo("开始年份", "StatYear", "I");
            field.ClassID = 1;
            _Fields.Add(field.Code, field);

            field = new FieldInfo("开始月份", "StatMonth", "I");
            field.ClassID = 1;
            _Fields.Add(field.Code, field);

            //机构
            field = new FieldInfo("机构名称", "OrganName", "A");
            field.ClassID = 2;
            _Fields.Add(field.Code, field);

            field = new FieldInfo("机构级别", "StatLevel", "A");
            field.ClassID = 2;
            // The level values come from this fixed list, where key, code and display text are the
            // same, not from a database lookup.
            field.IsDict = true; //建立数据字典
            field.DictList.Add("", new BaseDictInfo("", ""));
            field.DictList.Add("部级", new BaseDictInfo("部级", "部级"));
            field.DictList.Add("省级", new BaseDictInfo("省级", "省级"));
            field.DictList.Add("县级", new BaseDictInfo("县级", "县级"));
            field.DictList.Add("市级", new BaseDictInfo("市级", "市级"));

            _Fields.Add(field.Code, field);

            field = new FieldInfo("政区代码", "AdminAreaNum", "I");
            field.ClassID = 2;
            _Fields.Add(field.Code, field);

            field = new FieldInfo("省名", "StateName", "A");
            field.ClassID = 2;
            _Fields.Add(field.Code, field);   

            field = new FieldInfo("市名", "CityName", "A");
            field.ClassID = 2;
            _Fields.Add(field.Code, field); 

            field = new FieldInfo("县名", "CountyName", "A");
            field.ClassID = 2;
            _Fields.Add(field.Code, field); 

            //所有字段
            if (table != null)
            {
                // Each row needs ALIAS_NAME, ATTR_SHOWNAME, DataType and HASLOOKUP, plus
                // LKBizTable_ID, LKValueField_Name and LKField_Name for lookup rows.
                foreach (DataRow row in table.Rows)
                {
                    field = new FieldInfo();
                    field.Code = row["ALIAS_NAME"].ToString();
                    field.Name = row["ATTR_SHOWNAME"].ToString();
                    field.FieldType =  row["DataType"].ToString();
                    // A DBNull HASLOOKUP means no lookup; any other value goes through
                    // Convert.ToBoolean.
                    field.IsDict = row["HASLOOKUP"] != System.DBNull.Value && Convert.ToBoolean(row["HASLOOKUP"]);
                    if (field.IsDict)
                    {
                        field.DicTableName = row["LKBizTable_ID"].ToString();
                        field.DicTableValueName = row["LKValueField_Name"].ToString();
                        field.DicTableDisplayName = row["LKField_Name"].ToString();
                        // Lookup values are loaded for every lookup row, including rows the filter
                        // below then skips.
                        FillFieldDic(ref field);
                        
                    }                    

                    // The first entry for a code wins, so a view column cannot replace a fixed
                    // field such as Title. FieldPKID and FieldFKID are dropped in any letter case,
                    // e.g. "fieldpkid" uppercases to "FIELDPKID" and is skipped.
                    if (!_Fields.ContainsKey(field.Code) && field.Code.ToUpper() != "FieldPKID".ToUpper() && field.Code.ToUpper() != "FieldFKID".ToUpper())
                    {
                        _Fields.Add(field.Code, field);
                    }

                }
            }

        }




        /// <summary>
        /// IsDict is checked again so this can be called for any field; ref lets BizViewDB fill the
        /// caller's variable.
        /// </summary>
        private void FillFieldDic(ref FieldInfo fInfo)
        {
            if (fInfo.IsDict)//建立数据字典
            {
                BizViewDB.FillLookupFields(WinConnectionPool.getInstance(), ref fInfo);
            }
        }

        /// <summary>
        /// Only the first row is read; a null or empty table leaves QueryTableName, ViewID and
        /// _ViewTable unchanged, though the catalog is still cleared.
        /// </summary>
        public void FillBaseInfo(DataTable table)
        {
            _Fields.Clear();
            if (table != null && table.Rows.Count > 0)
            {
                QueryTableName = table.Rows[0]["SelectSQL"].ToString();
                _Info.ViewID = table.Rows[0]["BizView_ID"].ToString();
                _ViewTable = table.Rows[0]["BizView_Name"].ToString();
            }
        }


        /// <summary>
        /// 没有applywhere从column传过来
        /// </summary>
        /// <param name="dr"></param>
        public void FillBaseInfo(DataRow dr)
        {
            // Unlike the DataTable overload, this also clears inner and user conditions, so a
            // newly chosen view starts without the previous view's conditions.
            _Info.InnerConds.Clear();
            _Info.UserConds.Clear();
            _Fields.Clear();

            QueryTableName = dr["SelectSQL"].ToString();
            _Info.ViewID = dr["BizView_ID"].ToString();
            _ViewTable = dr["BizView_Name"].ToString();
        }

        /// <summary>
        /// Uses the given QueryInfo object itself, so changes made through this controller are seen
        /// by whoever holds it.
        /// </summary>
        public QueryCtrl(QueryInfo info)
        {
            _Info = info; 
        }
        public string QueryTableName
        {
            get
            {
                return _QueryTableName;
            }
            set
            {
                _QueryTableName = value;
            }
        }
        public string ViewTable
        {
            get
            {
                return _ViewTable;
            }
            set
            {
                _ViewTable = value;
            }
        }

        public QueryInfo Info
        {
            get
            {
                return _Info;
            }
            set
            {
                _Info = value;
            }
        }

        public QueryDesignerView DesignView
        {
            get
            {
                // Created on first access and cached; it receives this controller so it works on
                // the same Info and Fields.
                if (_DesignView == null)
                {                    
                    _DesignView = new QueryDesignerView(this);                    
                }
                return _DesignView;
            }
        }

        public AbstractQueryProcessor QueryProcessor
        {
            get { return _QueryProcessor; }
            set
            {
                if (_QueryProcessor != value)
                {
                    _QueryProcessor = value;
                }
            }
        }

        public Dictionary<string, FieldInfo> Fields
        {
            get
            {
                return _Fields;
            }
            set
            {
                // The comparison only skips assigning the same dictionary again; any other value,
                // including null, replaces the catalog.
                if (_Fields != value)
                {
                    _Fields = value;
                }
                 
            }
        }

        /// <summary>
        /// Uses none of this controller's state; it only forwards the two IDs with the shared
        /// connection pool.
        /// </summary>
        public string GetTaskID(string orgID, string fieldFKID)
        {
            return BizViewDB.GetTaskID(WinConnectionPool.getInstance(), orgID, fieldFKID);
        }
    }

}
