/*
 * Modal dialog showing one urgent-message row, with summary fields in one read-only box and the
 * message text in another. Its read button writes IsLooked and the current user's ID back to
 * tbTaskMsgInfo and closes with OK only when the update succeeds; closing otherwise returns
 * Cancel.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;

namespace GALBERIX.ZHTJ.AppClient.Module.Tasks
{
    /// <summary>
    /// 催办消息详细信息：显示一条消息对应的任务、单位、状态与消息内容，可标记为已读
    /// </summary>
    public class MessageDetail : Form
    {
        private DataRow m_MsgRow;
        private TextBox txtInfo;
        private TextBox txtMsg;
        private Button btnRead;
        private Button btnClose;

        public MessageDetail(DataRow dr)
        {
            InitializeComponent();
            m_MsgRow = dr;
            // Fields are formatted as stored; DBNull values show as empty text.
            txtInfo.Text = string.Format("任务名称：{0}\r\n截止日期：{1}\r\n当前接收单位：{2}\r\n下一接收单位：{3}\r\n任务状态：{4}\r\n是否已读：{5}",
                dr["TaskTitle"], dr["EndDate"], dr["CurrAcceptOrg"], dr["NextAcceptOrg"], dr["AcceptStatus"], dr["IsLooked"]);
            txtMsg.Text = dr["TaskMsg"].ToString();
        }

        /// <summary>
        /// 将本条消息标记为已读(阅读人为当前用户)
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e)
        {
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                int userID = LoginUser.CreateInstance().UserID;
                // The message number is read as text and parsed, so a non-numeric value throws and
                // is reported by the catch below.
                int msgNum = int.Parse(m_MsgRow["UrgentMsgNum"].ToString());
                // The SQL Server path uses named @ parameters, while the OLE DB path uses
                // positional ? markers, so its parameters must stay in the same order as the
                // markers.
                if (db.lnIsSqlClient)
                    db.ExecuteNonQuery("UPDATE tbTaskMsgInfo SET IsLooked = 1, LookedUser = @LookedUser WHERE UrgentMsgNum = @UrgentMsgNum",
                        new IDataParameter[] { db.MakeInParam("@LookedUser", SqlDbType.Int, 4, userID), db.MakeInParam("@UrgentMsgNum", SqlDbType.Int, 4, msgNum) });
                else
                    db.ExecuteNonQuery("UPDATE tbTaskMsgInfo SET IsLooked = 1, LookedUser = ? WHERE UrgentMsgNum = ?",
                        new IDataParameter[] { db.MakeInParam("LookedUser", OleDbType.Integer, 4, userID), db.MakeInParam("UrgentMsgNum", OleDbType.Integer, 4, msgNum) });
                // On failure DialogResult is not set and the dialog stays open.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("标记失败！原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.txtInfo = new TextBox();
            this.txtMsg = new TextBox();
            this.btnRead = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            this.txtInfo.Location = new System.Drawing.Point(12, 12);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.Size = new System.Drawing.Size(420, 100);
            this.txtMsg.Location = new System.Drawing.Point(12, 120);
            this.txtMsg.Multiline = true;
            this.txtMsg.Name = "txtMsg";
            this.txtMsg.ReadOnly = true;
            this.txtMsg.ScrollBars = ScrollBars.Vertical;
            this.txtMsg.Size = new System.Drawing.Size(420, 130);
            this.btnRead.Location = new System.Drawing.Point(246, 262);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(90, 23);
            this.btnRead.Text = "标记为已读";
            this.btnRead.Click += new EventHandler(this.btnRead_Click);
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(342, 262);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(90, 23);
            this.btnClose.Text = "关闭";
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(444, 297);
            this.Controls.AddRange(new Control[] { this.txtInfo, this.txtMsg, this.btnRead, this.btnClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageDetail";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "催办消息";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
