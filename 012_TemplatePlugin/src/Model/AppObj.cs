using System;

namespace TemplatePlugin.Model
{
    /// <summary>
    /// APP_OBJ 表结果 对应model
    /// </summary>
    public class AppObj
    {
        /// <summary>
        /// 该快捷方式对象的唯一键值。objId+userId 才能最终确定该对象
        /// </summary>
        private string userId;
        /// <summary>
        /// 该快捷方式对象的唯一键值。objId+userId 才能最终确定该对象
        /// </summary>
        private int objId;
        /// <summary>
        /// 快捷方式对象的名称
        /// </summary>
        private string title;
        /// <summary>
        /// 快捷方式对象的说明
        /// </summary>
        private string summary;
        /// <summary>
        /// Type类型 0--URL  1---APP  2----Plugin   3----Document
        /// </summary>
        private int type;
        /// <summary>
        /// 快捷方式对象在注册表中的路径
        /// </summary>
        private string objLink;
        /// <summary>
        /// 快捷方式对象的图标名
        /// </summary>
        private string iconName;
        /// <summary>
        /// 打开该快捷方时，所传递的参数
        /// </summary>
        private string parameters;
        /// <summary>
        /// 插件dll、exe的名称 5.0新增  一个服务里面支持多个增值插件
        /// </summary>
        private string dLLFileName;
        /// <summary>
        /// 快捷方式对象在第二级列表里显示的位置序号
        /// </summary>
        private int labelIndex;
        /// <summary>
        /// 调起该窗口时，是否最大化
        /// </summary>
        private int isMax;
        /// <summary>
        /// 对应快捷方式的下载地址 5.0新增
        /// </summary>
        private string downloadAddress;
        /// <summary>
        /// 对应快捷方式权限字符串。含有分隔符(三段)。0:未授权 ，1:授权
        /// </summary>
        private string authority;
        /// <summary>
        /// 0:有权限  非0:没;级  越大权限越低 5.0新增
        /// </summary>
        private int level;
        /// <summary>
        /// 关联的增值类型id
        /// </summary>
        private int commodityId;
        /// <summary>
        /// 物料Id
        /// </summary>
        private int _fk_material;
        /// <summary>
        /// 是否付费植入式应用 付费 非付费
        /// </summary>
        private int isBuy;
        /// <summary>
        /// 插件版本号
        /// </summary>
        private string pluginVersion;
        /// <summary>
        /// 本地插件版本号
        /// </summary>
        private string localPluginVersion;
        //MinVersion
        private string clientMinVersion;

        /// <summary>
        /// Property names must match APP_OBJ column names, because ReflectionClass fills them by
        /// name. Updates always filter on UserId together with ObjId.
        /// </summary>
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }
        public int ObjId
        {
            get { return objId; }
            set { objId = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public string Summary
        {
            get { return summary; }
            set { summary = value; }
        }
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// UpdateLocalPluginVersionByObjLink matches on this value across all users.
        /// </summary>
        public string ObjLink
        {
            get { return objLink; }
            set { objLink = value; }
        }
        public string IconName
        {
            get { return iconName; }
            set { iconName = value; }
        }
        public string Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }
        public string DLLFileName
        {
            get { return dLLFileName; }
            set { dLLFileName = value; }
        }
        public int LabelIndex
        {
            get { return labelIndex; }
            set { labelIndex = value; }
        }
        public int IsMax
        {
            get { return isMax; }
            set { isMax = value; }
        }
        public string DownloadAddress
        {
            get { return downloadAddress; }
            set { downloadAddress = value; }
        }
        /// <summary>
        /// UpdateSaaSAppAuthority overwrites this value for every shortcut of a material.
        /// </summary>
        public string Authority
        {
            get { return authority; }
            set { authority = value; }
        }
        /// <summary>
        /// UpdateAppObjLevel sets this to 0.
        /// </summary>
        public int Level
        {
            get { return level; }
            set { level = value; }
        }
        /// <summary>
        /// UpdateAppObjCommodityId rewrites this per objId. GetAppObjList joins on it to read
        /// IsBuy. The service's app object names it FK_Commodity.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("FK_Commodity")]
        public int CommodityId
        {
            get { return commodityId; }
            set { commodityId = value; }
        }
        /// <summary>
        /// The lowercase name matches the fk_material column, which UpdateSaaSAppAuthority filters
        /// on.
        /// </summary>
        public int fk_material
        {
            get { return _fk_material; }
            set { _fk_material = value; }
        }
        /// <summary>
        /// This is not an APP_OBJ column. GetAppObjList fills it from Commodity.isBuy and leaves it
        /// 0 when there is no match.
        /// </summary>
        public int IsBuy
        {
            get { return isBuy; }
            set { isBuy = value; }
        }
        public string PluginVersion
        {
            get { return pluginVersion; }
            set { pluginVersion = value; }
        }
        /// <summary>
        /// Updated by objLink or by DLLFileName, in both cases across all users.
        /// </summary>
        public string LocalPluginVersion
        {
            get { return localPluginVersion; }
            set { localPluginVersion = value; }
        }
        public string ClientMinVersion
        {
            get { return clientMinVersion; }
            set { clientMinVersion = value; }
        }
        
             

    }
}
