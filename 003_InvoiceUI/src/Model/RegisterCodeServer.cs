namespace InvoiceUI.Model
{
    /// <summary>
    /// Plain data record; dates and times are held as strings and are never parsed here. Integer
    /// flags start at 0 on a new instance. That already reads as not downloaded (isDownloaded) and
    /// correct data (dataSource), while a tag of 0 matches none of its listed editions.
    /// </summary>
    class RegisterCodeServer
    {
        public int id { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 税号
        /// </summary>
        public string taxCode { get; set; }
        /// <summary>
        /// 产品代码(注册码类型)
        /// </summary>
        public string appTypeCode { get; set; }

        /// <summary>
        /// 产品版本号
        /// </summary>
        public string appVer { get; set; }

        /// <summary>
        /// 机器数量(装机)
        /// </summary>
        public int machineNO { get; set; }

        /// <summary>
        /// 注册码版本号
        /// </summary>
        public string registerVersion { get; set; }

        /// <summary>
        /// 最早有效期
        /// </summary>
        public string validStartDate { get; set; }

        /// <summary>
        /// 最晚有效期
        /// </summary>
        public string validEndDate { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }


        /// <summary>
        /// 操作员
        /// </summary>
        public string operatorID { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyTime { get; set; }


        /// <summary>
        /// 对应盘号
        /// </summary>
        public string pinCode { get; set; }
        

        /// <summary>
        /// 注册码或License文件名
        /// </summary>
        public string licenseCode { get; set; }


        /// <summary>
        /// License文件名
        /// </summary>
        public string licenseFileName { get; set; }


        /// <summary>
        /// License文件
        /// </summary>
        public string licenseFile { get; set; }



        /// <summary>
        /// 最后一次下载时间
        /// </summary>
        public string releaseTime { get; set; }

        /// <summary>
        /// 是否允许下载
        /// </summary>
        public int downloadEnabled { get; set; }  

        /// <summary>
        /// 是否已下载（0 未下载  1 下载过）
        /// </summary>
        public int isDownloaded { get; set; }

        /// <summary>
        /// 数据结果（0 正确数据  1 文件未生成 2 未知错误）
        /// </summary>
        public int dataSource { get; set; }


        /// <summary>
        /// 操作时间
        /// </summary>
        public string operationTime { get; set; }

    
        /// <summary>
        /// 标签：1-企业版；2-旗舰版；3-专业版；
        /// </summary>
        public int tag { get; set; }

        /// <summary>
        /// 授权码
        /// </summary>
        public string appCode { get; set; }

        /// <summary>
        /// 授权名称
        /// </summary>
        public string appName { get; set; }
       
    }

}
