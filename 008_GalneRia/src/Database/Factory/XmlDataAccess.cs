/*
 * Declares an empty sealed class whose parameterless constructor does nothing and which holds no
 * state.
 */
using System.Xml.XPath;

namespace GalneRia.Database.Factory
{
    public sealed class XmlDataAccess
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XmlDataAccess()
        {

        }
    }
}
