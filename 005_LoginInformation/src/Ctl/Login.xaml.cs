/*
 * A login form body hosted in a given window, which it closes when a login succeeds or is
 * cancelled. The account path checks both fields, logs in through the Linker singleton, and
 * replaces the typed password with the encrypted one. It then writes the saved-login files before
 * filling the public fields. The gold-tax path reads the device and logs in with its details,
 * writing no files. A caller reads the public fields once the window is closed; after a cancel
 * they still hold their initial values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Common.Model;
using LoginInformation.Common;
using SELVONO.InvoiceSystem.GoldTax;

namespace LoginInformation.Ctl
{
    /// <summary>
    /// 用户登录：账号（或税号）密码登录，或金税盘登录。成功后关闭窗口，登录信息留在
    /// _user、_isGoldenPlateLogin、_isFirstLogin、_loginType 中由登录面板读取。
    /// </summary>
    public partial class Login : UserControl
    {
        Window _win;
        /// <summary>
        /// Both paths are built from the application base directory, so they follow the install
        /// folder and not the working directory.
        /// </summary>
        string sysConfigpath = System.AppDomain.CurrentDomain.BaseDirectory + "config\\sys\\SysConfig.ini";
        string xmlPath = System.AppDomain.CurrentDomain.BaseDirectory + "config\\user\\UserInfoList.xml";
        public User _user = new User();
        public bool _isGoldenPlateLogin;
        public bool _isFirstLogin;
        /// <summary>
        /// Sent unchanged to Linker.Login; this control only ever assigns the empty string, so any
        /// other value has to be set from outside.
        /// </summary>
        public string _loginType = string.Empty;

        public Login(Window win)
        {
            InitializeComponent();
            _win = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtUserName.Focus();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            string userName = txtUserName.Text.Trim();
            // The user name is trimmed but the password is not, so a password of spaces passes
            // this check.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(txtPassword.Password))
            {
                lblMessage.Text = "请输入用户名和密码";
                return;
            }
            // Any non-zero result is treated as failure, and its message comes from the linker's
            // last error.
            if (Linker.Linker.Instance.Login(userName, txtPassword.Password, _loginType, string.Empty) != 0)
            {
                lblMessage.Text = Linker.Linker.Instance.GetLastErrorMessage();
                return;
            }
            User user = Linker.Linker.Instance.GetClientUserInfo();
            // The typed password is replaced by its encrypted form before anything is saved, so
            // neither file receives the typed text.
            user.Password = Linker.Linker.Instance.GetEncryptedPassword(txtPassword.Password);
            user.IstaxCard = 0;
            LoginRecord.SaveAccountLogin(sysConfigpath, xmlPath, userName, user.Password, _loginType,
                chkAutoLogin.IsChecked == true, chkRememberPassword.IsChecked == true);
            _user = user;
            _isGoldenPlateLogin = false;
            _isFirstLogin = false;
            _win.Close();
        }

        private void btnTaxLogin_Click(object sender, RoutedEventArgs e)
        {
            GoldTaxDisk tax = new GoldTaxDisk();
            if (!tax.GetInfo())
            {
                lblMessage.Text = "未检测到金税设备";
                return;
            }
            int result = Linker.Linker.Instance.LoginTax(tax.TaxCode, tax.MachineNO.ToString(), tax.CompanyName,
                tax.RegionZone, tax.OldTaxCode, tax.DiskNO);
            // Both 0 and 100 count as success; 100 also sets _isFirstLogin below.
            if (result != 0 && result != 100)
            {
                lblMessage.Text = Linker.Linker.Instance.GetLastErrorMessage();
                return;
            }
            User user = Linker.Linker.Instance.GetClientUserInfo();
            // The tax path sets no password on the user and leaves both saved-login files
            // untouched.
            user.IstaxCard = 1;
            _user = user;
            _isGoldenPlateLogin = true;
            _isFirstLogin = result == 100;
            _loginType = string.Empty;
            _win.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }
    }
}
