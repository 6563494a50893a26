namespace InvoiceUI.Resources.WaitingDialog
{
    /// <summary>
    /// 由 WaitingDialog 启动的长时任务；任务完成时调用 dlg.TaskEnd。
    /// </summary>
    public interface ILongTimeTask
    {
        void Start(WaitingDialog dlg);
    }
}
