/*
 * Edits object permissions: the user picks an object type and an object in the left tree, then a
 * grantee type and a grantee (a user from a grid, or a node from an organisation-class or
 * role-class tree). The permission grid then shows one row per permission type linked to the
 * object type, with column 0 holding 0 or 1 for each stored grant. A click on a tick flips it and
 * calls Save, which rewrites that object's stored rows for that grantee. Whenever either selection
 * changes, the grid is reloaded through ShowObjPermValue, or every tick is zeroed when one side is
 * missing. Each method takes its own connection from WinConnectionPool and disposes it before
 * returning.
 */
namespace RALVAZA.Windows.Module.SysManage
{
	using RALVAZA.Base.DataAccess;
	using RALVAZA.Windows.DataAccess;
	using RALVAZA.Windows.DataTree;
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Data.OleDb;
	using System.Drawing;
	using System.Windows.Forms;

	public class FormPermManage : AbstractDataWindow
	{
		private ToolStrip toolStrip1;
		private Panel panel1;
		private GroupBox groupBox2;
		private ComboBox cmbObjType;
		private SplitContainer splitContainer1;
		private SplitContainer splitContainer2;
		private GroupBox groupBox1;
		private ComboBox cmbUserType;
		private GroupBox groupBox3;
		private DataGridView dgvObjPerm;
		private DataGridViewTextBoxColumn colUserID;
		private DataGridViewTextBoxColumn colUserName;
		/// <summary>
		/// Column 0 of dgvObjPerm, bound to PermValue. It is read-only, so a tick changes only
		/// through dgvObjPerm_CellClick, which writes 0 or 1 and saves at once.
		/// </summary>
		private DataGridViewCheckBoxColumn colSelected;
		private DataGridViewTextBoxColumn colPermTypeID;
		private DataGridViewTextBoxColumn colPermTypeName;
		/// <summary>
		/// Shares its panel with tvUserType. Only one of the two is visible at a time, depending on
		/// the selected user type.
		/// </summary>
		private DataGridView dgvUserInfo;
		private TreeView tvUserType;
		private TreeView tvObjType;
		private ToolStripButton tsbtnClose;
		private ImageList imageList1;
		private IContainer components = null;

		public FormPermManage()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both grantee views start hidden; the user-type handler shows the one that fits once a
		/// type is selected.
		/// </summary>
		private void FormPermManage_Load(object sender, EventArgs e)
		{
			this.tvUserType.Visible = false;
			this.dgvUserInfo.Visible = false;
			Database inst = null;
			try
			{
				inst = WinConnectionPool.getInstance();
				string strSQL = "";
				strSQL = "select UserTypeID,UserTypeName from Sys_UserTypeDef";
				DataSet ds = inst.ExecuteDataset(strSQL);
				this.cmbUserType.DataSource = ds.Tables[0];
				this.cmbUserType.DisplayMember = "UserTypeName";
				this.cmbUserType.ValueMember = "UserTypeID";
				// Selects the user type whose ID is 3, if such a row exists. This raises
				// cmbUserType_SelectedIndexChanged, which builds the role-class tree.
				this.cmbUserType.SelectedValue = 3;
				strSQL = "select ObjTypeID,ObjTypeName from Sys_ObjTypeDef";
				ds = inst.ExecuteDataset(strSQL);
				this.cmbObjType.DataSource = ds.Tables[0];
				this.cmbObjType.DisplayMember = "ObjTypeName";
				this.cmbObjType.ValueMember = "ObjTypeID";
				// When DataSource is assigned, the event it raises sees no ValueMember yet and is
				// skipped by the DataRowView check. The handler is therefore called here to load
				// the first object type's permissions and tree.
				this.cmbObjType_SelectedIndexChanged(sender, e);
			}
			catch (Exception exception)
			{
				throw exception;
			}
			finally
			{
				if (inst != null)
				{
					inst.Dispose();
					inst = null;
				}
			}
		}

		/// <summary>
		/// Switches the grantee view: type 1 lists users in a grid, while types 2 and 3 show a
		/// class tree with no filter. Any other value only clears the ticks.
		/// </summary>
		private void cmbUserType_SelectedIndexChanged(object sender, EventArgs e)
		{
			string userType = this.cmbUserType.SelectedValue.ToString();
			switch (userType)
			{
				case "1":
					this.tvUserType.Visible = false;
					this.dgvUserInfo.Visible = true;
					Database connection = null;
					try
					{
						connection = WinConnectionPool.getInstance();
						string tmpSql = "select UserID,UserName from Sys_UserDef";
						DataSet ds = connection.ExecuteDataset(tmpSql);
						this.dgvUserInfo.DataSource = ds.Tables[0];
					}
					catch (Exception exception)
					{
						throw exception;
					}
					finally
					{
						if (connection != null)
						{
							connection.Dispose();
							connection = null;
						}
					}
					break;

				case "2":
					this.tvUserType.Visible = true;
					this.dgvUserInfo.Visible = false;
					this.MakeTree(this.tvUserType, "Sys_OrganClass", "OrganClassID", "ClassName", "");
					break;

				case "3":
					this.tvUserType.Visible = true;
					this.dgvUserInfo.Visible = false;
					this.MakeTree(this.tvUserType, "Sys_RoleClass", "RoleClassID", "ClassName", "");
					break;
			}
			// The previous grantee's ticks no longer apply, so every bound value in column 0 is
			// reset to 0.
			for (int i = 0; i < this.dgvObjPerm.Rows.Count; i++)
			{
				if (this.dgvObjPerm.Rows[i].Cells[0].Value != null)
				{
					this.dgvObjPerm.Rows[i].Cells[0].Value = 0;
				}
			}
		}

		private void cmbObjType_SelectedIndexChanged(object sender, EventArgs e)
		{
			string err = "";
			string objTypeID = this.cmbObjType.SelectedValue.ToString();
			// While the combo is still being bound, SelectedValue is the row object itself, and
			// its ToString gives this type name. That case is ignored.
			if (objTypeID != "System.Data.DataRowView")
			{
				// Resets the permission grid to all-zero rows for the new type before the object
				// tree is rebuilt.
				this.GetObjPermList(objTypeID);
				Database inst = null;
				try
				{
					inst = WinConnectionPool.getInstance();
					Base.Entity.ObjType objTypeEntity = Base.Utility.ObjTypeManage.CreateObjTypeEntity(inst, objTypeID, out err);
					if (objTypeEntity != null)
					{
						// A tree is built only when the object type names a class table, ID field
						// and name field; otherwise the old tree is cleared.
						if ((objTypeEntity.ClassTableName != "") && (objTypeEntity.IDField != "") && (objTypeEntity.NameField != ""))
						{
							this.MakeTree(this.tvObjType, objTypeEntity.ClassTableName, objTypeEntity.IDField, objTypeEntity.NameField, objTypeEntity.TableFilter);
						}
						else
						{
							this.tvObjType.Nodes.Clear();
						}
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					if (inst != null)
					{
						inst.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Loads the whole class table in one query and builds the tree in memory. The connection
		/// is closed before any node is made, since the DataSet is disconnected.
		/// </summary>
		public void MakeTree(TreeView tv, string TableName, string ClassID, string ClassName, string Filter)
		{
			tv.BeginUpdate();
			tv.Nodes.Clear();
			// Mono keeps the removed node as SelectedNode; nothing is selected in the new tree.
			tv.SelectedNode = null;
			Database inst = WinConnectionPool.getInstance();
			string format = "select * from {0} where {1} order by SortNum";
			string filter = "1=1";
			if (Filter != "")
			{
				filter = Filter;
			}
			int deep = 1;
			// Roots are the rows with ClassDeep 1, or 2 for the table SYS_BIZVIEWCLASS (compared
			// in upper case).
			if (TableName.ToUpper() == "SYS_BIZVIEWCLASS")
			{
				deep = 2;
			}
			DataSet set = null;
			try
			{
				set = inst.ExecuteDataset(string.Format(format, TableName, filter));
			}
			finally
			{
				inst.Dispose();
			}
			foreach (DataRow row in set.Tables[0].Select("ClassDeep=" + deep.ToString()))
			{
				TreeNode node = new TreeNode();
				node.Text = row[ClassName].ToString();
				// Tag keeps the raw ID value from the row. GetObjectID and ShowObjPermValue read
				// it back as text.
				node.Tag = row[ClassID];
				node.ImageIndex = 0;
				node.SelectedImageIndex = 1;
				tv.Nodes.Add(node);
				this.AddNode(node, set, row[ClassID].ToString(), ClassID, ClassName, deep);
			}
			tv.ExpandAll();
			tv.EndUpdate();
		}

		/// <summary>
		/// Finds the children of one class row by filtering the same table, then recurses one level
		/// deeper; recursion stops when the filter matches nothing.
		/// </summary>
		private void AddNode(TreeNode node, DataSet ds, string parentID, string ClassID, string ClassName, int deep)
		{
			DataTable table = ds.Tables[0];
			string[] conditionParts = new string[6];
			conditionParts[0] = "ClassDeep=";
			conditionParts[1] = (deep + 1).ToString();
			conditionParts[2] = " and Class";
			conditionParts[3] = deep.ToString();
			conditionParts[4] = "ID=";
			conditionParts[5] = parentID;
			// The filter expects a column for each ancestor level. For example, deep 1 and parent
			// 7 give "ClassDeep=2 and Class1ID=7", and the next level filters on Class2ID.
			foreach (DataRow row in table.Select(string.Concat(conditionParts)))
			{
				TreeNode childNode = new TreeNode();
				childNode.Text = row[ClassName].ToString();
				childNode.Tag = row[ClassID];
				childNode.ImageIndex = 0;
				childNode.SelectedImageIndex = 1;
				node.Nodes.Add(childNode);
				this.AddNode(childNode, ds, row[ClassID].ToString(), ClassID, ClassName, deep + 1);
			}
		}

		private void GetObjPermList(string ObjPermID)
		{
			// Every permission type linked to the object type comes back with PermValue 0, so the
			// grid lists the choices unticked.
			string strSQL = "SELECT 0 as PermValue,b.PermTypeID,b.PermTypeName FROM Sys_TypePermRelation a,Sys_PermTypeDef b WHERE a.PermTypeID = b.PermTypeID and a.ObjTypeID = {0}";
			Database inst = WinConnectionPool.getInstance();
			try
			{
				DataSet set = inst.ExecuteDataset(string.Format(strSQL, ObjPermID));
				this.dgvObjPerm.DataSource = set.Tables[0];
			}
			catch (Exception exception)
			{
				throw exception;
			}
			finally
			{
				if (inst != null)
				{
					inst.Dispose();
					inst = null;
				}
			}
		}

		private void tsbtnClose_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void Save()
		{
			string str = "insert into Sys_ObjPerm(OnlyID,ObjectID,ObjTypeID,PermTypeID,PermValue,UserTypeID,UserRoleID) values({0},{1},{2},{3},{4},{5},{6})";
			string onlyID = "";
			string objTypeID = "";
			string objectID = "";
			string userTypeID = "";
			string userRoleID = "";
			string permTypeID = "";
			string permValue = "";
			if (this.cmbUserType.SelectedValue == null)
			{
				MessageBox.Show("请选择一个用户类型！", "提示", MessageBoxButtons.OK);
			}
			else
			{
				userTypeID = this.cmbUserType.SelectedValue.ToString();
				switch (userTypeID)
				{
					case "1":
						if (this.dgvUserInfo.SelectedRows.Count == 0)
						{
							MessageBox.Show("请选择一个用户！", "提示", MessageBoxButtons.OK);
							return;
						}
						userRoleID = this.dgvUserInfo.SelectedRows[0].Cells["colUserID"].Value.ToString();
						break;

					case "2":
						if (this.tvUserType.SelectedNode == null)
						{
							MessageBox.Show("请选择一个机构！", "提示", MessageBoxButtons.OK);
							return;
						}
						userRoleID = this.tvUserType.SelectedNode.Tag.ToString();
						break;

					case "3":
						if (this.tvUserType.SelectedNode == null)
						{
							MessageBox.Show("请选择一个角色！", "提示", MessageBoxButtons.OK);
							return;
						}
						userRoleID = this.tvUserType.SelectedNode.Tag.ToString();
						break;
				}
				if (this.cmbObjType.SelectedValue == null)
				{
					MessageBox.Show("请选择一个对象类型！", "提示", MessageBoxButtons.OK);
				}
				else
				{
					objTypeID = this.cmbObjType.SelectedValue.ToString();
					if (this.tvObjType.SelectedNode == null)
					{
						MessageBox.Show("请选择一个对象！", "提示", MessageBoxButtons.OK);
					}
					else
					{
						objectID = this.GetObjectID(this.tvObjType.SelectedNode);
						Database connection = WinConnectionPool.getInstance();
						try
						{
							// The grantee's rows for this object are deleted and the ticked ones
							// re-inserted in one transaction, so the stored set always mirrors the
							// whole grid. Any failure rolls everything back, is reported, and the
							// grid is read back from the stored rows.
							connection.BeginTran();
							string tmpSql = "delete from Sys_ObjPerm where ObjTypeID={0} and ObjectID={1} and UserTypeID={2} and UserRoleID={3}";
							connection.ExecuteNonQuery(string.Format(tmpSql, new object[] { objTypeID, objectID, userTypeID, userRoleID }));
							for (int i = 0; i < this.dgvObjPerm.Rows.Count; i++)
							{
								if (this.dgvObjPerm.Rows[i].Cells[0].Value != null)
								{
									if (this.dgvObjPerm.Rows[i].Cells[0].Value.ToString() == "1")
									{
										onlyID = Base.Utility.Utility.getMaxPKVlaue(connection, "Sys_ObjPerm", "OnlyID", 0);
										permTypeID = this.dgvObjPerm.Rows[i].Cells["colPermTypeID"].Value.ToString();
										permValue = "1";
										tmpSql = string.Format(str, new object[] { onlyID, objectID, objTypeID, permTypeID, permValue, userTypeID, userRoleID });
										connection.ExecuteNonQuery(tmpSql);
									}
								}
							}
							connection.Commit();
						}
						catch (Exception exception)
						{
							connection.Rollback();
							MessageBox.Show(exception.Message, "提示", MessageBoxButtons.OK);
							this.ShowObjPermValue(userRoleID);
						}
						finally
						{
							if (connection != null)
							{
								connection.Dispose();
								connection = null;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Commits any pending edit first so the value read below is current. Row -1 is the header
		/// and is ignored.
		/// </summary>
		private void dgvObjPerm_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			this.dgvObjPerm.CommitEdit(DataGridViewDataErrorContexts.Commit);
			if ((e.ColumnIndex == 0) && (e.RowIndex != -1))
			{
				// A null or 0 value becomes 1, and 1 becomes 0. Either way Save then stores the
				// grid's full current state.
				if ((this.dgvObjPerm.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null) || (this.dgvObjPerm.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() == "0"))
				{
					this.dgvObjPerm.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = 1;
					this.Save();
				}
				else
				{
					this.dgvObjPerm.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = 0;
					this.Save();
				}
			}
		}

		/// <summary>
		/// Covers only cells in column 0 of data rows whose value is 1; other cells use the default
		/// drawing.
		/// </summary>
		private void dgvObjPerm_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// Mono ticks a check box only for a bool value, so a permission stored as 1 gets its
			// tick drawn here.
			if ((e.ColumnIndex == 0) && (e.RowIndex != -1) && (e.Value != null) && (e.Value.ToString() == "1"))
			{
				// Paints background and borders without the cell's own content, then draws a
				// 13-pixel checked box centred in the cell. For a 50×23 cell the box sits at
				// offset (18, 5).
				e.Paint(e.ClipBounds, e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
				CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.CellBounds.X + ((e.CellBounds.Width - 13) / 2), e.CellBounds.Y + ((e.CellBounds.Height - 13) / 2)), System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
				e.Handled = true;
			}
		}

		/// <summary>
		/// For object type 3, the first selection of a leaf whose Tag is still a plain ID expands
		/// it from a config tree. The new Tag then stops the expansion from running again.
		/// </summary>
		private void tvObjType_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (this.cmbObjType.SelectedValue.ToString() == "3")
			{
				if ((e.Node.Nodes.Count == 0) && (e.Node.Tag.GetType() != typeof(DataClassTreeNodeInfo)) && (e.Node.Tag.GetType() != typeof(ControlInfo)))
				{
					this.AddConfigTreeNode(e.Node);
				}
				// Levels 0 and 1 of that tree carry no permissions, so the grid is disabled and
				// nothing is loaded.
				if (e.Node.Level < 2)
				{
					this.dgvObjPerm.Enabled = false;
					return;
				}
			}
			this.dgvObjPerm.Enabled = true;
			string strUserRoleID = "";
			string userType = this.cmbUserType.SelectedValue.ToString();
			// Finds the grantee from the user grid (type 1) or the user tree (types 2 and 3). It
			// loads the stored values for it, or zeroes the ticks when no grantee is selected.
			switch (userType)
			{
				case "1":
					if (this.dgvUserInfo.SelectedRows.Count > 0)
					{
						strUserRoleID = this.dgvUserInfo.SelectedRows[0].Cells["colUserID"].Value.ToString();
						this.ShowObjPermValue(strUserRoleID);
					}
					else
					{
						for (int index = 0; index < this.dgvObjPerm.Rows.Count; index++)
						{
							if (this.dgvObjPerm.Rows[index].Cells[0].Value != null)
							{
								this.dgvObjPerm.Rows[index].Cells[0].Value = 0;
							}
						}
					}
					break;

				case "2":
				case "3":
					if (this.tvUserType.SelectedNode != null)
					{
						strUserRoleID = this.tvUserType.SelectedNode.Tag.ToString();
						this.ShowObjPermValue(strUserRoleID);
					}
					else
					{
						for (int index = 0; index < this.dgvObjPerm.Rows.Count; index++)
						{
							if (this.dgvObjPerm.Rows[index].Cells[0].Value != null)
							{
								this.dgvObjPerm.Rows[index].Cells[0].Value = 0;
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Reloads the grid for the newly selected grantee node, but only once an object is
		/// selected; otherwise the ticks are zeroed.
		/// </summary>
		private void tvUserType_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (this.tvObjType.SelectedNode == null)
			{
				for (int i = 0; i < this.dgvObjPerm.Rows.Count; i++)
				{
					if (this.dgvObjPerm.Rows[i].Cells[0].Value != null)
					{
						this.dgvObjPerm.Rows[i].Cells[0].Value = 0;
					}
				}
			}
			else
			{
				string strUserRoleID = this.tvUserType.SelectedNode.Tag.ToString();
				this.ShowObjPermValue(strUserRoleID);
			}
		}

		/// <summary>
		/// Nodes built from a config tree yield the ID held in their info object, which
		/// FillTreeNodeInfo may have rewritten; table-built nodes yield their Tag as text.
		/// </summary>
		private string GetObjectID(TreeNode node)
		{
			if (node.Tag.GetType() == typeof(DataClassTreeNodeInfo))
			{
				return (node.Tag as DataClassTreeNodeInfo).ID.ToString();
			}
			if (this.tvObjType.SelectedNode.Tag.GetType() == typeof(ControlInfo))
			{
				return (node.Tag as ControlInfo).ID.ToString();
			}
			return node.Tag.ToString();
		}

		/// <summary>
		/// A left join from all permission types of the object type onto the stored rows for this
		/// object and grantee, so each type appears once. A type with no stored row reads as 0.
		/// </summary>
		private void ShowObjPermValue(string strUserRoleID)
		{
			string strSQL = "select isnull(PermValue,0) as PermValue,t1.PermTypeID,PermTypeName from (SELECT b.PermTypeID,b.PermTypeName FROM Sys_TypePermRelation a inner join Sys_PermTypeDef b on a.PermTypeID = b.PermTypeID WHERE a.ObjTypeID = {0}) t1 left outer join (SELECT permtypeid,permvalue FROM Sys_ObjPerm WHERE ObjTypeID = {1} and objectid={2} and usertypeid={3} and userroleid={4}) t2 on t1.permtypeid = t2.permtypeid";
			Database inst = null;
			try
			{
				inst = WinConnectionPool.getInstance();
				string objTypeID = this.cmbObjType.SelectedValue.ToString();
				string objectID = this.GetObjectID(this.tvObjType.SelectedNode);
				string userTypeID = this.cmbUserType.SelectedValue.ToString();
				DataSet ds;
				if (inst.DataBaseType == 1)
				{
					// The object type ID fills both the first and second placeholders.
					ds = inst.ExecuteDataset(string.Format(strSQL, new object[] { objTypeID, objTypeID, objectID, userTypeID, strUserRoleID }));
				}
				else
				{
					// Access (Jet) has no two-argument isnull: IIf reads a missing row as 0. The values
					// are parameters, taken by position.
					string accessSQL = "select IIf(t2.PermValue Is Null,0,t2.PermValue) as PermValue,t1.PermTypeID,t1.PermTypeName from (SELECT b.PermTypeID,b.PermTypeName FROM Sys_TypePermRelation a inner join Sys_PermTypeDef b on a.PermTypeID = b.PermTypeID WHERE a.ObjTypeID = ?) t1 left outer join (SELECT PermTypeID,PermValue FROM Sys_ObjPerm WHERE ObjTypeID = ? and ObjectID = ? and UserTypeID = ? and UserRoleID = ?) t2 on t1.PermTypeID = t2.PermTypeID";
					// Each value goes through int.Parse, so a non-numeric ID throws here.
					// Parameters bind in array order, which must match the order of the ? marks.
					ds = inst.ExecuteDataset(accessSQL, new IDataParameter[] {
						inst.MakeInParam("@ObjTypeID", OleDbType.Integer, 4, int.Parse(objTypeID)), inst.MakeInParam("@PermObjTypeID", OleDbType.Integer, 4, int.Parse(objTypeID)),
						inst.MakeInParam("@ObjectID", OleDbType.Integer, 4, int.Parse(objectID)), inst.MakeInParam("@UserTypeID", OleDbType.Integer, 4, int.Parse(userTypeID)),
						inst.MakeInParam("@UserRoleID", OleDbType.Integer, 4, int.Parse(strUserRoleID)) });
				}
				this.dgvObjPerm.DataSource = ds.Tables[0];
			}
			catch (Exception exception)
			{
				throw exception;
			}
			finally
			{
				if (inst != null)
				{
					inst.Dispose();
					inst = null;
				}
			}
		}

		/// <summary>
		/// Ignores header clicks; a cell click has already made its row the single selected row.
		/// </summary>
		private void dgvUserInfo_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex != -1)
			{
				if (this.tvObjType.SelectedNode == null)
				{
					for (int i = 0; i < this.dgvObjPerm.Rows.Count; i++)
					{
						if (this.dgvObjPerm.Rows[i].Cells[0].Value != null)
						{
							this.dgvObjPerm.Rows[i].Cells[0].Value = 0;
						}
					}
				}
				else
				{
					string strUserRoleID = this.dgvUserInfo.SelectedRows[0].Cells["colUserID"].Value.ToString();
					this.ShowObjPermValue(strUserRoleID);
				}
			}
		}

		/// <summary>
		/// After the base handling, only a button named "close" (in any case) acts here, by closing
		/// the form.
		/// </summary>
		public override void OnFunControlClickEvent(object sender, EventArgs e)
		{
			base.OnFunControlClickEvent(sender, e);
			ToolStripButton button = (ToolStripButton)sender;
			string str = button.Name.ToLower();
			if (str != null)
			{
				if (!(str == "close"))
				{
					return;
				}
				this.tsbtnClose_Click(sender, e);
			}
		}

		/// <summary>
		/// Builds a config tree from the node's numeric Tag. If it produces info, the node's Tag
		/// becomes that info and its children are added.
		/// </summary>
		private void AddConfigTreeNode(TreeNode parentNode)
		{
			GTCommDataTreeCtrl gtcommDataTreeCtrl = new GTCommDataTreeCtrl();
			int id = int.Parse(parentNode.Tag.ToString());
			gtcommDataTreeCtrl.FillTree(id, true);
			if (gtcommDataTreeCtrl.info != null)
			{
				parentNode.Tag = gtcommDataTreeCtrl.info;
				this.FillTreeNodeInfo(parentNode, gtcommDataTreeCtrl.info, 0);
			}
		}

		/// <summary>
		/// Child class nodes are added first, with their controls after them. Each child takes the
		/// parent's BizNavID and a PermID derived from the parent's PermID, its level and its
		/// index.
		/// </summary>
		private void FillTreeNodeInfo(TreeNode parentNode, DataClassTreeNodeInfo nodeInfo, int Level)
		{
			parentNode.Tag = nodeInfo;
			for (int i = 0; i < nodeInfo.ChildInfo.Count; i++)
			{
				nodeInfo.ChildInfo[i].BizNavID = nodeInfo.BizNavID;
				nodeInfo.ChildInfo[i].PermID = TreePerm.GetBizID(nodeInfo.PermID, Level + 1, i);
				TreeNode node = new TreeNode(nodeInfo.ChildInfo[i].Lable);
				this.FillTreeNodeInfo(node, nodeInfo.ChildInfo[i], Level + 1);
				parentNode.Nodes.Add(node);
			}
			foreach (ControlInfo info in nodeInfo.DataInfo.Controls)
			{
				TreeNode controlNode = new TreeNode(info.Lable);
				// The control's ID is overwritten in place with an ID derived from the parent's
				// PermID. GetObjectID later returns this derived value.
				info.ID = TreePerm.GetControlID(nodeInfo.PermID, info.ID);
				controlNode.Tag = info;
				parentNode.Nodes.Add(controlNode);
			}
		}

		private void ShowTreeNodePerm(TreeNode node, DataGridView dgv)
		{
			DataClassTreeNodeInfo tag = node.Tag as DataClassTreeNodeInfo;
			if (tag != null)
			{
				foreach (ControlInfo info in tag.DataInfo.Controls)
				{
					// Row 0 serves as a template, so the grid needs at least one row.
					DataGridViewRow dataGridViewRow = (DataGridViewRow)dgv.Rows[0].Clone();
					dataGridViewRow.Cells[0].Value = false;
					// Joins the two IDs as digits: class 12 and control 5 give the text "125",
					// stored as 125.
					dataGridViewRow.Cells[1].Value = int.Parse(string.Format("{0}{1}", tag.ID, info.ID));
					dataGridViewRow.Cells[2].Value = info.Lable;
					dgv.Rows.Add(dataGridViewRow);
				}
			}
		}

		/// <summary>
		/// Lays out the window: the object tree on the left, and on the right the grantee views
		/// above the permission grid. It also connects the load, combo, tree-select, grid-click and
		/// grid-paint handlers used above.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RALVAZA.Windows.Module.SysManage.FormPermManage));
			this.toolStrip1 = new ToolStrip();
			this.tsbtnClose = new ToolStripButton();
			this.panel1 = new Panel();
			this.splitContainer1 = new SplitContainer();
			this.groupBox2 = new GroupBox();
			this.tvObjType = new TreeView();
			this.imageList1 = new ImageList(this.components);
			this.cmbObjType = new ComboBox();
			this.splitContainer2 = new SplitContainer();
			this.groupBox1 = new GroupBox();
			this.dgvUserInfo = new DataGridView();
			this.colUserID = new DataGridViewTextBoxColumn();
			this.colUserName = new DataGridViewTextBoxColumn();
			this.tvUserType = new TreeView();
			this.cmbUserType = new ComboBox();
			this.groupBox3 = new GroupBox();
			this.dgvObjPerm = new DataGridView();
			this.colSelected = new DataGridViewCheckBoxColumn();
			this.colPermTypeID = new DataGridViewTextBoxColumn();
			this.colPermTypeName = new DataGridViewTextBoxColumn();
			this.toolStrip1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((ISupportInitialize)this.dgvUserInfo).BeginInit();
			this.groupBox3.SuspendLayout();
			((ISupportInitialize)this.dgvObjPerm).BeginInit();
			base.SuspendLayout();
			this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.tsbtnClose });
			this.toolStrip1.Location = new Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new Size(0x2eb, 0x19);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			this.tsbtnClose.Image = (Image)resources.GetObject("tsbtnClose.Image");
			this.tsbtnClose.ImageTransparentColor = Color.Magenta;
			this.tsbtnClose.Name = "tsbtnClose";
			this.tsbtnClose.Size = new Size(0x31, 0x16);
			this.tsbtnClose.Text = "关闭";
			this.tsbtnClose.Click += new EventHandler(this.tsbtnClose_Click);
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Location = new Point(0, 0x19);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(0x2eb, 10);
			this.panel1.TabIndex = 2;
			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.Location = new Point(0, 0x23);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.groupBox2);
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new Size(0x2eb, 0x1eb);
			this.splitContainer1.SplitterDistance = 0xf8;
			this.splitContainer1.TabIndex = 3;
			this.groupBox2.Controls.Add(this.tvObjType);
			this.groupBox2.Controls.Add(this.cmbObjType);
			this.groupBox2.Dock = DockStyle.Fill;
			this.groupBox2.Location = new Point(0, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(0xf8, 0x1eb);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "对象类型";
			this.tvObjType.Dock = DockStyle.Fill;
			this.tvObjType.ImageIndex = 0;
			this.tvObjType.ImageList = this.imageList1;
			this.tvObjType.Location = new Point(3, 0x25);
			this.tvObjType.Name = "tvObjType";
			this.tvObjType.SelectedImageIndex = 0;
			this.tvObjType.Size = new Size(0xf2, 0x1c3);
			this.tvObjType.TabIndex = 2;
			this.tvObjType.AfterSelect += new TreeViewEventHandler(this.tvObjType_AfterSelect);
			this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			this.imageList1.TransparentColor = Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "12.ICO");
			this.imageList1.Images.SetKeyName(1, "11.ICO");
			this.cmbObjType.Dock = DockStyle.Top;
			this.cmbObjType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbObjType.FormattingEnabled = true;
			this.cmbObjType.Location = new Point(3, 0x11);
			this.cmbObjType.Name = "cmbObjType";
			this.cmbObjType.Size = new Size(0xf2, 20);
			this.cmbObjType.TabIndex = 1;
			this.cmbObjType.SelectedIndexChanged += new EventHandler(this.cmbObjType_SelectedIndexChanged);
			this.splitContainer2.Dock = DockStyle.Fill;
			this.splitContainer2.Location = new Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = Orientation.Horizontal;
			this.splitContainer2.Panel1.Controls.Add(this.groupBox1);
			this.splitContainer2.Panel2.Controls.Add(this.groupBox3);
			this.splitContainer2.Size = new Size(0x1f3, 0x1eb);
			this.splitContainer2.SplitterDistance = 0xf5;
			this.splitContainer2.TabIndex = 4;
			this.groupBox1.Controls.Add(this.dgvUserInfo);
			this.groupBox1.Controls.Add(this.tvUserType);
			this.groupBox1.Controls.Add(this.cmbUserType);
			this.groupBox1.Dock = DockStyle.Fill;
			this.groupBox1.Location = new Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(0x1f3, 0xf5);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "用户类型";
			this.dgvUserInfo.AllowUserToAddRows = false;
			this.dgvUserInfo.AllowUserToDeleteRows = false;
			this.dgvUserInfo.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvUserInfo.Columns.AddRange(new DataGridViewColumn[] { this.colUserID, this.colUserName });
			this.dgvUserInfo.Dock = DockStyle.Fill;
			this.dgvUserInfo.Location = new Point(3, 0x25);
			this.dgvUserInfo.MultiSelect = false;
			this.dgvUserInfo.Name = "dgvUserInfo";
			this.dgvUserInfo.ReadOnly = true;
			this.dgvUserInfo.RowHeadersVisible = false;
			this.dgvUserInfo.RowTemplate.Height = 0x17;
			this.dgvUserInfo.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvUserInfo.ShowEditingIcon = false;
			this.dgvUserInfo.Size = new Size(0x1ed, 0xcd);
			this.dgvUserInfo.TabIndex = 9;
			this.dgvUserInfo.Visible = false;
			this.dgvUserInfo.CellClick += new DataGridViewCellEventHandler(this.dgvUserInfo_CellClick);
			this.colUserID.DataPropertyName = "UserID";
			this.colUserID.HeaderText = "用户序号";
			this.colUserID.Name = "colUserID";
			this.colUserID.ReadOnly = true;
			this.colUserID.Visible = false;
			this.colUserID.Width = 20;
			this.colUserName.DataPropertyName = "UserName";
			this.colUserName.HeaderText = "用户名称";
			this.colUserName.Name = "colUserName";
			this.colUserName.ReadOnly = true;
			this.colUserName.Width = 400;
			this.tvUserType.Dock = DockStyle.Fill;
			this.tvUserType.ImageIndex = 0;
			this.tvUserType.ImageList = this.imageList1;
			this.tvUserType.Location = new Point(3, 0x25);
			this.tvUserType.Name = "tvUserType";
			this.tvUserType.SelectedImageIndex = 0;
			this.tvUserType.Size = new Size(0x1ed, 0xcd);
			this.tvUserType.TabIndex = 2;
			this.tvUserType.Visible = false;
			this.tvUserType.AfterSelect += new TreeViewEventHandler(this.tvUserType_AfterSelect);
			this.cmbUserType.Dock = DockStyle.Top;
			this.cmbUserType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbUserType.FormattingEnabled = true;
			this.cmbUserType.Location = new Point(3, 0x11);
			this.cmbUserType.Name = "cmbUserType";
			this.cmbUserType.Size = new Size(0x1ed, 20);
			this.cmbUserType.TabIndex = 1;
			this.cmbUserType.SelectedIndexChanged += new EventHandler(this.cmbUserType_SelectedIndexChanged);
			this.groupBox3.Controls.Add(this.dgvObjPerm);
			this.groupBox3.Dock = DockStyle.Fill;
			this.groupBox3.Location = new Point(0, 0);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(0x1f3, 0xf2);
			this.groupBox3.TabIndex = 5;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "权限列表";
			this.dgvObjPerm.AllowUserToAddRows = false;
			this.dgvObjPerm.AllowUserToDeleteRows = false;
			this.dgvObjPerm.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvObjPerm.Columns.AddRange(new DataGridViewColumn[] { this.colSelected, this.colPermTypeID, this.colPermTypeName });
			this.dgvObjPerm.Dock = DockStyle.Fill;
			this.dgvObjPerm.Location = new Point(3, 0x11);
			this.dgvObjPerm.MultiSelect = false;
			this.dgvObjPerm.Name = "dgvObjPerm";
			this.dgvObjPerm.RowHeadersVisible = false;
			this.dgvObjPerm.RowTemplate.Height = 0x17;
			this.dgvObjPerm.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvObjPerm.ShowEditingIcon = false;
			this.dgvObjPerm.Size = new Size(0x1ed, 0xde);
			this.dgvObjPerm.TabIndex = 4;
			this.dgvObjPerm.CellClick += new DataGridViewCellEventHandler(this.dgvObjPerm_CellClick);
			this.dgvObjPerm.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgvObjPerm_CellPainting);
			this.colSelected.DataPropertyName = "PermValue";
			this.colSelected.HeaderText = "";
			this.colSelected.Name = "colSelected";
			this.colSelected.ReadOnly = true;
			this.colPermTypeID.DataPropertyName = "PermTypeID";
			this.colPermTypeID.HeaderText = "权限类型编号";
			this.colPermTypeID.Name = "colPermTypeID";
			this.colPermTypeID.Visible = false;
			this.colPermTypeName.DataPropertyName = "PermTypeName";
			this.colPermTypeName.HeaderText = "权限类型";
			this.colPermTypeName.Name = "colPermTypeName";
			this.colPermTypeName.Width = 200;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(0x2eb, 0x20e);
			base.Controls.Add(this.splitContainer1);
			base.Controls.Add(this.panel1);
			base.Controls.Add(this.toolStrip1);
			base.FunControlsParent = this.toolStrip1;
			base.Name = "FormPermManage";
			this.Text = "权限管理";
			base.Load += new EventHandler(this.FormPermManage_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((ISupportInitialize)this.dgvUserInfo).EndInit();
			this.groupBox3.ResumeLayout(false);
			((ISupportInitialize)this.dgvObjPerm).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
