/*
 * Declares enums for AOT create/remove actions and assembly kinds (dll, exe).
 */
namespace HybridAOTManager
{
    enum AOTAction
    {
        Create = 0,
        Remove = 1,
    }

    // AOTCompilerOption stands twice; the fuller one, beside its use, is built in AOTManager.cs.

    enum DLLType
    {
        dll = 0,
        exe = 1,
    }
}
