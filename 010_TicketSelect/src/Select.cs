/*
 * Describes a plugin to the host through IModule. The constructor fills the backing fields with
 * the plugin's ID, name, version, required client version, manufacturer and its login and maximize
 * flags. Each value is exposed as a read/write property, so the host can read it or replace it
 * after construction. GetPluginWindow is the entry point that turns the host's arguments into the
 * plugin's visible control.
 */
using DRASATRA.Client.Plugin.Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TicketSelect
{
    /// <summary>
    /// 发票明细
    /// </summary>
    public class Select : UserControl, IModule
    {
		private int _PluginID;
	    private string _PluginName;
	    private string _Version;
	    private string _Manufacture;
		private string _NeedMinVersion;
		private bool _NeedLogin = true;
		/// <summary>
		/// Both flags are true in their initializers and are set true again in the constructor, so
		/// they stay true unless a caller uses the setters.
		/// </summary>
		private bool _IsMax = true;// 插件有最大化按钮
        /// <summary>
        /// 获取插件名
        /// </summary>
        public string PluginName
        {
            get { return _PluginName; }
            set { _PluginName = value; }
        }
        /// <summary>
        /// 获取插件ID
        /// </summary>
        public int PluginID
        {
            get { return _PluginID; }
            set { _PluginID = value; }
        }
        /// <summary>
        /// 获取插件版本
        /// </summary>
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
		/// <summary>
        /// 依赖版本
        /// </summary>
        public string NeedMinVersion
        {
            get { return _NeedMinVersion; }
            set { _NeedMinVersion = value; }
        }
        /// <summary>
        /// 获取开发商
        /// </summary>
        public string Manufacture
        {
            get { return _Manufacture; }
            set { _Manufacture = value; }
        }
        /// <summary>
        /// 获取插件是否需要登录使用
        /// </summary>
        public bool NeedLogin
        {
            get { return _NeedLogin; }
            set { _NeedLogin = value; }
        }

        /// <summary>
        /// 获取插件是否有最大化按钮
        /// </summary>
        public bool IsMax
        {
            get { return _IsMax; }
            set { _IsMax = value; }
        }
        /// <summary>
        /// 启动插件
        /// </summary>
        /// <param name="param">参数,由插件自行声明参数含义</param>
        /// <returns>插件的显示界面</returns>
        public UserControl GetPluginWindow(object[] param)
        {
            // Each call builds a new MainWindow and passes the host's param array to it unchanged;
            // this class keeps no reference to the window it returns.
            return new MainWindow(param);
        }

        //插件构造，用于设置插件的描述信息
        public Select()
        {
            _PluginID = 5;
            _PluginName = "发票作废（开发）";
            _Version = "1.0.0";//插件版本号，要填三位，x.x.x
			_NeedMinVersion = "1.0.0";// 所依赖的客户端版本
			_Manufacture = "插件铺";
			_NeedLogin = true;
			_IsMax = true;// 插件有最大化操作按钮
           
       }
    }
}
