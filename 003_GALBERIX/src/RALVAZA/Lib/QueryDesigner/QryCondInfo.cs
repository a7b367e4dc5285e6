/*
 * Holds one query condition: field, operator, operand and join word, plus sort number, sort type
 * and display settings. The class is serializable, and ComparaSort orders conditions by SortNr for
 * use as a sort comparison.
 */
using System;

namespace RALVAZA.Lib.QueryDesigner
{
    [Serializable]
    public class QryCondInfo
    {
        private string _Field = "";
        /// <summary>
        /// 字段
        /// </summary>
        public string Field
        {
            get { return _Field; }
            set
            {
                // Each setter assigns only on change; assigning null stores null in place of the
                // empty-string default.
                if (_Field != value)
                {
                    _Field = value;
                }
            }
        }

        private string _OPSymbol = "";
        /// <summary>
        /// 操作符
        /// </summary>
        public string OPSymbol
        {
            get { return _OPSymbol; }
            set
            {
                if (_OPSymbol != value)
                {
                    _OPSymbol = value;
                }
            }
        }

        private string _Condition = "";
        /// <summary>
        /// 操作数
        /// </summary>
        public string Condition
        {
            get { return _Condition; }
            set
            {
                if (_Condition != value)
                {
                    _Condition = value;
                }
            }
        }

        private string _JoinSymbol = "";
        /// <summary>
        /// 连接符(and,or,not)
        /// </summary>
        public string JoinSymbol
        {
            get { return _JoinSymbol; }
            set
            {
                if (_JoinSymbol != value)
                {
                    _JoinSymbol = value;
                }
            }
        }

        //排序公式
        private int _SortNr = 0;
        public int SortNr
        {
            get { return _SortNr; }
            set { _SortNr = value; }
        }
        //排序类型
        private string _SortType = "";
        public string SortType
        {
            get { return _SortType; }
            set { _SortType = value; }
        }
        //在执行结果集中是否显示该字段
        private bool _IsDisplayField = true;
        /// <summary>
        /// Defaults to true, so a new condition's field is shown unless this is turned off.
        /// </summary>
        public bool IsDisplayField
        {
            get { return _IsDisplayField; }
            set { _IsDisplayField = value; }
        }
        //显示名,暂时不用
        private string _DisPlayName = "";
        public string DisPlayName
        {
            get { return _DisPlayName; }
            set { _DisPlayName = value; }
        }

        public QueryInfo Clone()
        {
            return null;
        }
        // 排序规则
        public static int ComparaSort(QryCondInfo x, QryCondInfo y)
        {
            // Matches Comparison<QryCondInfo>, so List.Sort(ComparaSort) puts smaller SortNr
            // first. For example, x=3 and y=1 returns 1. Equal numbers return 0, and List.Sort
            // does not keep their original order. Null arguments throw.
            if (x._SortNr > y._SortNr)
                return 1;
            else if (x._SortNr == y._SortNr)
                return 0;
            else return -1;
        }
    }
}
