namespace GalneRia.Common.Controls
{
    /// <summary>
    /// 消息框的返回结果
    /// </summary>
    public enum MB_RESULT
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
        Continue,
        TryAgain
    }

    /// <summary>
    /// 消息框的按钮组
    /// </summary>
    public enum MB_MODE
    {
        OKCancel,
        YesNo,
        YesNoCancel,
        TryCancelContinue
    }

    /// <summary>
    /// 消息框的图标
    /// </summary>
    public enum MB_ICON
    {
        Information
    }

    /// <summary>
    /// 消息框的位置
    /// </summary>
    public enum MB_POSITION
    {
        CenterInScreen
    }
}
