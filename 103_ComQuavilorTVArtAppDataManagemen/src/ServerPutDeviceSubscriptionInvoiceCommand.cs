/*
 * Sends one subscription invoice ID to the server through ServerPutDeviceSubscriptionInvoice and
 * blocks the caller until the request finishes; it does nothing when the China service is
 * supported.
 */
using System;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerPutDeviceSubscriptionInvoiceCommand : CommandBase
    {
        /// <summary>
        /// Set once by the constructor, so a null argument stays null.
        /// </summary>
        private readonly string invoiceID = string.Empty;

        public ServerPutDeviceSubscriptionInvoiceCommand(string invoiceID)
        {
            this.invoiceID = invoiceID;
        }

        public override void Execute()
        {
            ArtLog.E("+");

            if (SystemInfoUtil.IsSupportedArtAppChinaService == true)
            {
                ArtLog.I("return IsSupportedArtAppChinaService true ");
                return;
            }

            try
            {
                // Wait blocks the thread calling Execute until the async request completes; a
                // failure inside the task comes back wrapped in an AggregateException, so the
                // catch below logs that wrapper's message.
                Task.Run(async () =>
                {
                    ArtLog.I("++");
                    ServerPutDeviceSubscriptionInvoice command = new ServerPutDeviceSubscriptionInvoice(invoiceID);
                    await command.RequestSyncServerDataAsync();
                    ArtLog.I("--");
                }).Wait();
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }


            ArtLog.E("-");
        }

        public override string ToString()
        {
            return "thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }


    }
}
