// Files of this component import namespaces of the CoBA core and common libraries that no part
// has (they use nothing from them: Core.UI, Core.UI.View, Core.TVService, Core.Focus,
// Core.Interface, Core.Data, Common.Hw, Common.Interface, Common.Adids, Common.Launcher), and
// CompSettingPictureMode imports the members of Core.OutputInterface.OutputInterface, using none.
// They are declared here, empty and internal to this assembly, for the imports to compile.
namespace Tizen.TV.Service.CoBA.Core.UI
{
}

namespace Tizen.TV.Service.CoBA.Core.UI.View
{
}

namespace Tizen.TV.Service.CoBA.Core.TVService
{
}

namespace Tizen.TV.Service.CoBA.Core.Focus
{
}

namespace Tizen.TV.Service.CoBA.Core.Interface
{
}

namespace Tizen.TV.Service.CoBA.Core.Data
{
}

namespace Tizen.TV.Service.CoBA.Common.Hw
{
}

namespace Tizen.TV.Service.CoBA.Common.Interface
{
}

namespace Tizen.TV.Service.CoBA.Common.Adids
{
}

namespace Tizen.TV.Service.CoBA.Common.Launcher
{
}

namespace Tizen.TV.Service.CoBA.Core.OutputInterface
{
    internal static class OutputInterface
    {
    }
}

// 035's CompLiveTVElement imports the core's attribute namespace, using nothing from it.
namespace Tizen.TV.Service.CoBA.Core.Attribute
{
}
