/*
 * Supplies the comparison operators offered when building query conditions, each a code with a
 * display name, and returns the subset that suits a field type. Init must run before GetDict,
 * since GetDict looks operators up by code in the collections Init fills.
 */
using System.Collections.Generic;

namespace RALVAZA.Lib.QueryDesigner
{
    public class CondOpDict : RALVAZA.Dict.AbstractDict
    {
            /// <summary>
        /// 初始化
        /// </summary>
        /// <returns>0 成功 <0 失败 >0 完成但带着警告</returns>
        public override int Init()
        {
            // Registers 11 entries in both the code and name collections. The first is a blank
            // entry whose code and name are both empty, so a list can offer no operator. Codes
            // such as LIKEBEGIN and LIKEEND are stored as operator codes and are not SQL keywords
            // themselves.
            RALVAZA.Dict.BaseDictInfo dicInfo = new RALVAZA.Dict.BaseDictInfo("","");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("=", "等于");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo(">", "大于");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("<", "小于");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo(">=", "大于等于");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
       
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("<=", "小于等于");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
       
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("<>", "不等于");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("LIKE", "包含");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("NOT LIKE", "不包含");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("LIKEBEGIN", "首部包含");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new RALVAZA.Dict.BaseDictInfo("LIKEEND", "尾部包含");
            _codeObjs.Add(dicInfo.DicCode, dicInfo);
            _nameObjs.Add(dicInfo.DicName, dicInfo);


            // Always returns 0, so no failure or warning is reported.
            return 0;
        }


        /// <summary>
        /// 根据输入类型返回对应的数据字典
        /// </summary>
        /// <param name="FieldType"></param>
        /// <returns></returns>
        public List<RALVAZA.Dict.BaseDictInfo> GetDict(string FieldType)
        {
            List<RALVAZA.Dict.BaseDictInfo> dicts = new List<RALVAZA.Dict.BaseDictInfo>();
            string[] enableOP;
            switch (FieldType)
            {
                case "D":
                case "I":
                case "F":
                     enableOP = new string[] { "", "=", ">", "<", ">=", "<=", "<>" };
                    foreach (string opCode in enableOP)
                    {
                        dicts.Add((RALVAZA.Dict.BaseDictInfo)_codeObjs[opCode]);
                    }
                    break;
                case "A":
                     enableOP = new string[] { "", "=","LIKE", "NOT LIKE", "LIKEBEGIN", "LIKEEND" };
                    foreach (string opCode in enableOP)
                    {
                        dicts.Add((RALVAZA.Dict.BaseDictInfo)_codeObjs[opCode]);
                    }
                    break;
                case "DIC":
                    enableOP = new string[] { "", "=", "<>" };
                    foreach (string opCode in enableOP)
                    {
                        dicts.Add((RALVAZA.Dict.BaseDictInfo)_codeObjs[opCode]);
                    }
                    break;
                // Any other type code, including null, yields an empty list.
                default:
                    
                    break;

            }

            return dicts;
        }

    }
}
