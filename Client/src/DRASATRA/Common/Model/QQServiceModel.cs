/*
 * Service DTO for one QQ customer-service contact: its type, service name and QQ number.
 */
namespace DRASATRA.Common.Model
{
    /// <summary>
    /// QQ客服 (service DTO)
    /// </summary>
    public class QQServiceModel
    {
        public string Type { get; set; }
        public string CustomerServiceName { get; set; }
        public string QQNumber { get; set; }
    }
}
