/*
 * Declares three MSHTML document event delegate types as embedded interop type identifiers. Each
 * is matched to the MSHTML type library by the GUID and full type name in its attribute.
 */
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Of the three delegates here, only this one returns a value, a bool.
    /// </summary>
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents_oncontextmenuEventHandler")]
    public delegate bool HTMLDocumentEvents_oncontextmenuEventHandler();
}


namespace mshtml
{
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents_onmousemoveEventHandler")]
    public delegate void HTMLDocumentEvents_onmousemoveEventHandler();
}

namespace mshtml
{
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents_onmouseoutEventHandler")]
    public delegate void HTMLDocumentEvents_onmouseoutEventHandler();
}
