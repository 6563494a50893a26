namespace Linker
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 跑马灯弹窗模型类
    /// 命名空间: Linker
    /// 功能: 管理跑马灯弹窗的配置参数，包括显示状态、延迟时间和页面地址
    /// </summary>
    public class PopupWindowModel
    {
        /// <summary>
        /// 是否显示跑马灯弹窗的私有字段
        /// </summary>
        /// <remarks>
        /// 对应的公共属性定义为<see cref="IsShow"/>
        /// </remarks>
        private bool isShow;

        /// <summary>
        /// 延迟弹窗显示时间的私有字段，单位为秒
        /// </summary>
        /// <remarks>
        /// 对应的公共属性定义为<see cref="DelaySecond"/>
        /// </remarks>
        private int delaySecond;

        /// <summary>
        /// 跑马灯打开的页面地址的私有字段
        /// </summary>
        /// <remarks>
        /// 对应的公共属性定义为<see cref="PageUrl"/>
        /// </remarks>
        private string pageUrl;

        /// <summary>
        /// 获取或设置是否显示跑马灯弹窗
        /// </summary>
        /// <remarks>
        /// 用在<see cref="isShow"/>
        /// </remarks>
        public bool IsShow
        {
            // NoInlining keeps the JIT from inlining this accessor, so each read or write stays a
            // real method call and shows up in stack traces and profilers. The same applies to
            // every accessor below.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 返回弹窗显示状态
                return this.isShow;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // 设置弹窗显示状态
                this.isShow = value;
            }
        }

        /// <summary>
        /// 获取或设置延迟弹窗显示时间
        /// </summary>
        /// <remarks>
        /// 用在<see cref="delaySecond"/>
        /// </remarks>
        public int DelaySecond
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 返回延迟时间（秒）
                return this.delaySecond;
            }

            // No range check is made, so zero and negative values are stored as given. Any
            // clamping has to happen in the code that schedules the popup.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // 设置延迟时间（秒）
                this.delaySecond = value;
            }
        }

        /// <summary>
        /// 获取或设置跑马灯打开的页面地址
        /// </summary>
        /// <remarks>
        /// 用在<see cref="pageUrl"/>
        /// </remarks>
        public string PageUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 返回页面地址
                return this.pageUrl;
            }

            // The address is stored without validation. Null, empty or malformed strings are kept
            // as they are.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // 设置页面地址
                this.pageUrl = value;
            }
        }

        /// <summary>
        /// 初始化PopupWindowModel类的新实例
        /// </summary>
        /// <remarks>
        /// 构造方法不添加任何参数，采用无参数创建实例的方式
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupWindowModel()
        {
            // 初始化为默认值
            this.isShow = false;
            // A default of zero means no wait before the popup, unless the caller sets a value.
            this.delaySecond = 0;
            // A new instance has no page address until one is assigned, so readers must handle
            // null.
            this.pageUrl = null;
        }
    }
}
