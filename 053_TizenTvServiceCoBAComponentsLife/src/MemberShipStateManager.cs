/*
 * Keeps the membership status, art store support and art subscription flags read from JSON in the
 * lifestyle launcher list vconf key. It rereads them whenever that key changes, then invokes the
 * LifestyleMemStatusUpdateCommand service if that service is ready. Callers run InitMembeshipState
 * for the first read and RigsterMemberShipStateEvent to follow later changes.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class MemberShipStateManager : Singleton<MemberShipStateManager>
    {
        public string MemberShipStatus { get; private set; }
        public bool ArtStoreSupport { get; private set; }
        public bool IsArtSubscribed { get; private set; }

        /// <summary>
        /// Any exception, such as unparsable JSON, resets all three properties to non_member, true
        /// and false.
        /// </summary>
        public void InitMembeshipState()
        {
            try
            {
                //Init membership State
                var jsonObject = JObject.Parse(Vconf.GetString(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST));
                var memStatus = (string)jsonObject["mem_status"];
                // An empty or missing mem_status leaves the previous status in place instead of
                // clearing it.
                if (!String.IsNullOrEmpty(memStatus))
                {
                    FSLogger.ErrorC("MembershipState change from %s1 to %s2", MemberShipStatus, memStatus);
                    MemberShipStatus = memStatus;
                }

                //Init CV service support
                var strArtStoreSupport = (string)jsonObject["art_store_support"];
                // Only the exact string "false" turns support off; a missing key or "False" keeps
                // it true.
                ArtStoreSupport = (strArtStoreSupport == "false") ? false : true;
                FSLogger.ErrorC("ArtStoreSupport set to %s1", CommonUtil.Bool2String(ArtStoreSupport));

                //Init Art Subscribe status
                var strArtSubscribeStatus = (string)jsonObject["art_subscribe_status"];
                // Only the exact string "Yes" counts as subscribed; any other value, or a missing
                // key, gives false.
                IsArtSubscribed = (strArtSubscribeStatus == "Yes") ? true : false;
                FSLogger.ErrorC("IsArtSubscribed set to %s1", CommonUtil.Bool2String(IsArtSubscribed));

            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                MemberShipStatus = "non_member";
                ArtStoreSupport = true;
                IsArtSubscribed = false;
            }
        }

        public void RigsterMemberShipStateEvent()
        {
            Tizen.TV.System.Vconf.NotifyKeyChanged(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST, new Vconf.VconfCallBack(OnMemStatusChanged), IntPtr.Zero);
        }

        public void UnrigsterMemberShipStateEvent()
        {
            Tizen.TV.System.Vconf.IgnoreKeyChanged(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST, new Vconf.VconfCallBack(OnMemStatusChanged));
        }

        /// <summary>
        /// Ignores the node argument and rereads the whole key through InitMembeshipState before
        /// notifying the service.
        /// </summary>
        private void OnMemStatusChanged(IntPtr node, IntPtr userdata)
        {
            InitMembeshipState();
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("LifestyleMemStatusUpdateCommand"))
            {
                Singleton<ServiceManager>.GetInstance().InvokeService("LifestyleMemStatusUpdateCommand", null);
            }
        }
    }
}
