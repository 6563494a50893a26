/*
 * Content of one .RFHX registration file; RegCodeClass.ParseRegisterFile fills it from the file
 * name and leaves ValidEndDate empty.
 */
namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 注册码文件 (.RFHX) 的内容
    /// </summary>
    public class RegisterCodeModel
    {
        public string TaxCode { get; set; }
        public int MachineNo { get; set; }
        public string AppCode { get; set; }
        public string ValidEndDate { get; set; }
    }
}
