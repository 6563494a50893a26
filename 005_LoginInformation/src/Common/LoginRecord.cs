/*
 * Keeps the saved-login XML file and the login entries of an INI file in step. SaveLogin first
 * calls RemoveUser, which loads, edits and saves the file itself. SaveLogin then loads the file
 * again and appends a new UserInfo element, so the saved user sits after any other entries.
 * SaveAccountLogin writes the INI values and then calls SaveLogin with the same password decision.
 * Both XML methods need the file to exist with a root element, because Load and DocumentElement
 * are used without checks.
 */
using System.Xml;

namespace LoginInformation.Common
{
    /// <summary>
    /// config\user\UserInfoList.xml: the saved logins (UserInfo: UserName, UserPassword,
    /// IsAutoLogin, IsRememberPassword), written by the login panel and the login form.
    /// </summary>
    public static class LoginRecord
    {
        /// <summary>
        /// 通保存登录记录
        /// </summary>
        /// <param name="xmlPath">UserInfoList.xml</param>
        /// <param name="UName">登录名</param>
        /// <param name="pwd">密码</param>
        /// <param name="outoLogin">自动登录</param>
        /// <param name="rememberPassword">记住密码</param>
        public static void SaveLogin(string xmlPath, string UName, string pwd,
            string outoLogin, string rememberPassword)
        {
            //先删除文档中的相同用户名的用户信息
            RemoveUser(xmlPath, UName);
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as a DTD named by
            // the file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            XmlNodeList usernames = xmlDoc.SelectNodes("//UserName");
            //得到根节点
            XmlElement root = xmlDoc.DocumentElement;
            //创建节点
            XmlNode userInfo = xmlDoc.CreateNode(XmlNodeType.Element, "UserInfo", "");
            XmlNode un = xmlDoc.CreateNode(XmlNodeType.Element, "UserName", "");
            XmlNode up = xmlDoc.CreateNode(XmlNodeType.Element, "UserPassword", "");
            XmlNode iAl = xmlDoc.CreateNode(XmlNodeType.Element, "IsAutoLogin", "");
            XmlNode iRp = xmlDoc.CreateNode(XmlNodeType.Element, "IsRememberPassword", "");


            // InnerText stores the values as text, so XML special characters in a name or password
            // are escaped rather than parsed.
            un.InnerText = UName;
            up.InnerText = pwd;
            iAl.InnerText = outoLogin;
            iRp.InnerText = rememberPassword;

            userInfo.AppendChild(un);
            userInfo.AppendChild(up);
            userInfo.AppendChild(iAl);
            userInfo.AppendChild(iRp);


            // Appending to the root puts the new entry last, after any entries of other users.
            root.AppendChild(userInfo);
            xmlDoc.Save(xmlPath);
        }

        /// <summary>
        /// 账号登录的保存：SysConfig.ini 中自动登录所读的各项，以及 UserInfoList.xml。
        /// 不记住密码时密码不保存。
        /// </summary>
        public static void SaveAccountLogin(string sysConfigPath, string xmlPath, string userName, string encryptedPassword,
            string loginType, bool autoLogin, bool rememberPassword)
        {
            // The password is kept when either box is ticked, because auto-login alone also keeps
            // it. For example, autoLogin=false and rememberPassword=false write an empty password
            // to both files.
            string pwd = rememberPassword || autoLogin ? encryptedPassword : string.Empty;
            // Each account login resets the ForgotPassword entry to False.
            INIHelper.Write("ForgotPassword", "Value", "False", sysConfigPath);
            INIHelper.Write("UserName", "Value", userName, sysConfigPath);
            INIHelper.Write("Password", "Value", pwd, sysConfigPath);
            INIHelper.Write("IsAutoLogin", "Value", autoLogin.ToString(), sysConfigPath);
            INIHelper.Write("LoginType", "Value", loginType, sysConfigPath);
            // The remember flag written to the XML is true whenever auto-login is on, matching the
            // password rule above.
            SaveLogin(xmlPath, userName, pwd, autoLogin.ToString(), (rememberPassword || autoLogin).ToString());
        }

        /// <summary>
        /// 通过用户名删除文档里的用户结点信息
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="Uname"></param>
        public static void RemoveUser(string xmlPath, string Uname)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            XmlNodeList nodes = xmlDoc.SelectNodes("//UserName");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    // Equals is an exact, case-sensitive comparison, so "Tom" does not remove
                    // "tom".
                    if (node.InnerText.Equals(Uname))
                    {
                        // The parent of a UserName is its UserInfo element, and that element's
                        // parent is the node it is removed from, so the whole entry goes, not just
                        // the name.
                        node.ParentNode.ParentNode.RemoveChild(node.ParentNode);
                    }
                }
            }
            // The file is saved even when no entry matched.
            xmlDoc.Save(xmlPath);
        }
    }
}
