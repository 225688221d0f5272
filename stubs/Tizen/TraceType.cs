// Stand-in for the platform's tracer mark kinds (Tizen.TraceType): what a traced value marks.
// Called members only.
namespace Tizen
{
    public enum TraceType
    {
        Start,
    }
}
