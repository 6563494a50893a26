/*
 * Pairs an int category id with its name. Both are plain get/set fields with no validation, so
 * null names and zero ids pass through.
 */
namespace TemplatePlugin.Model
{
    /// <summary>
    /// 对象类别（桌面分类），007 MyDesktop 与 012 共用此一个类
    /// </summary>
    public class DesktopCategory
    {
        private int _categoryid;
        private string _category;

        public int CategoryID
        {
            get { return _categoryid; }
            set { _categoryid = value; }
        }
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }
    }
}
