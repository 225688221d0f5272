// Files of this component import namespaces of the CoBA core and of the app-control library
// that no part has, and use nothing from them (Core.PicModeManager, Core.CapabilityManager,
// AppCommon.AppControl, Tizen.TV.Common.Locale). They are declared here, empty, for the imports
// to compile.
namespace Tizen.TV.Service.CoBA.Core.PicModeManager
{
}

namespace Tizen.TV.Service.CoBA.Core.CapabilityManager
{
}

namespace AppCommon.AppControl
{
}

namespace Tizen.TV.Common.Locale
{
}
