/*
 * Stores one key/value pair given at construction into the basic info table through DBControl when
 * executed; the success result of the write is ignored.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataUpdateBasicInfoCommand : CommandBase
    {
        private readonly string targetKey;
        private readonly string targetValue;

        /// <summary>
        /// Key and value are kept as given; null or empty values are passed to the DB call
        /// unchanged.
        /// </summary>
        internal DataUpdateBasicInfoCommand(string key, string value)
        {
            this.targetKey = key;
            this.targetValue = value;
        }

        public override void Execute()
        {
            ArtLog.E("DataUpdateBasicInfoCommand Execute. key : " + this.targetKey + ", value : " + this.targetValue);
            DBControl.Instance.SetBasicInfoValue(this.targetKey, this.targetValue);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataUpdateBasicInfoCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
