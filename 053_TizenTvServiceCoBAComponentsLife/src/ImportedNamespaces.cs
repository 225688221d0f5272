// Files of these components import namespaces of the CoBA core and common libraries and of the
// lifestyle home that no part has (they use nothing from them). They are declared here, empty,
// for the imports to compile.
namespace Tizen.TV.Service.CoBA.Core.Data
{
}

namespace Tizen.TV.Service.CoBA.Core.Type
{
}

namespace Tizen.TV.Service.CoBA.Logic
{
}

namespace Tizen.TV.Service.CoBA.BPI.TV
{
}

namespace Tizen.TV.Service.CoBA.BPI.DataObject
{
}

namespace Tizen.TV.Service.CoBA.Common.BS
{
}

namespace Tizen.TV.Service.CoBA.Components.Util
{
}

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.State
{
}

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data.Type
{
}

namespace Tizen.TV.Service.LifestyleHome.State
{
}

namespace Tizen.TV.System.Logging
{
}

// The libraries of the art home (the art utility, its texts and sign-in, the CoBA2 data model) and
// the TV's smart-tip and persistent-storage services are imported by some files, which use nothing
// from them; no part declares them.
namespace CoBAArtUtility
{
}

namespace CoBA.Util
{
}

namespace ResourceArt
{
}

namespace TV.Service.CoBA2.BPI.Library.Data.Model
{
}

namespace Tizen.TV.Service.CoBAArt.SSO
{
}

namespace Tizen.TV.Service.Persistent
{
}

namespace Tizen.TV.Service.SmartTip
{
}

namespace Tizen.TV.Service.SmartTip.Command
{
}
