using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using RALVAZA.Windows.FormDesign.Controls.DesignControl;

namespace RALVAZA.Windows.FormDesign.Module.Editor
{
    /// <summary>
    /// 属性表中编辑控件事件脚本的编辑器：弹出对话框编辑 EventScriptText.ScriptText
    /// </summary>
    public class UIFormScriptEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            EventScriptText script = value as EventScriptText;
            if (script == null)
                return value;
            using (Form frm = new Form())
            {
                frm.Text = "脚本编辑 - " + script.Name + " " + script.Description;
                frm.Size = new System.Drawing.Size(600, 400);
                frm.StartPosition = FormStartPosition.CenterParent;
                TextBox txt = new TextBox();
                txt.Multiline = true;
                txt.ScrollBars = ScrollBars.Both;
                txt.AcceptsTab = true;
                txt.Dock = DockStyle.Fill;
                txt.Text = script.ScriptText;
                Button btnOK = new Button();
                btnOK.Text = "确定";
                btnOK.Dock = DockStyle.Bottom;
                btnOK.DialogResult = DialogResult.OK;
                frm.Controls.Add(txt);
                frm.Controls.Add(btnOK);
                frm.AcceptButton = null;
                if (frm.ShowDialog() == DialogResult.OK && txt.Text != script.ScriptText)
                {
                    script.ScriptText = txt.Text;
                    RALVAZA.Windows.FormDesign.Controller.FormClass.IsEditedDesign = true;
                }
            }
            return script;
        }
    }
}
