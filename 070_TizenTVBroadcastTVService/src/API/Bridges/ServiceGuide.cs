/*
 * Wraps the remote service-guide interface, reached through a TVServiceAPIConnection. The
 * constructor blocks until the named interface exists. Each call then builds a MarshalHelperProxy
 * holding the return slot, the inputs and the out objects. Run sends the call by both the
 * FunctionCode name and its integer value, and Destroy releases the helper afterwards.
 */
namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    using Tizen.TV.Broadcast.TVService.API.Interface;
    using Tizen.TV.Broadcast.TVService.Types;
    using Tizen.TV.Broadcast.TVService.Core;

    internal class ServiceGuide : TVSDisposable, IServiceGuide
    {
        /// <summary>
        /// The ordinal of each member is sent as the remote function number, and its name is sent
        /// as the function name. Reordering or inserting members changes the numbers, so
        /// GetPresentProgram is 6 only while this order holds.
        /// </summary>
        internal enum FunctionCode
        {
            GetSplitProgramList,
            GetProgramList,
            GetProgramList2,
            GetProgram,
            GetProgram4,
            GetProgram5,
            GetPresentProgram,
            GetGenreList,
            SwapPrograms,
            CheckProgramExists,
            GetBarkerChannel,
            GetSimulcastInfo,
            GetProgramListByGenre,
            CheckServiceInGroup,
            SetEPGDynamicUpdateEventFocusRange,
            GetProgramList4,
            SaveProgramData,
            AddProgramData,
            GetgenreForCurrentService,
            GetServicesInGroups
        }

        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.IServiceGuide";

        internal ServiceGuide(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            // Blocks here, so no call can be issued before the remote interface has been created.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("ServiceGuide -> interface ready");
        }

        public int GetPresentProgram(ulong serviceId, ProgramData program)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            unsafe
            {
                // The address of the local rtn is pushed so that Run can write the remote result
                // into it. The pointer is valid only for the life of this method.
                helper.PushOut(new ValueWrapper(&rtn, typeof(int)));
            }

            helper.PushIn(serviceId);
            helper.PushOut(program);

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetPresentProgram.ToString(), (int)FunctionCode.GetPresentProgram, false))
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                // A failed Run forces -1 whatever was written into rtn.
                rtn = -1;
            }

            helper.Destroy();

            Logger.Info(string.Format("Run(serviceId={0}) returned: rtn={1}", serviceId, rtn));

            return rtn;
        }
    }
}
