// Stand-in for the TV's AI coaching engine (Tizen.TV.Multimedia.Aifw.Api.AiCoaching): whether the
// device supports it comes from the setting `aifw.aicoaching=true` (default: not supported).
using System;
using StubHost;

namespace Tizen.TV.Multimedia.Aifw.Api
{
    public class AiCoaching : IDisposable
    {
        public bool IsSupported() => Host.Setting("aifw.aicoaching", "false") == "true";

        public void Dispose()
        {
        }
    }
}
