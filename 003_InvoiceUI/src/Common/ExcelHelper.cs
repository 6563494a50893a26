/*
 * Supplies the header line for the code-table export. It has seventeen column titles joined by
 * '|': a parent code, six levels of code and name, then goods name, short name, tax rate and
 * remark.
 */
namespace InvoiceUI.Common
{
    /// <summary>
    /// 编码表导出格式：表头行与列分隔符
    /// </summary>
    internal class ExcelHelper
    {
        private static ExcelHelper instance = new ExcelHelper();
        public static ExcelHelper Instance => instance;

        public string ColumnSeperator => "|";

        public string HeaderRow => string.Join(ColumnSeperator, "上级编码", "一级编码", "一级名称", "二级编码", "二级名称", "三级编码", "三级名称", "四级编码", "四级名称", "五级编码", "五级名称", "六级编码", "六级名称", "商品名称", "简称", "税率", "备注");
    }
}
