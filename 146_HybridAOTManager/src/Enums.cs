namespace HybridAOTManager
{
    enum AOTAction
    {
        Create = 0,
        Remove = 1,
    }

    enum AOTCompilerOption
    {
        FNV = 0,
        R2R = 1,
    }

    enum DLLType
    {
        dll = 0,
        exe = 1,
    }
}
