/*
 * Base for a table that is created, altered and written during data exchange; subclasses supply
 * the dialect-specific SQL through the abstract structure and data operations. Save picks create
 * or alter from Info's flags, then runs insert and update, and sums the error counts they return.
 * The Fill methods load structure or rows through SytemTableDB, which takes a TableInfo by ref. So
 * each copies Info to a local, passes it, and stores the possibly replaced object back.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 数据库表基类
    /// 子类按各自的数据库方言生成建表、改表和数据操作语句
    /// </summary>
    public abstract class AbstractTable
    {
        #region 常量
        /// <summary>主键标志(Sys_TableFieldDef.FIELD_PK)</summary>
        public static int IsPrimarkKey = 1;
        /// <summary>文本类型(Sys_TableFieldDef.FIELD_TYPE)</summary>
        public static string TextDataType = "A";
        /// <summary>日期类型</summary>
        public static string DateTimeType = "D";
        /// <summary>按版本更新的表类型(Sys_TableDef.TableClassID)</summary>
        public static int VerTableType = 3;
        /// <summary>按版本更新的表类型(二)</summary>
        public static int VerTableType2 = 6;
        /// <summary>按最大键值更新的表类型</summary>
        public static int MaxKeyTableType = 7;
        #endregion

        #region 属性
        private TableInfo _Info;
        /// <summary>
        /// 表信息(结构与数据)
        /// </summary>
        public TableInfo Info
        {
            get { return _Info; }
            set { _Info = value; }
        }

        private int _TableNr;
        /// <summary>
        /// 表编号
        /// </summary>
        public int TableNr
        {
            get { return _TableNr; }
            set { _TableNr = value; }
        }

        private RALVAZA.Base.DataAccess.Database _Database;
        /// <summary>
        /// 表所在的数据库
        /// </summary>
        public RALVAZA.Base.DataAccess.Database Database
        {
            get { return _Database; }
            set { _Database = value; }
        }
        #endregion

        #region 结构操作
        /// <summary>
        /// Each of these returns a count of failed statements, which Save adds into its total.
        /// </summary>
        protected abstract int CreateTable();
        protected abstract int DropTable();
        protected abstract int AlterTable();
        #endregion

        #region 数据操作
        protected abstract int Addnew();
        protected abstract int Update();
        /// <summary>
        /// AddALL is public, unlike Addnew and Update, so it can be called outside Save.
        /// </summary>
        public abstract int AddALL();

        /// <summary>
        /// 保存：新表先建表，结构有变化的表先改表，再添加新记录、更新修改的记录
        /// </summary>
        /// <returns>出错的语句数</returns>
        public virtual int Save()
        {
            int errNr = 0;
            // IsNew takes precedence when both flags are set, and a table with neither flag skips
            // the structure step and goes straight to inserts and updates.
            if (Info.IsNew)
                errNr += CreateTable();
            else if (Info.IsModify)
                errNr += AlterTable();
            // Inserts come before updates, and both run after the create or alter step so they
            // work on the resulting structure.
            errNr += Addnew();
            errNr += Update();
            return errNr;
        }
        #endregion

        #region 填充
        /// <summary>
        /// 按系统表定义填充表结构
        /// </summary>
        public int FillScheme()
        {
            // A property cannot be passed by ref in C#, hence the local copy and the write-back
            // afterwards.
            TableInfo info = Info;
            int rows = SytemTableDB.FillScheme(Database, ref info);
            Info = info;
            return rows;
        }

        /// <summary>
        /// 填充全部数据
        /// </summary>
        public int FillAllData()
        {
            TableInfo info = Info;
            int rows = SytemTableDB.FillAllData(Database, ref info);
            Info = info;
            return rows;
        }

        /// <summary>
        /// 按条件填充数据
        /// </summary>
        public int FillAllData(string where)
        {
            TableInfo info = Info;
            int rows = SytemTableDB.FillAllData(Database, where, ref info);
            Info = info;
            return rows;
        }

        /// <summary>
        /// 按关联(from)和条件填充数据
        /// </summary>
        public int FillAllData(string from, string where)
        {
            // Unlike the other overloads this calls SytemTableDB.FillData, letting the caller
            // supply the from clause as well as the filter.
            TableInfo info = Info;
            int rows = SytemTableDB.FillData(Database, from, where, ref info);
            Info = info;
            return rows;
        }
        #endregion
    }
}
