// TabControl imports Tizen.TV.FLUX.Utils (FLUX's helper namespace) and uses nothing from it; FLUX
// (120, 044) has no type there, so the namespace is declared here, empty, for the import to
// compile.
namespace Tizen.TV.FLUX.Utils
{
}
