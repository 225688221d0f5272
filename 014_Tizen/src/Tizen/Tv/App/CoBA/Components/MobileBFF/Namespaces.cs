// LiveTVParameter.cs, FunctionalLayerMBR.cs and MobileBFFLauncher.cs import these CoBA namespaces
// but use none of their types; no part declares them, so they are declared (empty) here for those
// using directives.
namespace Tizen.TV.Service.CoBA.Core.Channel { }
namespace Tizen.TV.Service.CoBA.Core.Manager.Channel { }
namespace Tizen.TV.Service.CoBA.Common.Manager { }
namespace Tizen.TV.Service.CoBA.HdmiManager { }
