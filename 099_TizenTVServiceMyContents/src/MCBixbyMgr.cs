/*
 * Connects voice-assistant action requests to the media player and the app's own event bus.
 * Initialize registers one handler per action name on the Bixby singleton, plus a handler for
 * application-state queries, and OnTerminate clears them and disposes the instance. Each action
 * handler reads its parameters from the event args and, for repeat and shuffle, compares them with
 * the current settings in MPConfigModel. It then raises a command through EventMediator, builds a
 * JSON reply, stores it in e.Response and passes it to CompleteExecutionRequestHandler with the
 * request's key. The shared state is the static Bixby reference and the init flag, so Initialize
 * must run before any request arrives or OnTerminate is called.
 */
using System;
using Tizen.Bixby;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public static class MCBixbyMgr
    {
        /// <summary>
        /// Holds the platform singleton after Initialize; every handler and OnTerminate reach it
        /// without a null check, so it must be set first.
        /// </summary>
        private static Tizen.Bixby.Bixby sBixby = null;
        /// <summary>
        /// Guards Initialize so that repeated calls do not reassign the handler table.
        /// </summary>
        private static bool isBixbyInit = false;

        /// <summary>
        /// Registers the seven action handlers and the state handler once; later calls only write
        /// the log lines.
        /// </summary>
        public static void Initialize()
        {
            MCLogger.E("Bixby Initialize");

            if (isBixbyInit == false)
            {
                MCLogger.E("Bixby Initialize start");

                sBixby = Tizen.Bixby.Bixby.Instance;
                // The indexer is keyed by the action name the assistant sends, and assigning to it
                // replaces any handler already stored under that key.
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetRepeat"] = setRepeat;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetShuffle"] = setShuffle;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackPrevious"] = TrackPrevious;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackNext"] = TrackNext;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.Restart"] = Restart;
                sBixby.ActionExecutionRequestedEventHandler["tvControl.ChangeUSB"] = changeUSB;
                sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = CloseMycontent;
                // The state handler is a single delegate rather than a keyed table, so this
                // assignment replaces any earlier one.
                sBixby.ApplicationStateRequestedEventHandler = stateRequest;

                isBixbyInit = true;
            }

            MCLogger.E("Bixby Initialize end");
        }

        /// <summary>
        /// Reports "SUCCESS" for every state query without looking at the player. The value is both
        /// written to the event args and completed under the request's key.
        /// </summary>
        static void stateRequest(object sender, StateRequestEventArgs e)
        {
            MCLogger.E("Mycontent StateRequest!");
            var applicationState = "SUCCESS";
            e.ApplicationState = applicationState;

            var key = e.AppStateHandlerKey;
            var state = applicationState;

            MCLogger.E(String.Format("Mycontent StateRequest key = [{0}], applicationState = [{1}]", key, state));
            sBixby.CompleteApplicationStateRequestHandler(key, state);

            MCLogger.E("Mycontent StateRequest end ...!");
        }
        /// <summary>
        /// Builds the reply object for repeat and shuffle. For example, makeResponse("SUCCESS",
        /// "d", "s") gives an object whose result_code is "SUCCESS", whose description is "d", and
        /// whose nested user_response object has responseSID "s". It returns the serialized JSON
        /// text.
        /// </summary>
        private static string makeResponse(string result, string description, string response)
        {
            JsonData response_data = new JsonData();
            response_data["result_code"] = result;
            response_data["description"] = description;
            // user_response must exist as its own JsonData object before its responseSID member
            // can be set.
            response_data["user_response"] = new JsonData();
            response_data["user_response"]["responseSID"] = response;

            MCLogger.E("Mycontent Music response: " + response_data.ToString());
            return response_data.ToJson();
        }

        /// <summary>
        /// Maps the "mode" parameter to a repeat command and raises it only when it differs from
        /// the stored RepeatMode. For example, with mode "all" and RepeatMode "one", it triggers
        /// "RepeatAll" and answers with the 29_1 …AlreadySet_N id. With RepeatMode already "all",
        /// it raises no event and answers with the 29_7 …AlreadySet_Y id.
        /// </summary>
        static void setRepeat(object sender, ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent Music SetRepeat!");

            // When the event or its Parameters is null, only the log line runs; no reply is
            // completed for this request.
            if (e == null || e.Parameters == null)
            {
                MCLogger.E("Mycontent Music e == null || e.Parameters == null");
            }
            else
            {
                string mode = e.Parameters.GetItem<string>("mode");
                var playmode = "";
                var description = "";
                var sid = "";

                // A null or empty mode skips every branch, so the reply carries empty description
                // and sid strings.
                if (!string.IsNullOrEmpty(mode))
                {
                    if (mode.Equals("one"))
                    {
                        // The stored RepeatMode uses the same words as the request ("one", "all",
                        // "off"), so a direct string comparison tells whether a change is needed.
                        if (MPConfigModel.GetInstance().RepeatMode != "one")
                        {
                            playmode = "RepeatOne";
                            description = "SUCCESS MediaControl_TV_28_1_RepeatAsongCurretlyPlaying_Function_AlreadySet_N";
                            sid = "MediaControl_TV_28_1_RepeatAsongCurretlyPlaying_Function_AlreadySet_N";
                            MCLogger.E("Mycontent Music SetRepeat playmode: " + playmode);

                            EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                        }
                        else
                        {
                            description = "SUCCESS MediaControl_TV_28_6_RepeatAsongCurretlyPlaying_Function_AlreadySet_Y";
                            sid = "MediaControl_TV_28_6_RepeatAsongCurretlyPlaying_Function_AlreadySet_Y";
                        }
                    }
                    else if (mode.Equals("all"))
                    {
                        if (MPConfigModel.GetInstance().RepeatMode != "all")
                        {
                            playmode = "RepeatAll";
                            description = "SUCCESS MediaControl_TV_29_1_RepeatAll_Function_AlreadySet_N";
                            sid = "MediaControl_TV_29_1_RepeatAll_Function_AlreadySet_N";
                            MCLogger.E("Mycontent Music SetRepeat playmode: " + playmode);

                            EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                        }
                        else
                        {
                            description = "SUCCESS MediaControl_TV_29_7_RepeatAll_Function_AlreadySet_Y";
                            sid = "MediaControl_TV_29_7_RepeatAll_Function_AlreadySet_Y";
                        }
                    }
                    else if (mode.Equals("off"))
                    {
                        if (MPConfigModel.GetInstance().RepeatMode != "off")
                        {
                            playmode = "RepeatOff";
                            description = "SUCCESS MediaControl_TV_30_1_TurnOffRepeatPlay_Function_AlreadySet_N";
                            sid = "MediaControl_TV_30_1_TurnOffRepeatPlay_Function_AlreadySet_N";
                            MCLogger.E("Mycontent Music SetRepeat playmode: " + playmode);

                            EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                        }
                        else
                        {
                            description = "SUCCESS MediaControl_TV_30_8_TurnOffRepeatPlay_Function_AlreadySet_Y";
                            sid = "MediaControl_TV_30_8_TurnOffRepeatPlay_Function_AlreadySet_Y";
                        }
                    }
                    else
                    {
                        MCLogger.E("Mycontent Music SetRepeat not valid!");
                        description = "SUCCESS MediaControl_TV_30_7_TurnOffRepeatPlay_Function_Support_N";
                        sid = "MediaControl_TV_30_7_TurnOffRepeatPlay_Function_Support_N";
                    }
                }

                // result_code is "SUCCESS" on every path, including an unsupported mode; the
                // actual outcome is carried by the description and sid.
                var responseJson = makeResponse("SUCCESS", description, sid);

                e.Response = responseJson;
                // The same JSON is stored in e.Response and handed to the completion call with
                // this request's ActionHandlerKey.
                sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, responseJson);
            }
        }

        /// <summary>
        /// Works like setRepeat, but the parameter is named "toggle" and accepts only "on" or
        /// "off".
        /// </summary>
        static void setShuffle(object sender, ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent Music SetShuffle!");

            if (e == null || e.Parameters == null)
            {
                MCLogger.E("Mycontent Music e == null || e.Parameters == null");
            }
            else
            {

                string mode = e.Parameters.GetItem<string>("toggle");
                var playmode = "";
                var description = "";
                var sid = "";

                if (!string.IsNullOrEmpty(mode))
                {
                    if (mode.Equals("on"))
                    {
                        // ShuffleMode is kept as the text "true" or "false". "on" acts only when
                        // the value is exactly "false", and "off" only when it is exactly "true".
                        // Any other stored value, including null, is answered as already set.
                        if (MPConfigModel.GetInstance().ShuffleMode == "false")
                        {
                            playmode = "ShuffleOn";
                            description = "SUCCESS MediaControl_TV_14_1_TurnOnShuffle_Function_AlreadySet_N";
                            sid = "MediaControl_TV_14_1_TurnOnShuffle_Function_AlreadySet_N";
                            MCLogger.E("Mycontent Music SetShuffle playmode: " + playmode);

                            EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                        }
                        else
                        {
                            description = "SUCCESS MediaControl_TV_14_4_TurnOnShuffle_Function_AlreadySet_Y";
                            sid = "MediaControl_TV_14_4_TurnOnShuffle_Function_AlreadySet_Y";
                        }
                    }
                    else if (mode.Equals("off"))
                    {
                        if (MPConfigModel.GetInstance().ShuffleMode == "true")
                        {
                            playmode = "ShuffleOff";
                            description = "SUCCESS MediaControl_TV_15_5_TurnOffShuffle_Function_AlreadySet_N";
                            sid = "MediaControl_TV_15_5_TurnOffShuffle_Function_AlreadySet_N";
                            MCLogger.E("Mycontent Music SetShuffle playmode: " + playmode);

                            EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                        }
                        else
                        {
                            description = "SUCCESS MediaControl_TV_15_6_TurnOffShuffle_Function_AlreadySet_Y";
                            sid = "MediaControl_TV_15_6_TurnOffShuffle_Function_AlreadySet_Y";
                        }

                    }
                    else
                    {
                        MCLogger.E("Mycontent Music SetShuffle not valid!");
                        description = "SUCCESS MediaControl_TV_15_4_TurnOffShuffle_Function_Support_N";
                        sid = "MediaControl_TV_15_4_TurnOffShuffle_Function_Support_N";
                    }
                }

                var responseJson = makeResponse("SUCCESS", description, sid);
                e.Response = responseJson;
                sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, responseJson);
            }
        }

        /// <summary>
        /// Reads no parameters and never checks the player state; it always raises "PlayNext" on
        /// the same channel used for play modes. The reply holds only result_code, without the
        /// description or responseSID that makeResponse adds.
        /// </summary>
        static void TrackNext(object sender, ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent TrackNext!");

            EventMediator.Trigger("BixbyUpdatePlaymode", "PlayNext");

            JsonData response_data = new JsonData();
            response_data["result_code"] = "SUCCESS";
            MCLogger.E("Mycontent TrackNext response: " + response_data.ToString());

            e.Response = response_data.ToJson();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response_data.ToJson());
        }

        /// <summary>
        /// Like TrackNext, but it raises "PlayPrevious".
        /// </summary>
        static void TrackPrevious(object sender, ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent TrackPrevious!");

            EventMediator.Trigger("BixbyUpdatePlaymode", "PlayPrevious");

            JsonData response_data = new JsonData();
            response_data["result_code"] = "SUCCESS";
            MCLogger.E("Mycontent TrackPrevious response: " + response_data.ToString());

            e.Response = response_data.ToJson();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response_data.ToJson());
        }

        /// <summary>
        /// Like TrackNext, but it raises "Restart", sent through the same "BixbyUpdatePlaymode"
        /// channel.
        /// </summary>
        static void Restart(object sender, ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent Restart!");

            EventMediator.Trigger("BixbyUpdatePlaymode", "Restart");

            JsonData response_data = new JsonData();
            response_data["result_code"] = "SUCCESS";
            MCLogger.E("Mycontent Restart response: " + response_data.ToString());

            e.Response = response_data.ToJson();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response_data.ToJson());
        }

        /// <summary>
        /// Resolves the "uniqueKey" parameter to a USB device record through SourceList and hands
        /// that record to listeners of "BixbyChangeUsb".
        /// </summary>
        static void changeUSB(object sender, ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent changeUSB!");

            if (e == null || e.Parameters == null)
            {
                MCLogger.E("Mycontent Music e == null || e.Parameters == null");
            }
            else
            {
                string key = e.Parameters.GetItem<string>("uniqueKey");

                MCLogger.E("Mycontent changeUSB key = " + key);

                Tizen.TV.Service.SourceList.USBData usbData;
                // The return value of GetUsbData is not read; whatever the lookup writes into
                // usbData is what gets logged and forwarded.
                Tizen.TV.Service.SourceList.SourceList.GetUsbData(key, out usbData);
                MCLogger.E("Mycontent changeUSB devicePath = " + usbData.devicePath + " devicetype = " + usbData.deviceType);
                // The payload is the USBData record itself, not the key, so listeners receive
                // devicePath and deviceType directly.
                EventMediator.Trigger("BixbyChangeUsb", usbData);

                JsonData response_data = new JsonData();
                response_data["result_code"] = "SUCCESS";
                MCLogger.E("Mycontent changeUSB response: " + response_data.ToString());

                e.Response = response_data.ToJson();
                // The reply reports SUCCESS on every path that reaches it, whatever the lookup
                // produced.
                sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response_data.ToJson());
            }
        }

        /// <summary>
        /// Raises "ExitMycontentsProcess" with a null payload, then completes the request with a
        /// bare SUCCESS reply.
        /// </summary>
        static void CloseMycontent(object sender, ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent CloseMycontent!");

            // The event is raised before the reply is built, so the completion call comes after
            // the exit event has been triggered.
            EventMediator.Trigger("ExitMycontentsProcess", null);

            JsonData response_data = new JsonData();
            response_data["result_code"] = "SUCCESS";
            MCLogger.E("Mycontent changeUSB response: " + response_data.ToString());

            e.Response = response_data.ToJson();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response_data.ToJson());
        }

        /// <summary>
        /// Unregisters in the reverse direction of Initialize: it nulls each of the seven action
        /// keys and the state handler, then disposes the singleton. It dereferences sBixby
        /// directly, so it depends on Initialize having run.
        /// </summary>
        public static void OnTerminate()
        {
            MCLogger.E("Bixby  OnTerminate");

            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetRepeat"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetShuffle"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackPrevious"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackNext"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.Restart"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvControl.ChangeUSB"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = null;
            sBixby.ApplicationStateRequestedEventHandler = null;

            // The handler slots are cleared before Dispose, so the instance no longer points at
            // these methods once it is released.
            sBixby.Dispose();
        }
    }
}
