namespace Tizen.TV.LCC.LCCPlayer.Interop
{
    // The answers RemoteFunction sends back to the native player, serialized to JSON.

    /// <summary>A rectangle as fractions of the source: left, top, right, bottom.</summary>
    internal class m<TLeft, TTop, TRight, TBottom>
    {
        public m(TLeft left, TTop top, TRight right, TBottom bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public TLeft left { get; }
        public TTop top { get; }
        public TRight right { get; }
        public TBottom bottom { get; }
    }

    /// <summary>The result of an AI filter run (the output file).</summary>
    internal class n<T>
    {
        public n(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }

    /// <summary>Whether a lazy download (or its cancel) succeeded.</summary>
    internal class o<T>
    {
        public o(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }

    /// <summary>A yes/no answer.</summary>
    internal class p<T>
    {
        public p(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }

    /// <summary>A version: major, minor, build, revision.</summary>
    internal class q<TMajor, TMinor, TBuild, TRevision>
    {
        public q(TMajor major, TMinor minor, TBuild build, TRevision revision)
        {
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }

        public TMajor major { get; }
        public TMinor minor { get; }
        public TBuild build { get; }
        public TRevision revision { get; }
    }
}
