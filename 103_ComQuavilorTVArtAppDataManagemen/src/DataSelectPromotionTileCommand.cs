/*
 * Stores the promotion tile check state as the basic info value "EdenViewChecked", written as "Y"
 * when checked and "N" otherwise, and State takes the DB call's result.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataSelectPromotionTileCommand : CommandBase
    {
        private readonly bool isChecked;

        public DataSelectPromotionTileCommand(bool isChecked)
        {
            this.isChecked = isChecked;
        }

        public override void Execute()
        {
            ArtLog.I($"isChecked : {this.isChecked}");
            State = DBControl.Instance.SetBasicInfoValue("EdenViewChecked", this.isChecked ? "Y" : "N");
        }

        public override string ToString()
        {
            return "DataSelectPromotionTileCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
