using System.Windows.Forms;

namespace FormerYearsInvoiceManagement
{
    /// <summary>
    /// 调试模式: asks the user to confirm opening the data in debug mode.
    /// </summary>
    internal class DebugModeForm : Form
    {
        public DebugModeForm(string loginUser)
        {
            Text = "调试模式";
            ConfirmDialog.Build(this, "以调试模式打开 " + loginUser + " 的当年数据？");
        }
    }

    /// <summary>
    /// 旧数据迁移: asks the user to confirm opening the migrated data.
    /// </summary>
    internal class OldDataMigrationForm : Form
    {
        public OldDataMigrationForm(string loginUser)
        {
            Text = "旧数据迁移";
            ConfirmDialog.Build(this, "打开 " + loginUser + " 迁移后的数据？");
        }
    }

    internal static class ConfirmDialog
    {
        /// <summary>
        /// A message with OK and Cancel buttons that close the form with that result.
        /// </summary>
        internal static void Build(Form form, string message)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ClientSize = new System.Drawing.Size(320, 110);
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            Label label = new Label { Text = message, Left = 12, Top = 12, Width = 296, Height = 40 };
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Left = 140, Top = 70 };
            Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Left = 228, Top = 70 };
            form.Controls.Add(label);
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }
    }
}
