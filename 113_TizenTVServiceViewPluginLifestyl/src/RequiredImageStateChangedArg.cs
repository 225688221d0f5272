/*
 * Carries a change type, a URI and a local path together as one settable argument for an image
 * state change.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class RequiredImageStateChangedArg
    {
        public RequiredImageStateChangedType type { get; set; }
        public string URI { get; set; }
        public string LocalPath { get; set; }
    }



}
