/*
 * Queues a DefaultJsonTestCommand on the data command queue. It passes the optional "default"
 * extra along with a save flag taken from the "save" extra.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace ArtApp.src.Common.Test
{
    class JsonDataTestHandler : TestHandlerBase
    {
        public override void Invoke(ReceivedAppControl arg)
        {
            TestDefaultJson(arg);
        }


        private static void TestDefaultJson(ReceivedAppControl arg)
        {
            string defaultValue = string.Empty;
            string saveValue = string.Empty; ;

            bool isSaveKey = false;

            arg.ExtraData?.TryGet("default", out defaultValue);
            arg.ExtraData?.TryGet("save", out saveValue);

            // Only the exact lowercase text true sets the flag; True, 1 or a missing extra all
            // leave it false.
            if (!string.IsNullOrEmpty(saveValue) && saveValue == "true") // 기기에 저장
            {
                isSaveKey = true;
            }

            // An absent or empty default extra selects the constructor that takes only the save
            // flag; otherwise the text is passed along with the flag.
            if (string.IsNullOrEmpty(defaultValue))
            {
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DefaultJsonTestCommand(isSaveKey));
            }
            else
            {
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DefaultJsonTestCommand(defaultValue, isSaveKey));
            }
        }
    }
}
