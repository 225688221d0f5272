// Namespaces the contents browser's files import without using a name from them: CommonDefines.cs
// imports Tizen.NUI.TV, SealWrapper.cs Tizen.TV.Service.CoBA.BPI.Instantonoff, CBColleciton.cs and
// CBModel.cs Tizen.TV.Service.CoBA.BPIWrapper, CWCategory.cs and DedicatedCategory.cs the
// contents browser's own copy of SAF (Tizen.TV.Service.Flux.SAF.22Y.CB.dll, whose classes 039 builds
// as Tizen.TV.Service.Flux.SAF) with its static SAF class. Declared here (empty, so in this assembly
// only) so that the imports resolve; CBModel.cs's alias SourceListInfo (unused) names
// BPIWrapper.ChannelMgr.Channel.
namespace Tizen.NUI.TV
{
}

namespace Tizen.TV.Service.CoBA.BPI.Instantonoff
{
}

namespace Tizen.TV.Service.CoBA.BPIWrapper
{
    internal class ChannelMgr
    {
        internal class Channel
        {
        }
    }
}

namespace Tizen.TV.Service.Flux.SAF._22Y.CB
{
    internal static class SAF
    {
    }
}
