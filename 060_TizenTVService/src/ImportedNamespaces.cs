// SealOntv.cs imports Tizen.TV.Service.Seal.Internals.Log (the library's own log namespace) and
// SealNetwork.cs/SealNotification.cs import the platform's Tizen.TV.Service.Http; none of the files
// uses a name from either. Declared here (empty, so in this assembly only) so that the imports resolve.
namespace Tizen.TV.Service.Seal.Internals.Log
{
}

namespace Tizen.TV.Service.Http
{
}
