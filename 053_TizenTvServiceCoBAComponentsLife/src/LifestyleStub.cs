/*
 * Opens an IPC stub on LifestylePort and has it listen with LifestyleService as the service type.
 * The stub is static, so a later LifestyleStub replaces it. Construction errors are only logged,
 * which can leave stub null, and Dispose tolerates that.
 */
using System;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle 
{
    internal class LifestyleStub : IDisposable
    {
        internal static Stub stub;
        const string Port = "LifestylePort";

        public LifestyleStub()
        {
            FSLogger.Error("Constructor");
            try
            {        
                stub = new Stub(Port);
                stub.Listen(typeof(LifestyleService));
            }
            catch(Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void Dispose()
        {
            FSLogger.Debug("Dispose");
            if(stub != null)
                stub.Dispose();
            stub = null;
        }
    }
}
