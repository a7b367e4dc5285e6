/*
 * Serializable user record holding login name, display name, password, key serial, organisation id
 * and comma-separated user, role and organ lists, plus Hashtables for permissions and extra
 * attributes. Both constructors create the two tables, and the array constructor also registers
 * each given attribute name upper-cased with a null value. getAttributeValue upper-cases the key
 * and looks it up in the attribute table first. Only if the key is absent does it fall back to the
 * user id, login name or display name fields.
 */
using System;
using System.Collections;
namespace RALVAZA.Base
{
	/// <summary>
	/// 用户实体类
	/// </summary>
    [Serializable]
	public class User
	{
		#region members
		private int m_nUserID;
        private int m_OrganID;
		private string m_strUserName;//登陆名
		private string m_strShowName;//显示名
		private string m_strPasswd;//密码
        //用逗号分隔树面用逗号隔开的的用户 ID 相关 Users
        private string m_Users;
        //用逗号分隔用户的角色 ID 相关 Role
        private string m_Roles;
        //用户所在的组与中心
        private string m_Organs;
        //权限、属性列表
        private System.Collections.Hashtable m_AttributeList;
        private System.Collections.Hashtable m_UserPermission;
        private string m_KeySerialNum ;

		#endregion

		#region properties
        	/// <summary>
		/// 硬锁编号
		/// </summary>
		public string KeySerialNum
		{
			get { return m_KeySerialNum ;}
			set { m_KeySerialNum = value ;}
		}
		/// <summary>
		/// 用户编号
		/// </summary>
		public int UserID
        {
			get { return m_nUserID; }
			set { m_nUserID = value; }
		}
        /// <summary>
        /// 单位ID
        /// </summary>
        public int OrganID
        {
            get { return m_OrganID; }
            set {m_OrganID= value; }
        }
        /// <summary>
		/// 用户登录名
		/// </summary>
		public string UserName
        {
			get { return m_strUserName; }
			set { m_strUserName = value; }
		}
        /// <summary>
        /// 用户密码
        /// </summary>
		public string Passwd
        {
			get { return m_strPasswd; }
			set { m_strPasswd = value; }
		}
		/// <summary>
		/// 用户显示名
		/// </summary>
		public string UserShowName
        {
			get { return m_strShowName; }
			set { m_strShowName = value; }
		}
		/// <summary>
		/// 用户角色,多角色用逗号分隔
		/// </summary>
		public string Roles
        {
			get { return m_Roles; }
			set { m_Roles = value; }
		}
		/// <summary>
		/// 用户所属的机构
		/// </summary>
		public string Organs
        {
			get { return m_Organs; }
			set { m_Organs = value; }
		}
        /// <summary>
        /// 树型列表。 例:1,2,3,4,5
        /// </summary>
        public string Users
        {
            set { m_Users = value; }
            get { return m_Users; }
        }
        /// <summary>
        /// 用户权限
        /// </summary>
        public Hashtable UserPermission
        {
            set { m_UserPermission = value; }
            get { return m_UserPermission; }
        }
        /// <summary>
        /// 用户附加属性
        /// </summary>
        public Hashtable AttributeList
        {
            get { return m_AttributeList; }
            set { m_AttributeList = value; }
        }
		#endregion
        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public User()
        {
            // Creating both tables up front lets getAttributeValue call ContainsKey without a null
            // check, as long as no caller later assigns null through AttributeList.
            m_UserPermission = new Hashtable();
            m_AttributeList = new Hashtable();
        }
        /// <summary>
        /// 构造函数(加载时初始化属性 Key)
        /// </summary>
        /// <param name="arrAttribute">需要扩充的属性名列表</param>
        public User(string[] arrAttribute)
        {
            m_UserPermission = new Hashtable();
            m_AttributeList = new Hashtable();
            // arrAttribute must not be null or hold null items; names that differ only in case,
            // such as "Dept" and "DEPT", collide after upper-casing and make Hashtable.Add throw.
            for (int i = 0; i < arrAttribute.Length; i++)
            {
                // Keys are stored with a null value so they count as present: built with
                // {"UserID"}, getAttributeValue("userid") finds "USERID" in the table and returns
                // null rather than m_nUserID.
                m_AttributeList.Add(arrAttribute[i].ToUpper(), null);//arrAttribute 一定要大写
            }
        }
		#endregion
        #region 属性处理
        /// <summary>
        /// 得到 Session 属性
        /// </summary>
        /// <param name="key">属性 Key, 不区分大小写</param>
        /// <returns>属性值</returns>
        public object getAttributeValue(string key)
        {
            // Keys were added upper-cased with the same ToUpper call, so lookups match whatever
            // casing the caller uses; a null key throws here.
            if (m_AttributeList.ContainsKey(key.ToUpper()) == true)
            {
                return m_AttributeList[key.ToUpper()];
            }
            else
            {
                // Reached only when the table lacks the key, so an attribute with one of these
                // three names shadows the built-in field.
                if (key.ToUpper() == "USERID")
                {
                    return m_nUserID;
                }
                else if (key.ToUpper() == "USERNAME")
                {
                    return m_strUserName;
                }

                else if (key.ToUpper() == "USERSHOWNAME")
                {
                    return m_strShowName;
                }
                else
                {
                    // A missing key and a key stored with a null value both give null, so callers
                    // cannot tell them apart.
                    return null;
                }
            }
        }
        #endregion
	}
}
