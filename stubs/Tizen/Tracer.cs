// Stand-in for the platform's tracer (ttrace): a traced value goes to the log on standard error.
namespace Tizen
{
    public static class Tracer
    {
        public static void TraceValue(string tag, int value) => TraceValue(value, tag);

        public static void TraceValue(int value, string tag)
        {
            Log.Debug("TRACE", tag + " = " + value);
        }

        /// <summary>Marks a point of the given kind (e.g. Start) under the tag.</summary>
        public static void TraceValue(TraceType type, string tag) => TraceValue((int)type, tag);
    }
}
