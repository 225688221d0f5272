// Stand-ins for platform namespaces the remote's files import but use no class of
// (Tizen.Commercial.Log, Tizen.TV.NUI.Component, Tizen.TV.Log.Module.Core, Tizen.TV.Security.CA.Types).
// They are declared here, in the remote's own assembly, not in stubs/: there they would be seen by
// every part, and a Tizen.TV.Log or Tizen.TV.NUI.Component namespace would hide the Log and
// Component classes that code in the Tizen.TV namespaces names.
namespace Tizen.Commercial.Log
{
}

namespace Tizen.TV.NUI.Component
{
}

namespace Tizen.TV.Log.Module.Core
{
}

namespace Tizen.TV.Security.CA.Types
{
}
