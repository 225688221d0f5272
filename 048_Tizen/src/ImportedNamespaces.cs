// DeviceManager.cs imports Tizen.Utility and ControllerEventArgs.cs imports
// Tizen.TV.SmartThingsPreview.Controller; neither file uses a name from them. Declared here (empty,
// so in this assembly only) so that the imports resolve.
namespace Tizen.Utility
{
}

namespace Tizen.TV.SmartThingsPreview.Controller
{
}
