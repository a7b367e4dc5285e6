/*
 * A combo box whose drop-down is a tree. Opening it shows the hosted TreeView in a popup under the
 * box; clicking a node's label stores that node's Tag text as the value, shows the node's text as
 * the only item, and closes the popup. SelectNode is the shared path for both user clicks and
 * code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVAZA.Windows.Controls
{
    /// <summary>
    /// 下拉为树的组合框：下拉时显示 TreeView，选中节点后显示节点文字，
    /// ValueMember 为所选节点 Tag 的值(未选时为空串)
    /// </summary>
    public class ComboBoxTreeView : ComboBox
    {
        #region 内部成员
        private TreeView m_TreeView = new TreeView();
        private ToolStripControlHost m_TreeHost;
        private ToolStripDropDown m_DropDown = new ToolStripDropDown();
        private string m_Value = "";
        #endregion

        public ComboBoxTreeView()
        {
            m_TreeView.BorderStyle = BorderStyle.None;
            m_TreeView.HideSelection = false;
            m_TreeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(TreeView_NodeMouseClick);
            m_TreeHost = new ToolStripControlHost(m_TreeView);
            m_TreeHost.AutoSize = false;
            m_TreeHost.Margin = Padding.Empty;
            m_TreeHost.ControlAlign = ContentAlignment.TopLeft; // 下拉时才定尺寸：居中会按旧尺寸把树上移出下拉框(Mono)
            m_TreeHost.Padding = Padding.Empty;
            m_DropDown.Padding = Padding.Empty;
            m_DropDown.Items.Add(m_TreeHost);
            // Setting the height to 1 practically hides the combo box's own list, so only the tree
            // popup is seen.
            DropDownHeight = 1;
        }

        #region 属性
        /// <summary>
        /// 下拉的树
        /// </summary>
        public TreeView TreeView
        {
            get { return m_TreeView; }
        }

        /// <summary>
        /// 所选节点的值(节点 Tag)，未选时为空串
        /// </summary>
        public new string ValueMember
        {
            get { return m_Value; }
            // Null is stored as an empty string, so the value is never null.
            set { m_Value = value ?? ""; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 选中一个节点：显示其文字并取其 Tag 为值
        /// </summary>
        public void SelectNode(TreeNode node)
        {
            m_TreeView.SelectedNode = node;
            // A null node, or a node without a Tag, gives an empty value.
            m_Value = node == null || node.Tag == null ? "" : node.Tag.ToString();
            // Items holds at most the chosen node's text at index 0; passing null leaves the box
            // empty.
            Items.Clear();
            if (node != null)
            {
                Items.Add(node.Text);
                SelectedIndex = 0;
            }
        }

        private void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // 点在展开/收起的加减号上时不选
            if (e.Node.Bounds.Contains(e.Location))
            {
                // The popup closes only after a real selection, so a click that misses the node's
                // label keeps the tree open.
                SelectNode(e.Node);
                m_DropDown.Close();
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            // The size is set again on every drop-down, matching the box's current width and 240
            // pixels of height.
            m_TreeHost.Size = new Size(Width, 240);
            m_TreeView.Size = m_TreeHost.Size;
            // The popup opens under the box, aligned with its bottom edge.
            m_DropDown.Show(this, 0, Height);
            m_TreeView.Focus();
        }
        #endregion
    }
}
