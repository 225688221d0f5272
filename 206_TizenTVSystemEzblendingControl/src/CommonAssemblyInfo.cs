using System.Reflection;
using System.Runtime.CompilerServices;

// Common Assembly information for Tizen.TV.System.EzblendingControl
[assembly: AssemblyDescription("Tizen.TV.System.EzblendingControl")]
[assembly: AssemblyProduct("Tizen")]
