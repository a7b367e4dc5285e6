namespace RALVAZA.Base.Constant
{
	/// <summary>
	///枚举列表：EBoundColTypeList
	/// </summary>
	public enum EBoundColTypeList : int
	{
		/// <summary>
		///日期
		/// </summary>
		DATE = 0,
		/// <summary>
		///时间
		/// </summary>
		TIME,
		/// <summary>
		///日期时间
		/// </summary>
		DATETIME,
		/// <summary>
		///字符
		/// </summary>
		STIRNG,
		/// <summary>
		///浮点
		/// </summary>
		FLOAT,
		/// <summary>
		///money
		/// </summary>
		MONEY,
		/// <summary>
		///整数
		/// </summary>
		INT		
	
	}
	/// <summary>
	///枚举列表：EPermissionForm
	/// </summary>
	public enum EPermissionForm : int
	{
		/// <summary>
		///可用
		/// </summary>
		USE = 301,
		/// <summary>
		///不可用
		/// </summary>
		NO_USE,
		/// <summary>
		///只读
		/// </summary>
		READONLY
	
	}
	/// <summary>
	///枚举列表：EPermissionPlatform
	/// </summary>
	public enum EPermissionPlatform : int
	{
		/// <summary>
		///允许新增
		/// </summary>
		ADD = 701,
		/// <summary>
		///禁止新增
		/// </summary>
		NO_ADD,
		/// <summary>
		///允许修改
		/// </summary>
		UPDATE,
		/// <summary>
		///禁止修改
		/// </summary>
		NO_UPDATE,
		/// <summary>
		///允许删除
		/// </summary>
		DELETE,
		/// <summary>
		///禁止删除
		/// </summary>
		NO_DELETE,
		/// <summary>
		///允许查询表单中的数据
		/// </summary>
		SELETE,
		/// <summary>
		///禁止查询表单中的数据
		/// </summary>
		NO_SELECT
	
	}
	/// <summary>
	///枚举列表：EPermissionModule
	/// </summary>
	public enum EPermissionModule : int
	{
		/// <summary>
		///模块可用
		/// </summary>
		USE = 1,
		/// <summary>
		///模块不可用
		/// </summary>
		NO_USE
	}
	/// <summary>
	///枚举列表：EPermissionBizType
	/// </summary>
	public enum EPermissionBizType : int
	{
		/// <summary>
		///业务可用
		/// </summary>
		USE = 1,
		/// <summary>
		///业务不可用
		/// </summary>
		NO_USE
	}
	/// <summary>
	///枚举列表：EPermissionBizView
	/// </summary>
	public enum EPermissionBizView : int
	{
		/// <summary>
		///视图可用
		/// </summary>
		USE = 1,
		/// <summary>
		///视图不可用
		/// </summary>
		NO_USE
	}
	/// <summary>
	///枚举列表：EPermissionReport
	/// </summary>
	public enum EPermissionReport : int
	{
		/// <summary>
		///报表可用
		/// </summary>
		USE = 1,
		/// <summary>
		///报表不可用
		/// </summary>
		NO_USE
	
	}
	/// <summary>
	///枚举列表：EPermissionOther
	/// </summary>
	public enum EPermissionOther : int
	{
		/// <summary>
		///业务可用
		/// </summary>
		USE = 1,
		/// <summary>
		///业务不可用
		/// </summary>
		NO_USE
	
	}
	/// <summary>
	///枚举列表：EPermissionGroup
	/// </summary>
	public enum EPermissionGroup : int
	{
		/// <summary>
		///权限类别为空
		/// </summary>
		Null = -1,
		/// <summary>
		///业务导航面板
		/// </summary>
		BIZNAV = 1,
		/// <summary>
		///业务树节点
		/// </summary>
		BIZTYPE = 3,
		/// <summary>
		///报表菜单
		/// </summary>
		REPORT = 4,
		/// <summary>
		///单据菜单
		/// </summary>
		FORM = 5,
		/// <summary>
		///业务视图
		/// </summary>
		BIZVIEW = 6

	}
	
	
	/// <summary>
	///枚举列表：EPermissionType
	/// </summary>
	public enum EPermissionType : int
	{
		/// <summary>
		///可用
		/// </summary>
		USEABLE,
		/// <summary>
		///视图
		/// </summary>
		VISIBLE,
		/// <summary>
		///只读
		/// </summary>
		READONLY,
		/// <summary>
		///增加
		/// </summary>
		ADD,
		/// <summary>
		///修改
		/// </summary>
		UPDATE,
		/// <summary>
		///删除
		/// </summary>
		DELETE,
		/// <summary>
		///查询
		/// </summary>
		SELECT,
		/// <summary>
		///其他
		/// </summary>
		OTHER
	
	}
	
	/// <summary>
	///枚举列表：ERecordUpdateRole
	/// </summary>
	public enum ERecordUpdateRole : int
	{
		/// <summary>
		///不能対数据新增、修改和删除
		/// </summary>
		NO,
		/// <summary>
		///只能对数据做新增の操作
		/// </summary>
		ADD,
		/// <summary>
		///只能对数据做修改の操作
		/// </summary>
		MODIFY,
		/// <summary>
		///新增与修改
		/// </summary>
		ADD_MODIFY,
		/// <summary>
		///只能做删除
		/// </summary>
		DELETE,
		/// <summary>
		///新增与删除の操作
		/// </summary>
		ADD_DELETE,
		/// <summary>
		///修改与删除
		/// </summary>
		MODIFY_DELETE,
		/// <summary>
		///可新增、修改和删除
		/// </summary>
		ALL
	
	}
}
