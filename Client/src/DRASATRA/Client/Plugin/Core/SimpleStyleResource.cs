// The plug-in style resources that 007 imports; none of its types is used in the code, so the
// namespace stands empty.
namespace DRASATRA.Client.Plugin.Core.SimpleStyleResource
{
}
