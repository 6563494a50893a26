/*
 * Hosts the password change form for a self-registered user once the control is placed in a
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using LoginInformation;

namespace DRASATRA.Client.Page.Module.SelfRegist
{
    /// <summary>
    /// 自动注册用户的修改密码：即 005 的 UpdataPwd（Linker.ResetPassword），它要关闭所在的窗口，故在加载后建立。
    /// </summary>
    public class ChangePasswordDialogForJSPUser : UserControl
    {
        private string _userName = "";

        public ChangePasswordDialogForJSPUser(string userName)
        {
            _userName = userName;
            this.Loaded += delegate
            {
                // Loaded can fire again when the control is re-added; the check keeps the first
                // form instead of building another.
                if (this.Content == null)
                {
                    this.Content = new UpdataPwd(Window.GetWindow(this), _userName);
                }
            };
        }
    }
}
