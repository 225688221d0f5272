// Forwards the sign-in service's class to its stand-in in Stubs.
using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(Tizen.TV.Service.Sso.Sso))]
