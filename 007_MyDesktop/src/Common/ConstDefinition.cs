/*
 * Exposes one static 16-byte key array through a read-only property; every caller gets the same
 * array instance.
 */
namespace MyDesktop.Common
{
    public class ConstDefinition
    {
        static byte[] key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public static byte[] Key { get { return key; } }
    }
}
