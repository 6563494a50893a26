using System;
using System.Runtime.InteropServices;

namespace MyDesktop.Common
{
    /// <summary>
    /// Hands a page's document one of the mshtml event delegates as the IDispatch object that
    /// the document calls (its default member) when the event fires.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class HtmlEventHandler
    {
        private readonly Delegate handler;

        public HtmlEventHandler(Delegate handler)
        {
            this.handler = handler;
        }

        [DispId(0)]
        public object Invoke()
        {
            return handler.DynamicInvoke();
        }
    }
}
