-- 统计网络直报系统 应用端本地数据库：表结构与初始数据（SQLite 方言，经 Jet 替身以 Access 库的身份使用）
-- 表与列取自 001、003、005、007 的语句；文字列 COLLATE NOCASE，如 Jet 一样比较时不分大小写。
-- 由 JetStandIn.DatabaseFile.Create(库文件, 本文件) 建库（见 README）。

------------------------------------------------------------ 组织机构、角色、用户
CREATE TABLE Sys_OrganClass (OrganClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE, ClassDeep INT,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT,
  IntTarget INT, StrTarget TEXT COLLATE NOCASE, SortNum INT);
CREATE TABLE Sys_RoleClass (RoleClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE, ClassDeep INT,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT, SortNum INT);
CREATE TABLE Sys_UserDef (UserID INT PRIMARY KEY, UserSerialNum TEXT COLLATE NOCASE, UserName TEXT COLLATE NOCASE,
  PassWD TEXT, InitPassWD TEXT, SortNum INT, KeySerialNum TEXT);
CREATE TABLE Sys_UserRoleRelation (UserRoleID INT PRIMARY KEY, UserID INT, RoleClassID INT);
CREATE TABLE Sys_UserOrganRelation (UserOrganID INT PRIMARY KEY, UserID INT, OrganClassID INT);
CREATE TABLE Sys_StaffDef (ST_ID INT PRIMARY KEY, ST_LoginName TEXT COLLATE NOCASE, ST_Name TEXT COLLATE NOCASE);
CREATE TABLE Sys_UserTypeDef (UserTypeID INT PRIMARY KEY, UserTypeName TEXT COLLATE NOCASE);
CREATE TABLE tbAdminAreaClass (AdminAreaClassID INT PRIMARY KEY, AdminAreaName TEXT COLLATE NOCASE, AdminAreaNum TEXT COLLATE NOCASE,
  ClassDeep INT, Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT);
CREATE TABLE tbStatLevelDic (StatLevelNum INT PRIMARY KEY, StatLevelName TEXT COLLATE NOCASE);

------------------------------------------------------------ 权限、对象类型、导航、异常字典、主键
CREATE TABLE Sys_ObjTypeDef (ObjTypeID INT PRIMARY KEY, ObjTypeName TEXT COLLATE NOCASE, ClassTableName TEXT COLLATE NOCASE,
  IDField TEXT COLLATE NOCASE, NameField TEXT COLLATE NOCASE, TableFilter TEXT COLLATE NOCASE);
CREATE TABLE Sys_PermTypeDef (PermTypeID INT PRIMARY KEY, PermTypeName TEXT COLLATE NOCASE);
CREATE TABLE Sys_TypePermRelation (ObjTypeID INT, PermTypeID INT, PRIMARY KEY (ObjTypeID, PermTypeID));
CREATE TABLE Sys_ObjPerm (OnlyID INT PRIMARY KEY, ObjectID TEXT COLLATE NOCASE, ObjTypeID INT, PermTypeID INT, PermValue INT,
  UserTypeID INT, UserRoleID INT);
-- 导航：NavName/Page/BizType_Id/Implement/BizNav_GUID 为 007 OutLookBarNav 所读；DataWinName 为打开的窗体类全名；
-- NavXML 为 005 DataClassTreeNodeInfo 的 XML（标签、窗体与工具栏按钮 DataInfo.Controls，按钮 LableName 即各窗体
-- OnFunControlClickEvent 分派所用的按钮名）。BizNav_GUID 与权限表 Sys_ObjPerm.ObjectID 对应（005 权限管理写入导航编号）。
CREATE TABLE Sys_BizNavigation (BizNavID INT PRIMARY KEY, PBizNavID INT, BizNav_GUID TEXT COLLATE NOCASE, NavName TEXT COLLATE NOCASE,
  Page TEXT COLLATE NOCASE, BizType_Id INT, Implement INT, SortNum INT, DataWinName TEXT COLLATE NOCASE, NavXML TEXT);
CREATE TABLE Sys_ExceptionDic (ExBizCode TEXT COLLATE NOCASE, ExCode TEXT COLLATE NOCASE, ExName TEXT, ExCause TEXT, ExSolution TEXT,
  PRIMARY KEY (ExBizCode, ExCode));
CREATE TABLE Sys_MaxKey (ID INT PRIMARY KEY, TableName TEXT COLLATE NOCASE, KeyName TEXT COLLATE NOCASE, MaxKey INT, OrganID INT);
CREATE TABLE tbVersion (VersionNum INT PRIMARY KEY, TableName TEXT COLLATE NOCASE, PKValue INT, VerNumber INT, LastPublishDate DATETIME);

------------------------------------------------------------ 元数据：数据表、业务视图、表单、查询
CREATE TABLE Sys_TableClass (TableClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE, ClassDeep INT,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT, SortNum INT);
CREATE TABLE Sys_TableDef (TABLE_ID INT PRIMARY KEY, TABLE_NAME TEXT COLLATE NOCASE, TABLE_DESC TEXT COLLATE NOCASE, TableClassID INT);
CREATE TABLE Sys_TableFieldDef (FIELD_ID INT PRIMARY KEY, TABLE_ID INT, FIELD_NAME TEXT COLLATE NOCASE, FIELD_TYPE TEXT COLLATE NOCASE,
  FIELD_LEN INT, FIELD_PRE INT, FIELD_PK INT, FIELD_DEFAULT TEXT, FIELD_UNIQUE INT, FIELD_ISNULL INT, FIELD_DESC TEXT COLLATE NOCASE);
CREATE TABLE Sys_BizViewClass (BizViewClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE, ClassDeep INT,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT, SortNum INT);
CREATE TABLE Sys_BizViewDef (BizView_ID INT PRIMARY KEY, BizView_NAME TEXT COLLATE NOCASE, AliasName TEXT COLLATE NOCASE,
  SelectSQL TEXT, BizViewClassID INT);
CREATE TABLE Sys_BizViewTableDef (BizTable_ID INT PRIMARY KEY, VIEW_ID INT, TABLE_ID INT, BizView_AliasName TEXT COLLATE NOCASE,
  BizView_ShowName TEXT COLLATE NOCASE, INSERTSQL TEXT, DELETESQL TEXT, UPDATESQL TEXT, SELECTSQL TEXT, UPDATEROLE INT);
CREATE TABLE Sys_BizViewFieldDef (BizField_ID INT PRIMARY KEY, BizTable_ID INT, FIELD_ID INT, AliasName TEXT COLLATE NOCASE,
  ShowName TEXT COLLATE NOCASE, DataType TEXT COLLATE NOCASE, Length INT, Prec INT, InputLength INT, DefaultValue TEXT,
  isBizKey INT, isLookup INT, isVisible INT, isUpdate INT, isPublic INT, isRequired INT, SortNum INT, LKBizTable_ID INT,
  LKField_Name TEXT COLLATE NOCASE, LKValueField_Name TEXT COLLATE NOCASE);
CREATE TABLE Sys_BizViewTableJoinDef (JOIN_ID INT PRIMARY KEY, BizVIEW_ID INT, OrdNum INT, JoinType TEXT COLLATE NOCASE,
  LBizTable_ID INT, LBizField_ID INT, Operator TEXT, RBizTable_ID INT, RBizField_ID INT);
CREATE TABLE Sys_FormClass (FormClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE, ClassDeep INT,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT, SortNum INT);
CREATE TABLE Sys_FormDef (FORM_ID INT PRIMARY KEY, FORM_NAME TEXT COLLATE NOCASE, Form_Code TEXT COLLATE NOCASE, Form_Type INT,
  BizView_ID INT, FormClassID INT, Form_XML TEXT, FORM_DESC TEXT, FORM_VERNO INT, FORM_CREATORID INT, FORM_CREATEDATE DATETIME);
-- Sys_QueryClass 的列序：frmQueryDir.CheckRepeat 按列号读分组行(第 0 列编号、第 8 列层次)
CREATE TABLE Sys_QueryClass (QueryClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT, ClassDeep INT, SortNum INT);
CREATE TABLE Sys_QueryDef (Query_ID INT PRIMARY KEY, Query_NAME TEXT COLLATE NOCASE, BizView_ID INT, Query_XML TEXT, QueryClassID INT);
CREATE TABLE Sys_ReportClass (ReportClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE, ClassDeep INT,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT, SortNum INT);
CREATE TABLE Sys_ReportDef (REPORT_ID INT PRIMARY KEY, REPORT_NAME TEXT COLLATE NOCASE, Report_XML TEXT, ReportClassID INT);

------------------------------------------------------------ 任务
-- tbTaskClass 的列序：TaskManage.CheckRepeat 按列号读分组行(第 0 列编号、第 8 列层次)
CREATE TABLE tbTaskClass (TaskClassID INT PRIMARY KEY, ClassName TEXT COLLATE NOCASE,
  Class1ID INT, Class2ID INT, Class3ID INT, Class4ID INT, Class5ID INT, Class6ID INT, ClassDeep INT, SortNum INT);
CREATE TABLE tbTaskSendTypeDic (SendTypeID INT PRIMARY KEY, SendTypeName TEXT COLLATE NOCASE);
CREATE TABLE tbTaskAcceptStatusDic (AcceptStatusNum INT PRIMARY KEY, AcceptStatusName TEXT COLLATE NOCASE);
CREATE TABLE tbTaskInfo (TaskInfoID INT PRIMARY KEY, Title TEXT COLLATE NOCASE, TaskClassID INT, TaskStatusNum INT, SendTypeID INT,
  ManageOrganID INT, Creator TEXT COLLATE NOCASE, CreatDatetime DATETIME, EndDate DATETIME, IsModified INT, StatYear INT, StatMonth INT,
  Memo TEXT);
CREATE TABLE tbTaskFormInfo (TaskFormInfoID INT PRIMARY KEY, TaskInfoID INT, TaskFormID INT, IsMultied INT, IsPublic INT, SortNum INT);
CREATE TABLE tbTaskOrganInfo (TaskOrganID INT PRIMARY KEY, TaskInfoID INT, DeclareOrganID INT, AcceptOrganID INT, NextAcceptOrganID INT,
  AcceptStatusNum INT, OrganName TEXT COLLATE NOCASE, StatLevel TEXT COLLATE NOCASE, AdminAreaNum TEXT COLLATE NOCASE,
  StateName TEXT COLLATE NOCASE, CityName TEXT COLLATE NOCASE, CountyName TEXT COLLATE NOCASE, IsPublic INT, HasErr INT, ErrMsg TEXT);
CREATE TABLE tbTaskOrganFormInfo (TaskOrganFormID INT PRIMARY KEY, TaskOrganID INT, TaskFormInfoID INT, TaskFormStorePKID INT);
CREATE TABLE tbTaskLogInfo (TaskLogNum INT PRIMARY KEY, TaskOrganID INT, SaveOrganID INT, SaveDateTime DATETIME, Memo TEXT);
CREATE TABLE tbTaskMsgInfo (UrgentMsgNum INT PRIMARY KEY, TaskOrganID INT, TaskMsgDetailNum INT, SendManageOrganID INT,
  ReceiveManageOrganID INT, IsLooked INT, LookedUser INT);
CREATE TABLE tbTaskMsgDetailInfo (TaskMsgDetailNum INT PRIMARY KEY, TaskMsgInfo TEXT, SendDateTime DATETIME);
-- 勾稽关系（表内、表间、记录间）及用户自定义的同构三表
CREATE TABLE tbFormFieldRelation (RelationNum INT PRIMARY KEY, RelationName TEXT COLLATE NOCASE, Message TEXT, Expression TEXT,
  ChiExpression TEXT, RelationTypeNum INT, TaskFormID INT, TaskInfoID INT, IsAutoCalculate INT, ManageOrganID INT, UserID INT);
CREATE TABLE tbTableFieldRelation (RelationNum INT PRIMARY KEY, RelationName TEXT COLLATE NOCASE, Message TEXT, Expression TEXT,
  ChiExpression TEXT, RelationTypeNum INT, TaskInfoID INT, ManageOrganID INT, UserID INT);
CREATE TABLE tbRecordFieldRelation (RelationNum INT PRIMARY KEY, RelationName TEXT COLLATE NOCASE, Message TEXT, Expression TEXT,
  ChiExpression TEXT, RelationTypeNum INT, TaskInfoID INT, PreTaskInfoID INT, ManageOrganID INT, UserID INT);
CREATE TABLE tbCustomFormFieldRelation (RelationNum INT PRIMARY KEY, RelationName TEXT COLLATE NOCASE, Message TEXT, Expression TEXT,
  ChiExpression TEXT, RelationTypeNum INT, TaskFormID INT, TaskInfoID INT, IsAutoCalculate INT, ManageOrganID INT, UserID INT);
CREATE TABLE tbCustomTableFieldRelation (RelationNum INT PRIMARY KEY, RelationName TEXT COLLATE NOCASE, Message TEXT, Expression TEXT,
  ChiExpression TEXT, RelationTypeNum INT, TaskInfoID INT, ManageOrganID INT, UserID INT);
CREATE TABLE tbCustomRecordFieldRelation (RelationNum INT PRIMARY KEY, RelationName TEXT COLLATE NOCASE, Message TEXT, Expression TEXT,
  ChiExpression TEXT, RelationTypeNum INT, TaskInfoID INT, PreTaskInfoID INT, ManageOrganID INT, UserID INT);

------------------------------------------------------------ 升级程序（002）
-- 升级程序在本库上执行 NNN.sql.txt 数据库脚本，执行后记入此表（ID 如 Access 的自动编号）
CREATE TABLE tbDataBaseManage (ID INTEGER PRIMARY KEY, SqlFileName TEXT COLLATE NOCASE, SqlText TEXT);

------------------------------------------------------------ 初始数据
-- 组织机构树：部 → 省 → 市；StrTarget 为机构等级（用户 KEY 的等级位，1 位数字），IntTarget 为行政区
INSERT INTO tbAdminAreaClass VALUES (1, '全国', '000000', 1, 1, NULL, NULL, NULL), (2, '示例省', '110000', 2, 1, 2, NULL, NULL),
  (3, '示例市', '110100', 3, 1, 2, 3, NULL);
INSERT INTO tbStatLevelDic VALUES (1, '部级'), (2, '省级'), (3, '市级'), (4, '县级');
INSERT INTO Sys_OrganClass VALUES (1, '国土资源部', 1, 1, NULL, NULL, NULL, NULL, NULL, 1, '1', 1),
  (2, '示例省国土资源厅', 2, 1, 2, NULL, NULL, NULL, NULL, 2, '2', 2),
  (3, '示例市国土资源局', 3, 1, 2, 3, NULL, NULL, NULL, 3, '3', 3);
INSERT INTO Sys_RoleClass VALUES (1, '系统管理员', 1, 1, NULL, NULL, NULL, NULL, NULL, 1);
-- 用户：登录名 UserSerialNum = 机构等级 + 用户编号(6 位)，与用户信息界面相同；口令 123456 存为 Utility.MD5Encrypt 的结果；
-- KeySerialNum 为 UserKeyManage.CreateKeySerialNum(db, 用户编号) 对这些行算出的值（测试核对两者相等）
-- 第二个用户属示例省国土资源厅(机构 2)：上级(机构 1)发布的任务到它的待办箱，可用两个应用端做上下级交换
INSERT INTO Sys_UserDef VALUES (100001, '1100001', '系统管理员', '4QrcOUm6Wau+VuBX8g+IPg==', '4QrcOUm6Wau+VuBX8g+IPg==', 1, 'YWYYYWYNYYY'),
  (100002, '2100002', '示例省填报员', '4QrcOUm6Wau+VuBX8g+IPg==', '4QrcOUm6Wau+VuBX8g+IPg==', 2, 'YWYYYPYNYYY');
INSERT INTO Sys_UserRoleRelation VALUES (1, 100001, 1), (2, 100002, 1);
INSERT INTO Sys_UserOrganRelation VALUES (1, 100001, 1), (2, 100002, 2);
INSERT INTO Sys_UserTypeDef VALUES (1, '用户'), (2, '组织机构'), (3, '角色');

-- 对象类型（编号即 EPermissionGroup）与权限类型（PermissionModule 等以 2 为“不可用”）
-- 权限管理(005 FormPermManage.MakeTree)由类表建对象树：ClassDeep 为级次，下级行的 Class{上级级次}ID 为上级编号，按 SortNum 排序。
-- 导航模块(1)：导航分组与其下窗体，编号为主窗体查权限所用的 BizNav_GUID；业务树节点(3)：同一棵树，编号为导航编号 BizNavID，
-- 选中窗体时由导航配置(NavXML)展开其下级节点与按钮；报表、表单、业务视图：各自的对象，编号为其主键
CREATE VIEW Sys_BizNavModuleClass AS
  SELECT CAST(BizNav_GUID AS INT) AS BizNav_GUID, NavName, 1 AS ClassDeep, CAST(BizNav_GUID AS INT) AS Class1ID, NULL AS Class2ID, SortNum
  FROM Sys_BizNavigation WHERE PBizNavID = -1
  UNION ALL SELECT CAST(c.BizNav_GUID AS INT), c.NavName, 2, CAST(p.BizNav_GUID AS INT), CAST(c.BizNav_GUID AS INT), c.SortNum
  FROM Sys_BizNavigation c INNER JOIN Sys_BizNavigation p ON c.PBizNavID = p.BizNavID;
CREATE VIEW Sys_BizNavClass AS
  SELECT BizNavID, NavName, 1 AS ClassDeep, BizNavID AS Class1ID, NULL AS Class2ID, SortNum FROM Sys_BizNavigation WHERE PBizNavID = -1
  UNION ALL SELECT c.BizNavID, c.NavName, 2, c.PBizNavID, c.BizNavID, c.SortNum
  FROM Sys_BizNavigation c INNER JOIN Sys_BizNavigation p ON c.PBizNavID = p.BizNavID;
CREATE VIEW Sys_ReportObjClass AS SELECT REPORT_ID, REPORT_NAME, 1 AS ClassDeep, REPORT_ID AS Class1ID, REPORT_ID AS SortNum FROM Sys_ReportDef;
CREATE VIEW Sys_FormObjClass AS SELECT FORM_ID, FORM_NAME, 1 AS ClassDeep, FORM_ID AS Class1ID, FORM_ID AS SortNum FROM Sys_FormDef;
CREATE VIEW Sys_BizViewObjClass AS SELECT BizView_ID, BizView_NAME, 1 AS ClassDeep, BizView_ID AS Class1ID, BizView_ID AS SortNum FROM Sys_BizViewDef;
INSERT INTO Sys_ObjTypeDef VALUES (1, '导航模块', 'Sys_BizNavModuleClass', 'BizNav_GUID', 'NavName', ''),
  (3, '业务树节点', 'Sys_BizNavClass', 'BizNavID', 'NavName', ''),
  (4, '报表', 'Sys_ReportObjClass', 'REPORT_ID', 'REPORT_NAME', ''),
  (5, '表单', 'Sys_FormObjClass', 'FORM_ID', 'FORM_NAME', ''),
  (6, '业务视图', 'Sys_BizViewObjClass', 'BizView_ID', 'BizView_NAME', '');
INSERT INTO Sys_PermTypeDef VALUES (1, '可用'), (2, '不可用'), (3, '只读'), (4, '增加'), (5, '修改'), (6, '删除');
INSERT INTO Sys_TypePermRelation VALUES (1, 1), (1, 2), (3, 1), (3, 2), (4, 1), (4, 2), (5, 1), (5, 2), (5, 3),
  (6, 1), (6, 3), (6, 4), (6, 5), (6, 6);

-- 字典
INSERT INTO tbTaskSendTypeDic VALUES (1, '直报'), (2, '逐级上报');
INSERT INTO tbTaskAcceptStatusDic VALUES (1, '未发布'), (2, '已发布'), (3, '填报中'), (4, '待上报'), (5, '已退回'),
  (6, '重新上报'), (7, '已上报'), (8, '已重新上报');
INSERT INTO tbTaskClass VALUES (1, '统计任务', 1, NULL, NULL, NULL, NULL, NULL, 1, 1);
INSERT INTO tbVersion VALUES (1, 'SYS_ORGANCLASS', NULL, 1, NULL);

-- 异常字典（ExBusiness/ExLog/ExNavigation/ExPermission 按 ExBizCode 读取）
INSERT INTO Sys_ExceptionDic VALUES
  ('Business', '00001', '数据库操作失败', '执行数据库语句时出错', '检查数据库连接与数据'),
  ('Business', '00002', '业务视图读取失败', '业务视图定义不存在或无法读取', '检查业务视图定义及数据库连接'),
  ('Log', '00001', '日志写入失败', '日志文件无法写入', '检查日志目录的写权限'),
  ('Navigation', '00001', '导航读取失败', '导航表 Sys_BizNavigation 无法读取', '检查数据库连接'),
  ('Permission', '00001', '没有权限', '当前用户没有使用该功能的权限', '请系统管理员在权限管理中授权');

-- 导航：一级为分组，二级为窗体（001、003、005 的全部数据窗体）。查询结果、任务统计的下级为由表填充的节点（ChildInfo 中
-- TypeID 为 DataRecord 的子结点：每个查询、每张报表一个节点，打开其窗体）；窗体自带工具栏上已有的按钮不在此重复配置
INSERT INTO Sys_BizNavigation VALUES
 (1, -1, '1', '任务管理', NULL, 0, 0, 1, NULL, '<DataClassTreeNodeInfo><Lable>任务管理</Lable></DataClassTreeNodeInfo>'),
 (2, -1, '2', '数据交换', NULL, 0, 0, 2, NULL, '<DataClassTreeNodeInfo><Lable>数据交换</Lable></DataClassTreeNodeInfo>'),
 (3, -1, '3', '查询统计', NULL, 0, 0, 3, NULL, '<DataClassTreeNodeInfo><Lable>查询统计</Lable></DataClassTreeNodeInfo>'),
 (4, -1, '4', '系统管理', NULL, 0, 0, 4, NULL, '<DataClassTreeNodeInfo><Lable>系统管理</Lable></DataClassTreeNodeInfo>'),
 (101, 1, '101', '任务定义', 'GALBERIX.ZHTJ.Lib.Module.Tasks.TaskManage', 0, 0, 1, 'GALBERIX.ZHTJ.Lib.Module.Tasks.TaskManage',
  '<DataClassTreeNodeInfo><Lable>任务定义</Lable><TableName>tbTaskClass</TableName><PrimaryKey>TaskClassID</PrimaryKey><ForeignKey>TaskClassID</ForeignKey>'
  || '<LableNameField>ClassName</LableNameField><DataWinName>GALBERIX.ZHTJ.Lib.Module.Tasks.TaskManage</DataWinName><DataInfo><TableName>tbTaskInfo</TableName><Controls>'
  || '<ControlInfo><ID>1</ID><Lable>新建任务</Lable><LableName>AddTask</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>2</ID><Lable>自定义勾稽关系</Lable><LableName>UserDefRelation</LableName><OrderNr>2</OrderNr></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo>'),
 (37, 1, '37', '需要我填报的任务', 'GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskImport', 0, 0, 2, 'GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskImport',
  '<DataClassTreeNodeInfo><Lable>需要我填报的任务</Lable><DataWinName>GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskImport</DataWinName><DataInfo><Controls>'
  || '<ControlInfo><ID>3</ID><Lable>上传消息</Lable><LableName>btnUploadMsg</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo>'),
 (102, 1, '102', '催办消息', 'GALBERIX.ZHTJ.AppClient.Module.Tasks.MessageListForm', 0, 0, 3, 'GALBERIX.ZHTJ.AppClient.Module.Tasks.MessageListForm',
  '<DataClassTreeNodeInfo><Lable>催办消息</Lable><DataWinName>GALBERIX.ZHTJ.AppClient.Module.Tasks.MessageListForm</DataWinName><DataInfo><Controls>'
  || '<ControlInfo><ID>4</ID><Lable>未读消息</Lable><LableName>ViewUnreadMsg</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>5</ID><Lable>全部消息</Lable><LableName>ViewAllMsg</LableName><OrderNr>2</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>6</ID><Lable>接收消息</Lable><LableName>GetLatestMsg</LableName><OrderNr>3</OrderNr></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo>'),
 (201, 2, '201', '任务导入', 'GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskImOnLine', 0, 0, 1, 'GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskImOnLine',
  '<DataClassTreeNodeInfo><Lable>任务导入</Lable><DataWinName>GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskImOnLine</DataWinName></DataClassTreeNodeInfo>'),
 (202, 2, '202', '任务导出', 'GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskExport', 0, 0, 2, 'GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskExport',
  '<DataClassTreeNodeInfo><Lable>任务导出</Lable><DataWinName>GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskExport</DataWinName><DataInfo><Controls>'
  || '<ControlInfo><ID>7</ID><Lable>上传消息</Lable><LableName>btnUploadMsg</LableName><Message>上传您发送的任务催办消息至网络服务器</Message><OrderNr>1</OrderNr></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo>'),
 (203, 2, '203', '任务导出（数据交换库）', 'GALBERIX.ZHTJ.Lib.Module.Tasks.TaskExport', 0, 0, 3, 'GALBERIX.ZHTJ.Lib.Module.Tasks.TaskExport',
  '<DataClassTreeNodeInfo><Lable>任务导出（数据交换库）</Lable><DataWinName>GALBERIX.ZHTJ.Lib.Module.Tasks.TaskExport</DataWinName></DataClassTreeNodeInfo>'),
 (204, 2, '204', '辅助功能', 'GALBERIX.ZHTJ.Lib.Module.AssistantFunction.AssistantFunctionForm', 0, 0, 4, 'GALBERIX.ZHTJ.Lib.Module.AssistantFunction.AssistantFunctionForm',
  '<DataClassTreeNodeInfo><Lable>辅助功能</Lable><DataWinName>GALBERIX.ZHTJ.Lib.Module.AssistantFunction.AssistantFunctionForm</DataWinName><DataInfo><Controls>'
  || '<ControlInfo><ID>8</ID><Lable>导出空库</Lable><LableName>ExportEmptyAccessDataBase</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>9</ID><Lable>关闭</Lable><LableName>Close</LableName><OrderNr>2</OrderNr><IsBeginGroup>true</IsBeginGroup></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo>'),
 (301, 3, '301', '查询目录', 'GALBERIX.ZHTJ.Lib.Module.TaskQuery.frmQueryDir', 0, 0, 1, 'GALBERIX.ZHTJ.Lib.Module.TaskQuery.frmQueryDir',
  '<DataClassTreeNodeInfo><Lable>查询目录</Lable><TableName>Sys_QueryClass</TableName><PrimaryKey>QueryClassID</PrimaryKey><ForeignKey>QueryClassID</ForeignKey>'
  || '<LableNameField>ClassName</LableNameField><DataWinName>GALBERIX.ZHTJ.Lib.Module.TaskQuery.frmQueryDir</DataWinName><DataInfo><TableName>Sys_QueryDef</TableName><Controls>'
  || '<ControlInfo><ID>10</ID><Lable>设计查询</Lable><LableName>DesignQry</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '</Controls></DataInfo><SynchronizationNavID><int>302</int></SynchronizationNavID></DataClassTreeNodeInfo>'),
 (302, 3, '302', '查询结果', NULL, 0, 0, 2, NULL,
  '<DataClassTreeNodeInfo><Lable>查询结果</Lable><ChildInfo><DataClassTreeNodeInfo><TypeID>DataRecord</TypeID><TableName>Sys_QueryDef</TableName><PrimaryKey>Query_ID</PrimaryKey>'
  || '<LableNameField>Query_NAME</LableNameField><DataWinName>GALBERIX.ZHTJ.Lib.Module.TaskQuery.frmQueryResult</DataWinName><DataInfo><Controls>'
  || '<ControlInfo><ID>11</ID><Lable>执行查询</Lable><LableName>ExcQuery</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>12</ID><Lable>导出结果</Lable><LableName>ExportResult</LableName><OrderNr>2</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>13</ID><Lable>设计查询</Lable><LableName>DesignQry</LableName><OrderNr>3</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>14</ID><Lable>删除查询</Lable><LableName>DelQuery</LableName><OrderNr>4</OrderNr></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo></ChildInfo></DataClassTreeNodeInfo>'),
 (303, 3, '303', '任务统计', NULL, 0, 0, 3, NULL,
  '<DataClassTreeNodeInfo><Lable>任务统计</Lable><ChildInfo><DataClassTreeNodeInfo><TypeID>DataRecord</TypeID><TableName>Sys_ReportDef</TableName><PrimaryKey>REPORT_ID</PrimaryKey>'
  || '<LableNameField>REPORT_NAME</LableNameField><DataWinName>GALBERIX.ZHTJ.Lib.Module.TaskStatistical.TaskStatisticalForm</DataWinName><DataInfo><Controls>'
  || '<ControlInfo><ID>15</ID><Lable>重新统计</Lable><LableName>BtnReGet</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>16</ID><Lable>上一步</Lable><LableName>BtnBefore</LableName><OrderNr>2</OrderNr></ControlInfo>'
  || '<ControlInfo><ID>17</ID><Lable>关闭</Lable><LableName>Close</LableName><OrderNr>3</OrderNr><IsBeginGroup>true</IsBeginGroup></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo></ChildInfo></DataClassTreeNodeInfo>'),
 (304, 3, '304', '统计报表管理', 'GALBERIX.ZHTJ.Lib.Module.TaskStatistical.TaskStatisticalManageForm', 0, 0, 4, 'GALBERIX.ZHTJ.Lib.Module.TaskStatistical.TaskStatisticalManageForm',
  '<DataClassTreeNodeInfo><Lable>统计报表管理</Lable><TableName>Sys_ReportClass</TableName><PrimaryKey>ReportClassID</PrimaryKey><ForeignKey>ReportClassID</ForeignKey>'
  || '<LableNameField>ClassName</LableNameField><DataWinName>GALBERIX.ZHTJ.Lib.Module.TaskStatistical.TaskStatisticalManageForm</DataWinName><DataInfo><TableName>Sys_ReportDef</TableName><Controls>'
  || '<ControlInfo><ID>18</ID><Lable>新建报表</Lable><LableName>AddReport</LableName><OrderNr>1</OrderNr></ControlInfo>'
  || '</Controls></DataInfo></DataClassTreeNodeInfo>'),
 (401, 4, '401', '角色管理', 'RALVAZA.Windows.Module.SysManage.FormRoleManage', 0, 0, 1, 'RALVAZA.Windows.Module.SysManage.FormRoleManage',
  '<DataClassTreeNodeInfo><Lable>角色管理</Lable><TableName>Sys_RoleClass</TableName><PrimaryKey>RoleClassID</PrimaryKey><ForeignKey>RoleClassID</ForeignKey>'
  || '<LableNameField>ClassName</LableNameField><DataWinName>RALVAZA.Windows.Module.SysManage.FormRoleManage</DataWinName><DataInfo><TableName>Sys_UserRoleRelation</TableName></DataInfo></DataClassTreeNodeInfo>'),
 (402, 4, '402', '权限管理', 'RALVAZA.Windows.Module.SysManage.FormPermManage', 0, 0, 2, 'RALVAZA.Windows.Module.SysManage.FormPermManage',
  '<DataClassTreeNodeInfo><Lable>权限管理</Lable><DataWinName>RALVAZA.Windows.Module.SysManage.FormPermManage</DataWinName></DataClassTreeNodeInfo>');

-- 角色“系统管理员”可用全部导航（ObjTypeID 1 = 导航模块，UserTypeID 3 = 角色，PermTypeID 1 = 可用）
INSERT INTO Sys_ObjPerm (OnlyID, ObjectID, ObjTypeID, PermTypeID, PermValue, UserTypeID, UserRoleID)
  SELECT BizNavID, BizNav_GUID, 1, 1, 1, 3, 1 FROM Sys_BizNavigation;

-- 查询与统计报表的分组(查询目录 301、统计报表管理 304 的分组树)
INSERT INTO Sys_QueryClass (QueryClassID, ClassName, ClassDeep, Class1ID, SortNum) VALUES (1, '全部查询', 1, 1, 1);
INSERT INTO Sys_ReportClass (ReportClassID, ClassName, ClassDeep, Class1ID, SortNum) VALUES (1, '统计报表', 1, 1, 1);

-- 统计报表：组织机构名录（Report.ReportMainForm 按 Report_XML 运行；单位 1/100 英寸）。参数“最大级次”(数值)筛选
-- Sys_OrganClass 的级次，不填时列出全部；参数“制表人”(字符串)印在表头；表头“单位”横跨两列、“编号”竖跨两行
INSERT INTO Sys_ReportDef (REPORT_ID, REPORT_NAME, Report_XML, ReportClassID) VALUES (1, '组织机构名录',
  '<Report Name="组织机构名录"><Page PaperName="A4" Width="827" Height="1169" Landscape="0" Left="50" Top="50" Right="50" Bottom="50" SuitPrint="0"/>'
  || '<DataSource><ConnectionString IsSQLServer="0" UserID="" Password="" DataBase="" Server=""/><Data>'
  || '<Table TableType="3" ReportValue="单位" SQL="select OrganClassID, ClassName, ClassDeep from Sys_OrganClass where ClassDeep &lt;= {?最大级次}" OrderFieldName="OrganClassID" Asc="asc"></Table></Data></DataSource>'
  || '<ParamterFileds><Item Name="最大级次" Default="" DataType="3"/><Item Name="制表人" Default="" DataType="2"/></ParamterFileds>'
  || '<Sections><Section Type="Header" Height="110">'
  || '<Cell Left="0" Top="0" Width="600" Height="40" Text="组织机构名录" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1"><Font>宋体,16,Bold</Font></Cell>'
  || '<Cell Left="0" Top="40" Width="600" Height="20" Text="制表人：{?制表人}" CellAlign="16" ForceColor="-16777216" BackColor="-1" IsPrint="1"><Font>宋体,9</Font></Cell>'
  || '<Cell Left="0" Top="60" Width="100" Height="50" Text="编号" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '<Cell Left="100" Top="60" Width="500" Height="25" Text="单位" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '<Cell Left="100" Top="85" Width="350" Height="25" Text="名称" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '<Cell Left="450" Top="85" Width="150" Height="25" Text="级次" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '</Section><Section Type="Detail" DataTable="单位" Height="25">'
  || '<Cell Left="0" Top="0" Width="100" Height="25" Text="[OrganClassID]" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '<Cell Left="100" Top="0" Width="350" Height="25" Text="[ClassName]" CellAlign="16" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '<Cell Left="450" Top="0" Width="150" Height="25" Text="[ClassDeep]" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '</Section><Section Type="Footer" Height="25">'
  || '<Cell Left="0" Top="0" Width="450" Height="25" Text="合计" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '<Cell Left="450" Top="0" Width="150" Height="25" Text="[Count(OrganClassID)]" CellAlign="32" ForceColor="-16777216" BackColor="-1" IsPrint="1" LeftTextBorderStyle="1" TopTextBorderStyle="1" RightTextBorderStyle="1" BottomTextBorderStyle="1" PrintLeftTextBorder="1" PrintTopTextBorder="1" PrintRightTextBorder="1" PrintBottomTextBorder="1"><Font>宋体,10</Font></Cell>'
  || '</Section></Sections></Report>', 1);

------------------------------------------------------------ 示例业务：一张填报表(业务数据表、业务视图、表单)，供任务向导、填报、查询使用；视图的查询连上任务单位报表、任务与表单(查询按它们筛选)
CREATE TABLE tbLandSurvey (FieldPKID INT PRIMARY KEY, FieldFKID INT, AreaA REAL, AreaB REAL, AreaTotal REAL, Memo TEXT);
INSERT INTO Sys_TableClass (TableClassID, ClassName, ClassDeep, Class1ID, SortNum) VALUES (9, '业务数据表', 1, 9, 1);
INSERT INTO Sys_TableDef (TABLE_ID, TABLE_NAME, TABLE_DESC, TableClassID) VALUES (1, 'tbLandSurvey', '土地调查表', 9);
INSERT INTO Sys_TableFieldDef (FIELD_ID, TABLE_ID, FIELD_NAME, FIELD_TYPE, FIELD_LEN, FIELD_PRE, FIELD_PK, FIELD_ISNULL, FIELD_DESC) VALUES
  (1, 1, 'FieldPKID', 'I', 4, 0, 1, 0, '主键'), (2, 1, 'FieldFKID', 'I', 4, 0, 0, 1, '任务单位报表'),
  (3, 1, 'AreaA', 'F', 8, 2, 0, 1, '耕地面积'), (4, 1, 'AreaB', 'F', 8, 2, 0, 1, '林地面积'),
  (5, 1, 'AreaTotal', 'F', 8, 2, 0, 1, '合计面积'), (6, 1, 'Memo', 'A', 200, 0, 0, 1, '备注');
INSERT INTO Sys_BizViewClass (BizViewClassID, ClassName, ClassDeep, Class1ID, SortNum) VALUES (1, '业务视图', 1, 1, 1);
INSERT INTO Sys_BizViewDef (BizView_ID, BizView_NAME, AliasName, SelectSQL, BizViewClassID) VALUES
  (1, 'tbLandSurvey', '土地调查', 'select * from ((((tbLandSurvey INNER JOIN tbTaskOrganFormInfo ON tbLandSurvey.FieldFKID = tbTaskOrganFormInfo.TaskFormStorePKID)'
  || ' INNER JOIN tbTaskOrganInfo ON tbTaskOrganFormInfo.TaskOrganID = tbTaskOrganInfo.TaskOrganID) INNER JOIN tbTaskInfo ON tbTaskOrganInfo.TaskInfoID = tbTaskInfo.TaskInfoID)'
  || ' INNER JOIN tbTaskFormInfo ON tbTaskOrganFormInfo.TaskFormInfoID = tbTaskFormInfo.TaskFormInfoID) INNER JOIN Sys_FormDef ON tbTaskFormInfo.TaskFormID = Sys_FormDef.FORM_ID', 1);
INSERT INTO Sys_BizViewTableDef (BizTable_ID, VIEW_ID, TABLE_ID, BizView_AliasName, BizView_ShowName, UPDATEROLE) VALUES (1, 1, 1, 'tbLandSurvey', '土地调查表', 1);
INSERT INTO Sys_BizViewFieldDef (BizField_ID, BizTable_ID, FIELD_ID, AliasName, ShowName, DataType, isBizKey, isLookup, isVisible, isUpdate, isRequired, SortNum) VALUES
  (1, 1, 1, 'FieldPKID', '主键', 'I', 1, 0, 0, 0, 0, 1), (2, 1, 2, 'FieldFKID', '任务单位报表', 'I', 0, 0, 0, 0, 0, 2), (3, 1, 3, 'AreaA', '耕地面积', 'F', 0, 0, 1, 1, 0, 3),
  (4, 1, 4, 'AreaB', '林地面积', 'F', 0, 0, 1, 1, 0, 4), (5, 1, 5, 'AreaTotal', '合计面积', 'F', 0, 0, 1, 1, 0, 5), (6, 1, 6, 'Memo', '备注', 'A', 0, 0, 1, 1, 0, 6);
INSERT INTO Sys_FormClass (FormClassID, ClassName, ClassDeep, Class1ID, SortNum) VALUES (1, '填报表单', 1, 1, 1);
INSERT INTO Sys_FormDef (FORM_ID, FORM_NAME, BizView_ID, FormClassID, Form_XML) VALUES (1, '土地调查表', 1, 1,
  '<root><Form><Text>土地调查表</Text><Width>480</Width><Height>200</Height>'
  || '<Item Name="Label"><Left>20</Left><Top>20</Top><Width>90</Width><Text>耕地面积</Text></Item><Item Name="TextBox" ID="AreaA"><DataField>AreaA</DataField><Left>120</Left><Top>18</Top><Width>120</Width></Item>'
  || '<Item Name="Label"><Left>20</Left><Top>50</Top><Width>90</Width><Text>林地面积</Text></Item><Item Name="TextBox" ID="AreaB"><DataField>AreaB</DataField><Left>120</Left><Top>48</Top><Width>120</Width></Item>'
  || '<Item Name="Label"><Left>20</Left><Top>80</Top><Width>90</Width><Text>合计面积</Text></Item><Item Name="TextBox" ID="AreaTotal"><DataField>AreaTotal</DataField><Left>120</Left><Top>78</Top><Width>120</Width></Item>'
  || '<Item Name="Label"><Left>20</Left><Top>110</Top><Width>90</Width><Text>备注</Text></Item><Item Name="TextBox" ID="Memo"><DataField>Memo</DataField><Left>120</Left><Top>108</Top><Width>300</Width></Item>'
  || '</Form></root>');
-- 表单的自动计算关系(IsAutoCalculate=1)：填报时合计面积由耕地面积与林地面积算出
INSERT INTO tbFormFieldRelation (RelationNum, RelationName, Message, Expression, ChiExpression, RelationTypeNum, TaskFormID, IsAutoCalculate) VALUES
  (1, '合计面积', '', 'CUR.TBLANDSURVEY.AREATOTAL=CUR.TBLANDSURVEY.AREAA+CUR.TBLANDSURVEY.AREAB', '合计面积=耕地面积+林地面积', 2, 1, 1);
-- 系统字典表的表结构元数据(数据交换与“导出空库”按 Sys_TableDef/Sys_TableFieldDef 建表)
INSERT INTO Sys_TableClass (TableClassID, ClassName, ClassDeep, Class1ID, SortNum) VALUES (2, '系统字典表', 1, 2, 2);
INSERT INTO Sys_TableDef (TABLE_ID, TABLE_NAME, TABLE_DESC, TableClassID) VALUES (2, 'tbStatLevelDic', '机构等级', 2),
  (3, 'tbTaskSendTypeDic', '任务报送方式', 2), (4, 'tbTaskAcceptStatusDic', '任务状态', 2);
INSERT INTO Sys_TableFieldDef (FIELD_ID, TABLE_ID, FIELD_NAME, FIELD_TYPE, FIELD_LEN, FIELD_PRE, FIELD_PK, FIELD_ISNULL, FIELD_DESC) VALUES
  (7, 2, 'StatLevelNum', 'I', 4, 0, 1, 0, '等级'), (8, 2, 'StatLevelName', 'A', 50, 0, 0, 1, '名称'),
  (9, 3, 'SendTypeID', 'I', 4, 0, 1, 0, '报送方式'), (10, 3, 'SendTypeName', 'A', 50, 0, 0, 1, '名称'),
  (11, 4, 'AcceptStatusNum', 'I', 4, 0, 1, 0, '状态'), (12, 4, 'AcceptStatusName', 'A', 50, 0, 0, 1, '名称');


------------------------------------------------------------ 数据交换的表定义（003 数据交换引擎由此取表结构）
-- TableClassID 为表的交换类型：1 系统定义表，2 任务表，3 按版本更新的表（AbstractTable.VerTableType），9 业务数据表（tbLandSurvey）：
-- 服务端收到任务数据包时（AbstracTask.AutoImportTaskData）去掉 8 及以下的表（tbTaskOrganInfo 除外），业务数据表须在 8 以上；
-- 字段类型 A 文本（长度 0 为备注）、I 整数、D 日期，FIELD_PK 1 为主键
INSERT INTO Sys_TableDef VALUES (1001, 'tbTaskInfo', NULL, 2),
  (1002, 'tbTaskOrganInfo', NULL, 2),
  (1003, 'tbTaskOrganFormInfo', NULL, 2),
  (1004, 'tbTaskFormInfo', NULL, 2),
  (1005, 'tbTaskLogInfo', NULL, 2),
  (1006, 'tbVersion', NULL, 1),
  (1007, 'Sys_MaxKey', NULL, 1),
  (1008, 'Sys_OrganClass', NULL, 3),
  (1009, 'tbTaskClass', NULL, 1),
  (1010, 'Sys_TableClass', NULL, 1),
  (1011, 'Sys_TableDef', NULL, 1),
  (1012, 'Sys_TableFieldDef', NULL, 1),
  (1013, 'Sys_BizViewClass', NULL, 1),
  (1014, 'Sys_BizViewDef', NULL, 1),
  (1015, 'Sys_BizViewTableDef', NULL, 1),
  (1016, 'Sys_BizViewFieldDef', NULL, 1),
  (1017, 'Sys_BizViewTableJoinDef', NULL, 1),
  (1018, 'Sys_FormClass', NULL, 1),
  (1019, 'Sys_FormDef', NULL, 1),
  (1020, 'tbFormFieldRelation', NULL, 1),
  (1021, 'tbTableFieldRelation', NULL, 1),
  (1022, 'tbRecordFieldRelation', NULL, 1);
INSERT INTO Sys_TableFieldDef VALUES (1001, 1001, 'TaskInfoID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1002, 1001, 'Title', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1003, 1001, 'TaskClassID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1004, 1001, 'TaskStatusNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1005, 1001, 'SendTypeID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1006, 1001, 'ManageOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1007, 1001, 'Creator', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1008, 1001, 'CreatDatetime', 'D', 0, 0, 0, NULL, 0, 1, NULL),
  (1009, 1001, 'EndDate', 'D', 0, 0, 0, NULL, 0, 1, NULL),
  (1010, 1001, 'IsModified', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1011, 1001, 'StatYear', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1012, 1001, 'StatMonth', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1013, 1001, 'Memo', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1014, 1002, 'TaskOrganID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1015, 1002, 'TaskInfoID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1016, 1002, 'DeclareOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1017, 1002, 'AcceptOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1018, 1002, 'NextAcceptOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1019, 1002, 'AcceptStatusNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1020, 1002, 'OrganName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1021, 1002, 'StatLevel', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1022, 1002, 'AdminAreaNum', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1023, 1002, 'StateName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1024, 1002, 'CityName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1025, 1002, 'CountyName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1026, 1002, 'IsPublic', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1027, 1002, 'HasErr', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1028, 1002, 'ErrMsg', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1029, 1003, 'TaskOrganFormID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1030, 1003, 'TaskOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1031, 1003, 'TaskFormInfoID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1032, 1003, 'TaskFormStorePKID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1033, 1004, 'TaskFormInfoID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1034, 1004, 'TaskInfoID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1035, 1004, 'TaskFormID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1036, 1004, 'IsMultied', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1037, 1004, 'IsPublic', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1038, 1004, 'SortNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1039, 1005, 'TaskLogNum', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1040, 1005, 'TaskOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1041, 1005, 'SaveOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1042, 1005, 'SaveDateTime', 'D', 0, 0, 0, NULL, 0, 1, NULL),
  (1043, 1005, 'Memo', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1044, 1006, 'VersionNum', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1045, 1006, 'TableName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1046, 1006, 'PKValue', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1047, 1006, 'VerNumber', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1048, 1006, 'LastPublishDate', 'D', 0, 0, 0, NULL, 0, 1, NULL),
  (1049, 1007, 'ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1050, 1007, 'TableName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1051, 1007, 'KeyName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1052, 1007, 'MaxKey', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1053, 1007, 'OrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1054, 1008, 'OrganClassID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1055, 1008, 'ClassName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1056, 1008, 'ClassDeep', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1057, 1008, 'Class1ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1058, 1008, 'Class2ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1059, 1008, 'Class3ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1060, 1008, 'Class4ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1061, 1008, 'Class5ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1062, 1008, 'Class6ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1063, 1008, 'IntTarget', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1064, 1008, 'StrTarget', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1065, 1008, 'SortNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1066, 1009, 'TaskClassID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1067, 1009, 'ClassName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1068, 1009, 'Class1ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1069, 1009, 'Class2ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1070, 1009, 'Class3ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1071, 1009, 'Class4ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1072, 1009, 'Class5ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1073, 1009, 'Class6ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1074, 1009, 'ClassDeep', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1075, 1009, 'SortNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1076, 1010, 'TableClassID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1077, 1010, 'ClassName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1078, 1010, 'ClassDeep', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1079, 1010, 'Class1ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1080, 1010, 'Class2ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1081, 1010, 'Class3ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1082, 1010, 'Class4ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1083, 1010, 'Class5ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1084, 1010, 'Class6ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1085, 1010, 'SortNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1086, 1011, 'TABLE_ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1087, 1011, 'TABLE_NAME', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1088, 1011, 'TABLE_DESC', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1089, 1011, 'TableClassID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1090, 1012, 'FIELD_ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1091, 1012, 'TABLE_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1092, 1012, 'FIELD_NAME', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1093, 1012, 'FIELD_TYPE', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1094, 1012, 'FIELD_LEN', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1095, 1012, 'FIELD_PRE', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1096, 1012, 'FIELD_PK', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1097, 1012, 'FIELD_DEFAULT', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1098, 1012, 'FIELD_UNIQUE', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1099, 1012, 'FIELD_ISNULL', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1100, 1012, 'FIELD_DESC', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1101, 1013, 'BizViewClassID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1102, 1013, 'ClassName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1103, 1013, 'ClassDeep', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1104, 1013, 'Class1ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1105, 1013, 'Class2ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1106, 1013, 'Class3ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1107, 1013, 'Class4ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1108, 1013, 'Class5ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1109, 1013, 'Class6ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1110, 1013, 'SortNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1111, 1014, 'BizView_ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1112, 1014, 'BizView_NAME', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1113, 1014, 'AliasName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1114, 1014, 'SelectSQL', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1115, 1014, 'BizViewClassID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1116, 1015, 'BizTable_ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1117, 1015, 'VIEW_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1118, 1015, 'TABLE_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1119, 1015, 'BizView_AliasName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1120, 1015, 'BizView_ShowName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1121, 1015, 'INSERTSQL', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1122, 1015, 'DELETESQL', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1123, 1015, 'UPDATESQL', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1124, 1015, 'SELECTSQL', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1125, 1015, 'UPDATEROLE', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1126, 1016, 'BizField_ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1127, 1016, 'BizTable_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1128, 1016, 'FIELD_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1129, 1016, 'AliasName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1130, 1016, 'ShowName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1131, 1016, 'DataType', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1132, 1016, 'Length', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1133, 1016, 'Prec', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1134, 1016, 'InputLength', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1135, 1016, 'DefaultValue', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1136, 1016, 'isBizKey', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1137, 1016, 'isLookup', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1138, 1016, 'isVisible', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1139, 1016, 'isUpdate', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1140, 1016, 'isPublic', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1141, 1016, 'isRequired', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1142, 1016, 'SortNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1143, 1016, 'LKBizTable_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1144, 1016, 'LKField_Name', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1145, 1016, 'LKValueField_Name', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1146, 1017, 'JOIN_ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1147, 1017, 'BizVIEW_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1148, 1017, 'OrdNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1149, 1017, 'JoinType', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1150, 1017, 'LBizTable_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1151, 1017, 'LBizField_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1152, 1017, 'Operator', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1153, 1017, 'RBizTable_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1154, 1017, 'RBizField_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1155, 1018, 'FormClassID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1156, 1018, 'ClassName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1157, 1018, 'ClassDeep', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1158, 1018, 'Class1ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1159, 1018, 'Class2ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1160, 1018, 'Class3ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1161, 1018, 'Class4ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1162, 1018, 'Class5ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1163, 1018, 'Class6ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1164, 1018, 'SortNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1165, 1019, 'FORM_ID', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1166, 1019, 'FORM_NAME', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1167, 1019, 'Form_Code', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1168, 1019, 'Form_Type', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1169, 1019, 'BizView_ID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1170, 1019, 'FormClassID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1171, 1019, 'Form_XML', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1172, 1019, 'FORM_DESC', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1173, 1019, 'FORM_VERNO', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1174, 1019, 'FORM_CREATORID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1175, 1019, 'FORM_CREATEDATE', 'D', 0, 0, 0, NULL, 0, 1, NULL),
  (1176, 1020, 'RelationNum', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1177, 1020, 'RelationName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1178, 1020, 'Message', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1179, 1020, 'Expression', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1180, 1020, 'ChiExpression', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1181, 1020, 'RelationTypeNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1182, 1020, 'TaskFormID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1183, 1020, 'TaskInfoID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1184, 1020, 'IsAutoCalculate', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1185, 1020, 'ManageOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1186, 1020, 'UserID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1187, 1021, 'RelationNum', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1188, 1021, 'RelationName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1189, 1021, 'Message', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1190, 1021, 'Expression', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1191, 1021, 'ChiExpression', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1192, 1021, 'RelationTypeNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1193, 1021, 'TaskInfoID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1194, 1021, 'ManageOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1195, 1021, 'UserID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1196, 1022, 'RelationNum', 'I', 0, 0, 1, NULL, 0, 1, NULL),
  (1197, 1022, 'RelationName', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1198, 1022, 'Message', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1199, 1022, 'Expression', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1200, 1022, 'ChiExpression', 'A', 0, 0, 0, NULL, 0, 1, NULL),
  (1201, 1022, 'RelationTypeNum', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1202, 1022, 'TaskInfoID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1203, 1022, 'PreTaskInfoID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1204, 1022, 'ManageOrganID', 'I', 0, 0, 0, NULL, 0, 1, NULL),
  (1205, 1022, 'UserID', 'I', 0, 0, 0, NULL, 0, 1, NULL);

-- 权限管理可对机构授权（005 FormPermManage）：对象类型 7 为组织机构分类树，权限为可用、只读
INSERT INTO Sys_ObjTypeDef VALUES (7, '组织机构', 'Sys_OrganClass', 'OrganClassID', 'ClassName', '');
INSERT INTO Sys_TypePermRelation VALUES (7, 1), (7, 3);
