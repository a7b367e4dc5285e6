/*
 * Encodes a user's level, ID, role and organisation into an 11-character key and decodes it again.
 * CreateKeySerialNum pads the parts into a digit string, appends a weighted mod-11 check character
 * and drops the first seven characters. It then passes the rest to ConverNumToChar, which maps
 * digits to letters and swaps three position pairs; ConverCharToNum undoes both steps in reverse
 * order. CheckUserKey recomputes the check character from a 7-character user serial plus the
 * decoded key, and the Get methods slice IDs out of a decoded key. The database overloads look up
 * the missing parts and turn any query error into an empty string.
 */
using System;
using RALVAZA.Base.DataAccess;

namespace RALVAZA.Base.Utility
{
    /// <summary>
    /// 密钥管理工具类
    /// </summary>
    public class UserKeyManage
    {
        #region 加密密钥相关函数
        /// <summary>
        /// 生成KEY等级(3)+用户ID(6)+角色号(2)+组织机构ID(8)=19个数据位
        /// </summary>
        /// <param name="UserLevel">UserLevel 用户组织机构等级</param>
        /// <param name="UserID">UserID用户ID</param>
        /// <param name="RoleClassID">角色号</param>
        /// <param name="OrganClassID">组织机构类型ID</param>
        /// <returns></returns>
        public static string CreateKeySerialNum(string UserLevel,string UserID,string RoleClassID,string OrganClassID)
        {
            // Any empty argument skips all work and returns an empty string. A null UserID,
            // RoleClassID or OrganClassID passes that check and throws at PadLeft.
            string KeySerialNum = "";
            //计算验证位并加在其后
            if (UserLevel != "" && UserID != "" && RoleClassID != "" && OrganClassID != "")
            {
                //将输入字符串格式化为规定长度
                KeySerialNum = UserLevel + UserID.PadLeft(6, '0') + RoleClassID.PadLeft(2, '0') + OrganClassID.PadLeft(8, '0');
                //计算顺序数组（此数组是根据17位的Key给出的顺序）
                int[] intSum = new int[18] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2, 1 };
                //计算验证位根据取模数组（此数组可以随意调整位置和顺序）
                char[] Mod = new char[11] { '1', '0', 'X', '9', '8', '7', '6', '5', '4', '3', '2'};
                //取得18位数字数组（从左到右）
                char[] KN = KeySerialNum.ToLower().ToCharArray();
                // The first 17 digits are weighted by intSum and the sum mod 11 indexes Mod. A
                // non-digit among them makes int.Parse throw, and fewer than 17 characters run
                // past the array.
                int tmp = 0;
                for (int i = 0; i < 17; i++)
                {
                     tmp += int.Parse("" + KN[i]) * intSum[i];
                }
                //加校验位并去除开始的1位组织机构等级
                //这样方便创建一个17位的密钥
                KeySerialNum += Mod[tmp % 11];
                // Only a one-character UserLevel leaves the 11 characters ChangeOrder accepts;
                // other lengths come back empty. Example: level "1", user "23", role "5" and
                // organisation "100" give 10000230500000100, with weighted sum 59. Since 59 % 11 =
                // 4, the check is Mod[4] = '8'. Substring(7) leaves 05000001008, which
                // ConverNumToChar turns into YLYYYYYNYYW.
                KeySerialNum = KeySerialNum.Substring(7);
                //进行置换转换后返回
                KeySerialNum = ConverNumToChar(KeySerialNum);
            }
            return KeySerialNum;
        }
        /// <summary>
        /// 获得此用户的组织规范号(原来的类别号)
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="RoleClassID">用户角色类型号</param>
        /// <param name="OrganClassID">用户组织机构类型号</param>
        /// <returns></returns>
        public static string CreateKeySerialNum(Database db, string UserID, string RoleClassID, string OrganClassID)
        {
            //组织机构组织规范号
            string UserLevel = "";
            // Only UserLevel comes from the database. A query error returns empty, and with no
            // matching row UserLevel stays empty, which makes the four-argument overload return
            // empty too.
            try
            {
                string strsql = "select StrTarget from Sys_OrganClass where OrganClassID = {0}";
                // SqlNumber turns non-numeric input into NULL, so that input never enters the SQL
                // text.
                object obj = db.ExecuteScalar(string.Format(strsql, SqlNumber(OrganClassID)));
                if (obj != null)
                {
                    UserLevel = obj.ToString();
                }
            }
            catch (Exception e)
            {
                return "";
            }
            return CreateKeySerialNum(UserLevel, UserID, RoleClassID, OrganClassID);
        }

        /// <summary>
        /// 获得此用户的组织规范号(原来的类别号)
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public static string CreateKeySerialNum(Database db, string UserID)
        {
            //组织机构组织规范号 用户角色类型号 用户组织机构类型号
            string UserLevel = "";
            // A missing role or organisation row leaves its value empty, so the final call returns
            // an empty key. An empty organisation also makes the StrTarget lookup run with NULL.
            string RoleClassID = "";
            string OrganClassID = "";
            try
            {

                string strsql1 = "select RoleClassID from Sys_UserRoleRelation where UserID = {0}";
                object obj1 = db.ExecuteScalar(string.Format(strsql1, SqlNumber(UserID)));
                if (obj1 != null)
                {
                    RoleClassID = obj1.ToString();
                }

                string strsql2 = "select OrganClassID from Sys_UserOrganRelation where UserID = {0}";
                object obj2 = db.ExecuteScalar(string.Format(strsql2, SqlNumber(UserID)));
                if (obj2 != null)
                {
                    OrganClassID = obj2.ToString();
                }

                string strsql = "select StrTarget from Sys_OrganClass where OrganClassID = {0}";
                object obj = db.ExecuteScalar(string.Format(strsql, SqlNumber(OrganClassID)));
                if (obj != null)
                {
                    UserLevel = obj.ToString();
                }
            }
            catch (Exception e)
            {
                return "";
            }
            return CreateKeySerialNum(UserLevel, UserID, RoleClassID, OrganClassID);
        }

        /// <summary>
        /// 进行错位顺序换位
        /// </summary>
        /// <param name="strKeyNum">密钥</param>
        /// <returns></returns>
        public static string ChangeOrder(string strKeyNum)
        {
            //输入的是一个由数字组成的代表序列号的字符串
            //按照3和8换位；5和9换位；7和10换位后
            //方法是逆方法
            if (strKeyNum.Length == 11)
            {
                // Swaps positions 3 and 8, 5 and 9, and 7 and 10 (zero-based). The pairs are
                // disjoint, so applying the method twice restores the input, which lets
                // ConverCharToNum reuse it as its own inverse.
                char[] KeyNum = strKeyNum.ToCharArray();
                char ctmp = KeyNum[3];
                char ctmp1 = KeyNum[8];
                KeyNum[3] = ctmp1;
                KeyNum[8] = ctmp;
                ctmp = KeyNum[5];
                ctmp1 = KeyNum[9];
                KeyNum[5] = ctmp1;
                KeyNum[9] = ctmp;
                ctmp = KeyNum[7];
                ctmp1 = KeyNum[10];
                KeyNum[7] = ctmp1;
                KeyNum[10] = ctmp;

                string tmp = "";
                for (int i = 0; i < KeyNum.Length; i++)
                {
                    tmp += KeyNum[i];
                }
                return tmp;
            }
            else
            {
                // Any length other than 11 yields an empty string rather than an exception.
                return "";
            }
        }

        //转换表 一般不要去变动
        public static char[] arrNum = new char[10] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
        /// <summary>
        /// Digit d maps to arrChar[d]: for example, 0 becomes Y, 5 becomes L and 8 becomes N. A
        /// check character X passes through unchanged because it is not a digit.
        /// </summary>
        public static char[] arrChar = new char[11] { 'Y', 'W', 'P', 'E', 'R', 'L', 'S', 'V', 'N', 'K','Z' };

        /// <summary>
        /// 使用转换表对将密钥中的数字转换为字母
        /// </summary>
        /// <param name="NumString"></param>
        /// <returns></returns>
        public static string ConverNumToChar(string NumString)
        {
            string str = NumString;
            // Replacing one digit at a time is order-safe because none of the replacement letters
            // is a digit. The position swap runs only after the mapping.
            for (int i = 0; i < 10; i++)
            {
                str = str.Replace(arrNum[i], arrChar[i]);
            }
            //对序列号进行错位
            str = ChangeOrder(str);
            return str;
        }

        /// <summary>
        /// 对字母转数字
        /// </summary>
        /// <param name="CharString">密钥</param>
        /// <returns></returns>
        public static string ConverCharToNum(string CharString)
        {
            //先用怎么方法处理字母
            string str = ChangeOrder(CharString);
            //再转数字
            for (int i = 0; i < 10; i++)
            {
                // ChangeOrder runs first here, reversing ConverNumToChar's order. Lowercase
                // letters match no arrChar entry and stay letters, and a key that is not 11
                // characters long becomes empty.
                str = str.Replace(arrChar[i], arrNum[i]);
            }
            return str;
        }

        /// <summary>
        /// 验证请求解密的密钥
        /// </summary>
        /// <param name="UserSerialNum">请求解密的用户组织机构等级用户ID+角色号+组织机构类型ID</param>
        /// <param name="UserKey">密钥</param>
        /// <returns></returns>
        public static bool CheckUserKey(string UserSerialNum, string UserKey)
        {
            // The serial must be 7 characters, the part CreateKeySerialNum dropped, and the key
            // 11, so the string built below holds 17 digits plus the check, exactly the span the
            // weights cover.
            if (UserSerialNum.Length != 7)
            {
                return false;
            }
            if (UserKey.Length != 11)
            {
                return false;
            }
            try
            {
                //将小写字母转化为大写字母并变换为识别码
                //小写字母无效

                string serk = UserKeyManage.ConverCharToNum(UserKey);
                //截取序列号 截取校验位
                //取出序列号SN
                string strSN = UserSerialNum + serk.Substring(0, 10);
                // Example: serial 1000023 with key YLYYYYYNYYW decodes to 05000001008, so strSN is
                // 10000230500000100 and CheckNum is '8'. The sum 59 gives Mod[4] = '8', a match. A
                // check character of X is fine, because only the 17 characters of strSN are
                // parsed.
                char CheckNum = serk.Substring(10, 1).ToCharArray()[0];

                //计算识别码            
                //计算顺序数组（此数组是根据17位的Key给出的顺序）
                int[] intSum = new int[18] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2, 1 };
                //计算验证位根据取模数组（此数组可以随意调整位置和顺序）
                char[] Mod = new char[11] { '1', '0', 'X', '9', '8', '7', '6', '5', '4', '3', '2' };
                //取得18位数字数组（从左到右）
                char[] KN = strSN.ToLower().ToCharArray();
                int tmp = 0;
                for (int i = 0; i < 17; i++)
                {
                    tmp += int.Parse("" + KN[i]) * intSum[i];
                }
                if (CheckNum == Mod[tmp % 11])
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // A non-digit in the decoded key, such as a lowercase letter left unconverted,
                // makes int.Parse throw, and the key is rejected here.
                return false;
            }
        }

        /// <summary>
        /// 根据密钥得到用户所属组织机构的名称
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="UserKey"></param>
        /// <returns></returns>
        public static string GetOrganName(Database db,string UserKey)
        {
            // Decoding and int.Parse run outside the try, so a malformed key throws to the caller;
            // only the query is guarded.
            string serk = UserKeyManage.ConverCharToNum(UserKey);
            // Characters 2 to 9 of the decoded key are the eight-digit organisation ID. Parsing
            // drops the padding (00000100 becomes 100) and keeps the value numeric before it
            // enters the SQL.
            string strOID = int.Parse(serk.Substring(2, 8)).ToString();
            try
            {
                string strsql = "select ClassName from Sys_OrganClass where OrganClassID = {0}";
                object obj = db.ExecuteScalar(string.Format(strsql, strOID));
                if (obj != null)
                {
                    return obj.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// 获得组织机构ID
        /// </summary>
        /// <param name="UserKey"></param>
        /// <returns></returns>
        public static string GetOrganID(string UserKey)
        {
            // Same slice as GetOrganName without the lookup: for YLYYYYYNYYW it returns 100.
            string serk = UserKeyManage.ConverCharToNum(UserKey);
            string strOID = int.Parse(serk.Substring(2, 8)).ToString();
            return strOID;
        }

        /// <summary>
        /// 获得角色ID
        /// </summary>
        /// <param name="UserKey"></param>
        /// <returns></returns>
        public static string GetRoleID(string UserKey)
        {
            string serk = UserKeyManage.ConverCharToNum(UserKey);
            // The first two decoded digits are the role, so YLYYYYYNYYW gives 05 and returns 5. A
            // malformed key throws.
            string strRID = int.Parse(serk.Substring(0, 2)).ToString();
            return strRID;
        }
        
        /// <summary>
        /// 获得UserID
        /// </summary>
        /// <param name="UserSerialNum"></param>
        /// <returns></returns>
        public static string GetUserID(string UserSerialNum)
        {
            // Takes the serial, not the key: everything after the first character is the user ID,
            // so 1000023 gives 23.
            string strUID = int.Parse(UserSerialNum.Substring(1)).ToString();
            return strUID;
        }

        /// <summary>
        /// 获得组织机构的组织规范号
        /// </summary>
        /// <param name="OrganClassID"></param>
        /// <returns></returns>
        public static string GetStateLevel(Database db, string OrganClassID)
        {
            // Same lookup as the first step of the three-argument CreateKeySerialNum; a missing
            // row or any error yields an empty string.
            try
            {
                string strsql = "select StrTarget from Sys_OrganClass where OrganClassID = {0}";
                object obj = db.ExecuteScalar(string.Format(strsql, SqlNumber(OrganClassID)));
                if (obj != null)
                {
                    string strLevel = obj.ToString();
                    return strLevel;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// 将数字参数规范化后用于SQL，非数字时返回NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            // Parses with invariant culture and integer style, so " 42 " becomes 42, while "12a"
            // becomes the literal NULL, which matches no row under standard SQL comparison.
            long number;
            if (long.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return "NULL";
        }
        #endregion

        #region 用户注册信息检索
        /// <summary>
        /// 用户是否已经注册
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static bool ISUserRegister(Database db)
        {
            try
            {
                // Any row in Sys_UserDef counts as registered; a query failure reports false.
                string strsql = "select count(*) from Sys_UserDef";
                object obj = db.ExecuteScalar(strsql);
                if (obj.ToString() == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }
        #endregion
    }
}
