/*
 * Stores a raw-data payload of the given type in the database and, when a version type name is
 * supplied, records the version as a basic-info value under that name.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataUpdateRawDataAndBasicInfoCommand : CommandBase
    {
        private RawDataType rawDataType;
        private string rawData;
        private string version;
        private string versionType;

        /// <summary>
        /// versionType comes before version in the argument list, so callers must not swap them.
        /// </summary>
        internal DataUpdateRawDataAndBasicInfoCommand(RawDataType rawDataType, string rawData, string versionType, string version)
        {
            this.rawDataType = rawDataType;
            this.rawData = rawData;
            this.version = version;
            this.versionType = versionType;
        }

        public override void Execute()
        {
            ArtLog.D("+");

            DBControl.Instance.SetRawData(rawDataType, rawData);

            // A null or empty versionType skips only the version write; the raw data has already
            // been stored.
            if (!string.IsNullOrEmpty(this.versionType))
            {
                DBControl.Instance.SetBasicInfoValue(this.versionType, this.version);
            }
        }

        public override string ToString()
        {
            return "DataSetRawDataCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
