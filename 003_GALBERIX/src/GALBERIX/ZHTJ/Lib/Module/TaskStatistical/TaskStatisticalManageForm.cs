/*
 * An MDI child form in the class tree framework whose only action opens a new TaskStatisticalForm.
 * The inherited function-button event routes the ADDREPORT button to the add handler. That handler
 * hands this form's tree node, owner control and MDI parent to the new form, shows it maximized
 * and closes this form.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace GALBERIX.ZHTJ.Lib.Module.TaskStatistical
{
    public class TaskStatisticalManageForm : RALVAZA.Windows.Module.ClassTree.FormRoot
    {
        #region 传递参数管理区

        #endregion

        #region 事件定义区

        #endregion

        #region 控件定义区

        #endregion

        #region 窗体级变量定义区

        #endregion

        #region 构造类函数  和   窗体装入事件

        //构造类函数
        public TaskStatisticalManageForm()
        {
            InitializeComponent();
        }
        
        #endregion

        #region 按钮事件处理

        //添加报表
        private void tsbtnAddFile_Click(object sender, EventArgs e)
        {
            // Passes "-1" as the form's argument and copies the context this form received from
            // its host before the new form is shown.
            TaskStatisticalForm td = new TaskStatisticalForm("-1");
            td.m_TreeNode = this.m_TreeNode;
            td.OwnerDataCtrl = this.OwnerDataCtrl;
            td.MdiParent = this.MdiParent;
            td.WindowState = FormWindowState.Maximized;
            td.Show();
            this.Close();
        }

        #endregion

        #region 基于集团树形框的系统  功能按钮事件

        //功能按钮事件处理
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            base.OnFunControlClickEvent(sender, e);
            // The sender must be a ToolStripButton, or the cast throws InvalidCastException. Its
            // name is upper-cased, so a button named AddReport matches in any letter case.
            ToolStripButton ctl = (ToolStripButton)sender;

            switch (ctl.Name.ToUpper())
            {
                case "ADDREPORT":
                    tsbtnAddFile_Click(sender, e);
                    break;
                default:
                    break;
            }

        }

        #endregion

        #region 窗体关闭和资源释放处理区


        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

     
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "TaskStatisticalManageForm";
        }

        #endregion

        #endregion
    }
}
