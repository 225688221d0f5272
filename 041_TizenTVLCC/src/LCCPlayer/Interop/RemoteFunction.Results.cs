namespace Tizen.TV.LCC.LCCPlayer.Interop
{
    // The answers RemoteFunction sends back to the native player, serialized to JSON.

    /// <summary>A rectangle as fractions of the source: left, top, right, bottom.</summary>
    internal class CropRect<TLeft, TTop, TRight, TBottom>
    {
        public CropRect(TLeft left, TTop top, TRight right, TBottom bottom)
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
    internal class FilterResult<T>
    {
        public FilterResult(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }

    /// <summary>Whether a lazy download (or its cancel) succeeded.</summary>
    internal class DownloadResult<T>
    {
        public DownloadResult(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }

    /// <summary>A yes/no answer.</summary>
    internal class IdCheckResult<T>
    {
        public IdCheckResult(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }

    /// <summary>A version: major, minor, build, revision.</summary>
    internal class VersionResult<TMajor, TMinor, TBuild, TRevision>
    {
        public VersionResult(TMajor major, TMinor minor, TBuild build, TRevision revision)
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
