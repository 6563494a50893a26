/*
 * Lets a user set a new password: the click handler checks length, confirmation match and
 * PassWordHelper's level, then calls ResetPassword on the Linker singleton with an empty second
 * argument. A zero status sets the public result fields and closes the host window passed to the
 * constructor. Any other status shows the last error message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LoginInformation.BLL;
using DRASATRA.Client.Page.Common;

namespace LoginInformation
{
    /// <summary>
    /// UpdataPwd.xaml 的交互逻辑
    /// </summary>
    public partial class UpdataPwd : UserControl
    {

        private string _userName = "";
        /// <summary>
        /// Replaced by the constructor's window, so both success and cancel close the host dialog.
        /// </summary>
        Window _win = new Window();


        UserBll userbll = new UserBll();
        /// <summary>
        /// Caller reads these after the window closes; they stay false and empty unless the reset
        /// returned zero.
        /// </summary>
        public bool isSuccess = false;
        public string _clearTextPassword = "";
        public UpdataPwd(Window win,string userName)
        {
            InitializeComponent();            
            _userName = userName;
            _win = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            pwd.Focus();            
        }

        private void login_Click(object sender, RoutedEventArgs e)
        {
            // A five-character password stops here before the confirmation is checked.
            if (pwd.Password.Length < 6)
            {
                MessageBox.Show("请输入6位以上的密码");
                return;
            }
            if (string.IsNullOrEmpty(pwd2.Password))
            {
                MessageBox.Show("请再次输入密码");
                return;
            }
            if (!pwd2.Password.Equals(pwd.Password))
            {
                MessageBox.Show("两次密码输入不一致");
                return;
            }
            string checkMsg;
            if (PassWordHelper.JudgePasswordLevel(pwd.Password, out checkMsg) != PassWordHelper.PasswordLevel.Safe)
            {
                MessageBox.Show("密码校验未通过,请更换为其它密码!");
                return;
            }
           
            int st = Linker.Linker.Instance.ResetPassword(_userName, "", pwd.Password);
            // Read before the status test so the failure branch can show it.
            string row = Linker.Linker.Instance.GetLastErrorMessage();
            if (st.Equals(0))
            {

                MessageBox.Show("　　您的账户密码已创建成功，请谨记已设置的密码。\r\n    \r\n　　您在以后可使用以下两种方式进行登录：\r\n　　（1）使用金税设备，自动进行登录；\r\n　　（2）金税设备未连接时，您也可以输入税号和密码进行登录。","操作成功",MessageBoxButton.OK);

                isSuccess = true;
                _clearTextPassword = pwd.Password;

                _win.Close();


            }
            else
            {
                MessageBox.Show(row);
            }

        }

        /// <summary>
        /// Cancel closes without touching isSuccess, so it stays false.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }
    }
}
