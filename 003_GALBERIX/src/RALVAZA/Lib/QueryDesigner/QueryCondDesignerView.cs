/*
 * Adapts one query condition for editing. Each Edt property converts between the string fields
 * stored in the condition and the values an editor shows, such as field objects, dictionary
 * entries, dates and numbers. The field list comes from the controller passed in, while operator,
 * join and sort choices are looked up in the shared TaskQueryDict dictionaries. Most setters store
 * an empty string for null, and number input is checked before it is stored.
 */
using System;

namespace RALVAZA.Lib.QueryDesigner
{
    /// <summary>
    /// 查询条件设计器动态视图的控制器
    /// 动态视图就是根据字段特性而改变自己的操作与编辑，编辑方式根据字段的显示类型来变化
    /// </summary>
    public class QueryCondDesignerView
    {
        /// <summary>
        /// 拥有者，查询条件设计器的查询条件信息
        /// </summary>
        private QryCondInfo _Owner = null;

        /// <summary>
        /// 拥有者的控制器
        /// </summary>
        private QueryCtrl _OwerCtrl = null;

        /// <param name="owner">所属的组</param>
        public QueryCondDesignerView(QryCondInfo owner, QueryCtrl ownerCtrl)
        {
            // Both references are kept as given and are used by the Edt properties, so neither may
            // be null.
            _Owner = owner;
            _OwerCtrl = ownerCtrl;
        }

        public QryCondInfo Owner
        {
            get 
            {
                return _Owner;
            }
        }

        /// <summary>
        /// 选择的字段
        /// </summary>
        public FieldInfo EdtField
        {
            get
            {
                // When the stored field code is not in the controller's list, the entry under the
                // empty code is returned instead.
                if (_OwerCtrl.Fields.ContainsKey(_Owner.Field))
                    return _OwerCtrl.Fields[_Owner.Field];
                else
                    return _OwerCtrl.Fields[""];
            }
            set
            {
                // A null selection leaves the stored field code unchanged.
                if (value!=null)
                {
                    _Owner.Field = value.Code;
                }
            }
        }

        /// <summary>
        /// 操作符号
        /// </summary>
        public RALVAZA.Dict.IDicInfo  EdtOPSymbol
        {
            get
            {
              // The stored operator code is turned back into its dictionary entry through
              // CondOpDict.
              return TaskQueryDict.Dicts.Dict<CondOpDict>().FromCode(_Owner.OPSymbol);
            }
            set
            {
                if (value != null)
                {
                    _Owner.OPSymbol = value.DicCode;
                }else
                    _Owner.OPSymbol = "";
            }
        }
      
        /// <summary>
        /// 条件值
        /// </summary>

        private void SetValue(string inputValue)
        {
            string fieldType = EdtField.FieldType;
            switch (fieldType)
            {
                case "A":
                    _Owner.Condition = inputValue;
                    break;
                case "I":
                    try
                    {
                        _Owner.Condition = int.Parse(inputValue).ToString();
                    }
                    catch
                    {
                          _Owner.Condition = "";
                        throw new Exception("输入的不是整数！");
                    }
                    break;
                case "F":
                    try
                    {
                        _Owner.Condition = float.Parse(inputValue).ToString();
                    }
                    catch
                    {
                        _Owner.Condition = "";
                        throw new Exception("输入的不是有效数字！");
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 条件值
        /// </summary>
        public string EdtCondition
        {
            get
            {
                return _Owner.Condition;
            }
            set
            {
                // Assigning the current value again does nothing; null clears the condition
                // without a type check.
                if (_Owner.Condition != value)
                {
                    if (value == null)
                         _Owner.Condition = ""; 
                    else
                         SetValue(value);
                }
            }
        }
        /// <summary>
        /// 条件日期
        /// </summary>
        public DateTime EdtConditionD
        {
            get
            {
                // An empty condition reads as DateTime.MinValue, and the setter stores MinValue as
                // empty again, so the two round-trip.
                if (string.IsNullOrEmpty(_Owner.Condition.Trim()))
                {
                    return DateTime.MinValue;
                }else
                    return DateTime.Parse(_Owner.Condition);
            }
            set
            {
                // Only dates strictly between MinValue and MaxValue are stored, as text in the
                // yyyy年M月d日 pattern; either bound clears the condition.
                if (value>DateTime.MinValue && value<DateTime.MaxValue )
                {
                    _Owner.Condition = value.ToString("yyyy年M月d日");
                }else
                    _Owner.Condition ="";
            }
        }

        /// <summary>
        /// 字典值
        /// </summary>
        public RALVAZA.Dict.IDicInfo EdtConditionLst
        {
            get
            {
                // A code not found in the field's dictionary list is added to it as an entry with
                // an empty name, so reading this property can change DictList.
                if (EdtField.DictList.ContainsKey(_Owner.Condition))
                {
                    return EdtField.DictList[_Owner.Condition];
                }else
                {
                    RALVAZA.Dict.IDicInfo dicInfo = new RALVAZA.Dict.BaseDictInfo(_Owner.Condition,"");
                    EdtField.DictList.Add(dicInfo.DicCode, dicInfo);
                    return dicInfo;
                }
            }
            set
            {
                if (value!=null)
                {
                    _Owner.Condition = value.DicCode;
                }else
                    _Owner.Condition = "";
            }
        }
      
        /// <summary>
        /// 下一个条件的连接关系
        /// </summary>
        public RALVAZA.Dict.IDicInfo EdtJoinSymbol
        {
            get
            {
              // Join and sort choices are resolved the same way, through JoinDict and
              // SortTypeDict.
              return TaskQueryDict.Dicts.Dict<JoinDict>().FromCode(_Owner.JoinSymbol);
            }
            set
            {
                if (value != null)
                {
                    _Owner.JoinSymbol = value.DicCode;
                }else
                    _Owner.JoinSymbol = "";
            }
        }
        /// <summary>
        /// 排序号
        /// </summary>
        public string EdtSortNr
        {
            get
            {
                // Sort number 0 means no sort position and is shown as an empty string.
                return _Owner.SortNr == 0 ? "" : _Owner.SortNr.ToString();
            }
            set
            {
                // Empty input and any number of 0 or less store 0. Text that is not an integer
                // throws and leaves the sort number unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        int inputValue = int.Parse(value);
                        if (inputValue > 0)
                        {
                            _Owner.SortNr = inputValue;
                        }
                        else
                        {
                            _Owner.SortNr = 0;
                        }
                    }
                    catch
                    {
                        throw new Exception("请填写正确的数字！");
                    }
                }
                else
                    _Owner.SortNr = 0;

            }
        }

        /// <summary>
        /// 排序类型
        /// </summary>
        public RALVAZA.Dict.IDicInfo EdtSortType
        {
            get
            {
                 return TaskQueryDict.Dicts.Dict<SortTypeDict>().FromCode(_Owner.SortType);
            }
            set
            {
                if (value != null)
                {
                    _Owner.SortType = value.DicCode;
                }
                else
                    _Owner.SortType = "";
            }
        }

        /// <summary>
        /// 是否显示字段
        /// </summary>
        public bool EdtIsDisplayField
        {
            get
            {
                return _Owner.IsDisplayField;
            }
            set
            {
                _Owner.IsDisplayField = value;
            }
        }
        public string EdtDisPlayName
        {
            get
            {
                return _Owner.DisPlayName;
            }
            set
            {
                if (value ==null)
                    _Owner.DisPlayName = "";
                else
                      _Owner.DisPlayName = value;
            }
        }
    }
}
