// Accessors of the plug-in's numbered string table. The table itself is not part of the source:
// every lookup returns string.Empty.
namespace PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ
{
    internal static class HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE
    {
        internal static string DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(int id)
        {
            // The id is never read, so different ids give the same empty result and callers cannot
            // tell them apart.
            return string.Empty;
        }
    }
}

namespace TicketSelect
{
    internal sealed class RuntimeInitializer
    {
        /// <summary>
        /// A single instance is created when the type initialises; its Initialize method has an
        /// empty body, so calling it has no effect.
        /// </summary>
        internal static readonly RuntimeInitializer Instance = new RuntimeInitializer();

        internal void Initialize()
        {
        }
    }

    internal sealed class StringResources
    {
        internal static readonly StringResources Instance = new StringResources();

        internal string Get(int id)
        {
            // Get likewise ignores its id.
            return string.Empty;
        }
    }
}

namespace getCN
{
    internal static class GetLable
    {
        internal static string establishLable(int id)
        {
            // establishLable does not read its id either, so a label built from it is empty.
            return string.Empty;
        }
    }
}

namespace EncodedStrings
{
    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return string.Empty;
        }
    }
}
