namespace VisualController
{
    /// <summary>The visual controller service: the tag its log lines carry (LOG's default tag).</summary>
    static class VCService
    {
        public const string Tag = "VisualController";
    }
}
