/*
 * Collects result ranges for gamma with a target, RGB, delta E and an optional average. Dump
 * passes the same prefix to every non-null part, so this class adds no per-field tag.
 */
namespace EzcalApp.Models
{
    class ResultInfo
    {
        public MinMaxIntervalTarget Gamma;
        public MinMaxInterval RGB;
        public MinMaxInterval DeltaE;
        public MinMaxInterval Avg;

        public ResultInfo(MinMaxIntervalTarget gamma, MinMaxInterval rgb, MinMaxInterval deltaE, MinMaxInterval avg = null)
        {
            Gamma = gamma; RGB = rgb; DeltaE = deltaE; Avg = avg;
        }

        public void Dump(string prefix = null)
        {
            Gamma?.Dump(prefix);
            RGB?.Dump(prefix);
            DeltaE?.Dump(prefix);
            Avg?.Dump(prefix);
        }
    }
}
