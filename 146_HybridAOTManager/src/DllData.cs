/*
 * Pairs a DLL path with its use count, which GetAotTargetDlls compares against AOTTriggerCount.
 */
namespace HybridAOTManager
{
    internal struct DllData
    {
        internal string DllPath { get; set; }
        internal int UsedCount { get; set; }
        internal DllData(string dllPath, int usedCount)
        {
            DllPath = dllPath;
            UsedCount = usedCount;
        }
    }
}
