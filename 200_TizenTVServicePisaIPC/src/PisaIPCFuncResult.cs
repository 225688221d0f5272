namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// The answer to a PisaIPCFunc call: whether the call went through (CallFunctionResult sets it)
    /// and the "result" object of the reply, read with the GetParam getters.
    /// </summary>
    public class PisaIPCFuncResult : PisaIPCBase
    {
        private bool Result = false;

        internal void SetResult(bool result)
        {
            Result = result;
        }

        public bool GetResult()
        {
            return Result;
        }
    }
}
