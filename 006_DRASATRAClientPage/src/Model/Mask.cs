namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 蒙版信息（MaskUC.maskInfo）
    /// </summary>
    public class Mask
    {
    }
}
