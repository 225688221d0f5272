// Stand-in for the platform tracer's levels (Tizen.TraceLevel): the value an app traces with
// Tracer.TraceValue to mark a step.
namespace Tizen
{
    public static class TraceLevel
    {
        public const int Debug = 0;
        public const int Info = 1;
        public const int Warning = 2;
        public const int Error = 3;
    }
}
