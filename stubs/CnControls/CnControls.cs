// Stand-in for the on-screen controls package (namespace CnControls). The scripts only name the
// namespace in a using line (SubMagazineDonate.cs:1); a namespace in a separate assembly needs one type.
namespace CnControls
{
    internal class NamespaceMarker
    {
    }
}
