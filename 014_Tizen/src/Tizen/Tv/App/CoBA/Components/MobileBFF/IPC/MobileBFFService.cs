/*
 * Runs the IPC service behind the MobileBFF port, exposing two named functions, GetEdenData and
 * SetSelectedItem, through the inherited function table. Each function reads one request string
 * from the incoming Bundle with GetBundleRequest and answers with a Bundle holding a single return
 * value. GetEdenData returns layer data serialized as JSON for three fixed request strings, or
 * builds a functional layer for JSON requests that carry the "__function_layer__" marker.
 * SetSelectedItem first wakes the device from the LCD power state, then either launches an MBR
 * action for a marker request or tries four launch handlers in turn. Failures are logged and
 * turned into fixed reply values instead of being thrown to the caller.
 */
using System;
using CompMobileBFF.CompMobileBFF.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.Tv.App.CoBA.Components.MobileBFF.FunctionalLayer;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Manager;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF.IPC
{
    internal class MobileBFFService : ServiceBase
    {
        /// <summary>
        /// Created in the constructor and used only by the functional-layer branch of GetEdenData.
        /// </summary>
        private FunctionalLayerMBR _functionalLayerMBR;

        public MobileBFFService()
        {
            _functionalLayerMBR = new FunctionalLayerMBR();
            FSLogger.Info("Constructor");
            // Runs after _functionalLayerMBR is assigned, so the delegates never see it unset.
            RegisterFunction();
        }

        public override void OnConnected()
        {
            FSLogger.Info("Connected");
        }

        public override void OnTerminate()
        {
            FSLogger.Info("Terminated");
        }

        /// <summary>
        /// Listeners are not tracked; registering one has no effect.
        /// </summary>
        public override void RegisterListener(IPCListener listener)
        {
        }

        public override void UnregisterListener(IPCListener listener)
        {
        }

        protected override void RegisterFunction()
        {
            FSLogger.Info("RegisterFunction");
            // These keys are the function names that clients call over IPC.
            this.functionList.Add("GetEdenData", new FunctionDelegate(DelegateGetEdenData));
            this.functionList.Add("SetSelectedItem", new FunctionDelegate(DelegateSetSelectedItem));
        }

        /// <summary>
        /// Builds the id that SourceManager expects, e.g. hdmiPort 2 and mbrIndex 3 give "HDMI2/3".
        /// </summary>
        private string ConvertStrSourceId(int hdmiPort, int mbrIndex)
        {
            string sourceId = "HDMI" + (hdmiPort).ToString() + "/" + (mbrIndex).ToString();
            return sourceId;
        }

        private Bundle DelegateGetEdenData(Bundle b)
        {

            JNode leverage = null;
            JNode src = null;

            string returnValue;
            Bundle returnBundle = new Bundle();
            FSLogger.Info(" --------------DelegateGetEdenData-------------");

            try
            {
                string bundleRequest = GetBundleRequest(b);
                FSLogger.Info(" Delegate Request  ::  " + bundleRequest);
                // The three layer requests are matched exactly; any other string leaves leverage
                // null.
                if (bundleRequest == "d/launcher.layer")
                {
                    leverage = JNodeConverter.ConvertToJNode((CompMobileBFF.cm.launcherLayer));
                }
                else if (bundleRequest == "s/source.layer")
                {
                    leverage = JNodeConverter.ConvertToJNode(CompMobileBFF.cm.sourceLayer);
                    src = JNodeConverter.ConvertToJNode(CompMobileBFF.cm.sourceFeature);
                    FSLogger.Error(String.Format("SourceFeature Childs : {0}", src.child.Count));
                    // Appends the source-feature children to the source layer's children so that
                    // one tree is returned.
                    leverage.child.AddRange(src.child);

                }
                else if (bundleRequest == "d/multiscreen.saved.layer@Saved")
                {
                    leverage = JNodeConverter.ConvertToJNode(CompMobileBFF.cm.multiScreenSaved);
                }

                // A marker request is parsed as a JSON object; a missing or non-integer hdmiIndex
                // or mbrIndex throws, and the catch turns that into an empty reply.
                if (bundleRequest.Contains("__function_layer__"))
                {
                    JObject jsonObj = JObject.Parse(bundleRequest);
                    int hdmiIndex = (int)jsonObj["hdmiIndex"];
                    int mbrIndex = (int)jsonObj["mbrIndex"];
                    FSLogger.Error(String.Format("hdmiIndex {0}   mbrIndex {1}  ConvertedSourceID {2} ", hdmiIndex, mbrIndex, ConvertStrSourceId(hdmiIndex, mbrIndex)));
                    SourceInfo info;
                    SourceManager.GetInstance().GetSourceInfo(ConvertStrSourceId(hdmiIndex, mbrIndex), out info);
                    FSLogger.Error(String.Format("sourceInfo.MbrActivityMode  {0}   ", info.MbrActivityMode));
                    FSLogger.Error(String.Format("sourceInfo.SourceCategory  {0}   ", info.SourceCategory));
                    // The source category looked up for this HDMI/MBR pair selects which
                    // functional layer is built.
                    returnValue = _functionalLayerMBR.GetFunctionalLayer(hdmiIndex, mbrIndex, info.SourceCategory);
                    FSLogger.Error(" Serialized Data string " + returnValue);
                }
                else
                {
                    // An unmatched request gets an empty string rather than an error.
                    if (leverage != null)
                    {
                        returnValue = JsonConvert.SerializeObject(leverage);
                    }
                    else
                    {
                        returnValue = "";
                    }
                }
                FSLogger.Error(" Request : " + bundleRequest + " , Value : " + returnValue);

                returnBundle.AddItem(CommonKey.KEY_RETURN_VALUE, returnValue);
            }
            catch (Exception e)
            {
                // Parse errors and the InvalidOperationException from GetBundleRequest also end
                // here, so the caller always receives a return value.
                FSLogger.Info($"Exception : {e}");

                returnBundle.AddItem(CommonKey.KEY_RETURN_VALUE, "");
            }
            return returnBundle;
        }

        private Bundle DelegateSetSelectedItem(Bundle b)
        {
            Bundle returnBundle = new Bundle();
            bool launchresult = false;

            try
            {
                string bundleRequest = GetBundleRequest(b);

                //Code For MobileBFF issue if device state is LCD, then change it to Active

                PowerState powerState = Deviced.DevicePowerGetState();
                if (powerState == PowerState.LCD)
                {
                    Deviced.DevicePowerSetState(PowerState.Active, 1);
                }
                // A missing request makes Contains throw, and the catch answers "fail".
                if(bundleRequest.Contains("__function_layer__"))
                {
                    FSLogger.Error(String.Format("Functional Layer Launch Start "));
                    JObject jsonObj = JObject.Parse(bundleRequest);
                    int hdmiIndex = (int)jsonObj["hdmiIndex"];
                    int mbrIndex = (int)jsonObj["mbrIndex"];
                    String requestId = (String)jsonObj["requestId"];
                    FSLogger.Error(String.Format(" HDMI Index {0}   mbrIndex  {1}     reqId  {2}", hdmiIndex, mbrIndex,requestId));
                    // Takes the text after the last dot: "a.b.power" gives "power"; with no dot,
                    // LastIndexOf returns -1 and the whole id is used. A missing requestId throws
                    // and is answered "fail".
                    string action = requestId.Substring(requestId.LastIndexOf(".") + 1);
                    FSLogger.Error(" Action  " + action);
                    SourceInfo info;
                    SourceManager.GetInstance().GetSourceInfo(ConvertStrSourceId(hdmiIndex, mbrIndex), out info);
                    FSLogger.Error(String.Format("sourceInfo.MbrActivityMode  NEW {0}   ", info.MbrActivityMode));
                    FSLogger.Error(String.Format("sourceInfo.SourceCategory NEW  {0}   ", info.SourceCategory));
                    LaunchHelper.LaunchMbrRequest(ParamSource.HDMI, hdmiIndex, mbrIndex, false, action,info);
                    FSLogger.Error(" Functional Layer Ends Here ");
                    // Set once LaunchMbrRequest returns without throwing; no result from the
                    // launch is checked.
                    launchresult = true;
                } 
                else
                {
                    // The handlers are tried in a fixed order and the first one that returns true
                    // wins, so later handlers are skipped for a request an earlier one accepts.
                    launchresult = CompMobileBFF.cm.Launch_Launcher(bundleRequest);

                    if (!launchresult)
                    {
                        launchresult = CompMobileBFF.cm.Launch_Source(bundleRequest);
                    }
                    if (!launchresult)
                    {
                        launchresult = CompMobileBFF.cm.Launch_SourceFeature(bundleRequest);
                    }
                    if (!launchresult)
                    {
                        launchresult = CompMobileBFF.cm.Launch_multiscreen(bundleRequest);
                    }
                }
                FSLogger.Info($"Request : {bundleRequest} , Value : {launchresult}");

                // The reply is "ok" or "false" here, and "fail" when an exception is caught.
                returnBundle.AddItem(CommonKey.KEY_RETURN_VALUE, (launchresult) ? "ok" : "false");
            }
            catch (Exception e)
            {
                FSLogger.Info($"Exception : {e}");

                returnBundle.AddItem(CommonKey.KEY_RETURN_VALUE, "fail");
            }
            return returnBundle;
        }

        /// <summary>
        /// Rethrows InvalidOperationException and NullReferenceException, such as one from a null
        /// bundle, as InvalidOperationException("Invalid request"); other exceptions pass through
        /// unchanged. Both delegates catch either.
        /// </summary>
        private string GetBundleRequest(Bundle b)
        {
            string request = null;
            try
            {
                b.TryGetItem(CommonKey.KEY_FIRST_PARAM, out request);
            }
            catch (Exception e) when (e is InvalidOperationException || e is NullReferenceException)
            {
                FSLogger.Info($"Exception : {e}");
                throw new InvalidOperationException("Invalid request");
            }

            return request;
        }
    }
}
