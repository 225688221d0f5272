/*
 * Handles a mobile routine request. It gathers the routine_id of each entry in the routines array
 * and broadcasts them as a comma-joined ids string, tagged type mobile, in a
 * RoutineActivationUpdated event. It then sends the common response with stat ok to the IoT
 * server. Parsing problems only shorten the ID list; the event and the response are sent either
 * way.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Mobile에서 EnabledRoutine Event가 왔을 경우에 작동 할 Command
    /// </summary> 
    internal class MobileEnabledRoutineCommand : MobileAmbientCommandBase
    {
        /// <summary>
        /// Routine 
        /// </summary>
        private const string Routine = "routines";

        /// <summary>
        /// Routine Id
        /// </summary>
        private const string RoutineId = "routine_id";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="request"></param>
        public MobileEnabledRoutineCommand(string request) : base(request)
        {
        }

        public override void Execute()
        {
            //Routine List Parse
            List<string> resultList = new List<string>();

            // Any parse error is logged and swallowed; IDs gathered before the failure are kept.
            try
            {
                //Request Packet Parse
                //Request Packet : {"request":"set.ambientmode.routine","request_id":"502","routines":[{"routine_id":"LARGE_PHOTO","enable":"true"},{"routine_id":"CURRENT_WEATHER","enable":"true"},{"routine_id":"REAL_TIME_TRANSIT","enable":"false"},{"routine_id":"ENCLOSURE","enable":"true"},{"routine_id":"SMALL_MEDIA","enable":"true"}]}
                JToken routines = JObject.Parse(Request)[Routine];
                // A request without a routines key gives null here, leaving the list empty and ids
                // an empty string.
                if (routines != null)
                {
                    foreach (JToken aToken in routines)
                    {
                        // An entry without routine_id throws here and ends the loop, so later
                        // entries are dropped.
                        var routineId = aToken[RoutineId].ToString();
                        resultList.Add(routineId);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            //Array List String
            string ids = string.Join(",", resultList);
            // For routines LARGE_PHOTO then CURRENT_WEATHER, this logs and sends
            // "LARGE_PHOTO,CURRENT_WEATHER", in request order.
            ArtLog.D("MobileEnabledRoutine, Enabled routines : " + ids);

            //  해당 부분은 Bixby에서 Routine 적용 시점을 알려줌
            DataEventMessage message = new DataEventMessage();
            message.AddItem("ids", ids);
            message.AddItem("type", "mobile");
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.RoutineActivationUpdated, message));

            //Response 공통부 가져오기
            JObject obj = GetCommonResponse(true);
            // stat is ok even when parsing failed.
            obj.Add("stat", "ok");

            //Response Send
            string msg = obj.ToString();
            ArtLog.D("MobileEnabledRoutine : " + msg);
            IoTServerControl.Instance.Send(msg);
        }

        public override string ToString()
        {
            return $"MobileEnabledRoutine, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
