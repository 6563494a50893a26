/*
 * Exposes a fixed password string through a static, getter-only property.
 */
namespace TicketSelect
{
    public class ConstDefinition
    {
        public static string Password
        {
            get
            {
                return "<PASSWORD_PLACEHOLDER>";
            }
        }
    }
}
