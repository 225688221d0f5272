/*
 * Posts the list of activated routine IDs to the server, but only while an SSO login is active. It
 * blocks on the request with Wait and logs any exception, which Wait wraps in an
 * AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.IoT.Server;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerPostAmbientRoutineActivationCommand : CommandBase
    {
        readonly List<string> activatedRoutineIDs = null;
        public ServerPostAmbientRoutineActivationCommand(List<string> activatedRoutineIDs)
        {
            // ToList makes a copy, so later changes to the caller's list do not change what is
            // posted. A null list stays null.
            this.activatedRoutineIDs = activatedRoutineIDs?.ToList();
        }

        public override void Execute()
        {
            ArtLog.E?.Invoke("+");

            // With no SSO login the command returns before any request is built, and nothing is
            // sent.
            if (SSOControl.Instance.IsSSOLoginStatus() == false)
            {
                ArtLog.E?.Invoke($"Don't post routine activation because SSO not logged in");
                return;
            }

            try
            {
                Task.Run(async () =>
                {
                    AmbientServerPostRoutineActivation routineActivation = new AmbientServerPostRoutineActivation(activatedRoutineIDs);
                    // The returned bool is not read, so Execute ends the same way whether the post
                    // succeeded or failed.
                    await routineActivation.RequestSyncServerDataAsync(false);
                }).Wait();
            }
            catch (System.Exception ex)
            {
                ArtLog.E?.Invoke(ex.ToString());
            }
            ArtLog.E?.Invoke("-");
        }

        public override string ToString()
        {
            return $"ServerPostAmbientRoutineActivationCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
