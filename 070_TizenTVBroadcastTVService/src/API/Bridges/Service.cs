/*
 * Forwards service-list operations over a TVServiceAPIConnection through MarshalHelperProxy calls.
 * Unlike the other bridges, it has no TVSHandle, so calls carry no profile or sub id. Each method
 * pushes a pointer to the integer result first and then its arguments in order. It runs the call
 * by name and FunctionCode ordinal, and returns -1 if Run fails or the remote result otherwise.
 * Criteria and service objects are handed to the helper directly, not through pointer wrappers.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Exception;
using Tizen.TV.Broadcast.TVService.Serializer;
using Tizen.TV.Broadcast.TVService.API.Interface;
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class Service
        : TVSDisposable, IService
    {
        /// <summary>
        /// Ordinals become function codes: FindService is 1, GetServiceCount is 2,
        /// InsertServiceList is 5 and DeleteServiceList is 11.
        /// </summary>
        internal enum FunctionCode
        {
            FindServiceList,
            FindService,
            GetServiceCount,
            UpdateService,
            UpdateServiceList,
            InsertServiceList,
            GetFavorites,
            UpdateFavorites,
            MoveFavorites,
            CopyServiceList,
            ReorderServiceList,
            DeleteServiceList,
            GetProviderList,
            GetBouquets,
            GetBouquetCount,
            GetBouquetName,
            GetServiceBouquets,
            ReorderDigitalServices,
            SaveMemoryDB,
            SetBank,
            RemoveBank,
            GetBankS,
            SetCountries,
            GetCountries,
            SetHotelGenre,
            RemoveHotelGenre,
            GetHotelGenres,
            RestoreService,
            RestoreServiceList,
            FetchFavorites,
            SetHotelLanguages,
            GetHotelLanguages,
            ReorderTVPlusServices,
            GetBouquetsSorted,
            SetHotelLanguagesForServices,
            SetHotelGenresForServices,
            VerifyGenre
        }

        private TVServiceAPIConnection tvsConnection = null;
        private String interfaceName = "com.quavilor.IService";

        /// <summary>
        /// Takes no profile or sub id; the only setup is waiting for the remote interface.
        /// </summary>
        internal Service(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("Service -> interface ready");
        }

        /// <summary>
        /// service is pushed as an output, so the helper fills the caller's own object; no ref
        /// parameter is involved, and the method's return value is only the status code.
        /// </summary>
        public unsafe int FindService(CriteriaHelper criteria, ServiceData service, bool onlyStored)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            m_helper.PushIn(criteria);
            m_helper.PushOut(service);
            // onlyStored is sent after the output object, following the argument order of this
            // call.
            m_helper.PushIn(onlyStored);

            if (!m_helper.Run(tvsConnection, interfaceName, "FindService", (Int32)FunctionCode.FindService))
            {
                Logger.Error("Fail: Run(onlyStored=" + onlyStored + ") rtn=" + res_rtn);
                return -1;
            }

            Logger.Info("Run(onlyStored=" + onlyStored + ") returned: rtn=" + res_rtn);
            return res_rtn;
        }

        /// <summary>
        /// The count lands in a local first and is copied to Count only after Run succeeds; on
        /// failure Count keeps its prior value.
        /// </summary>
        public unsafe int GetServiceCount(CriteriaHelper criteria, ref int Count)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            m_helper.PushIn(criteria);
            int count = 0;
            m_helper.PushOut(new ValueWrapper(&count, typeof(int)));

            if (!m_helper.Run(tvsConnection, interfaceName, "GetServiceCount", (Int32)FunctionCode.GetServiceCount))
            {
                Logger.Error("Fail: Run() rtn=" + res_rtn);
                return -1;
            }

            Count = count;
            Logger.Info("Run() returned: Count=" + Count + ", rtn=" + res_rtn);
            return res_rtn;
        }

        /// <summary>
        /// The services list is dereferenced for logging before any marshalling, so a null list
        /// throws NullReferenceException before any remote call.
        /// </summary>
        public unsafe int InsertServiceList(List<ServiceData> services)
        {
            Logger.Debug("services.Count=" + services.Count);

            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            // The whole list goes as a single input; an empty list is still sent.
            m_helper.PushIn(services);

            if (!m_helper.Run(tvsConnection, interfaceName, "InsertServiceList", (Int32)FunctionCode.InsertServiceList))
            {
                Logger.Error("Fail: Run() rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run() returned: rtn=" + res_rtn);
            return res_rtn;
        }

        /// <summary>
        /// criteria chooses which services to delete and forceDelete is passed through unchanged;
        /// both are sent in that order after the result slot.
        /// </summary>
        public unsafe int DeleteServiceList(CriteriaHelper criteria, bool forceDelete)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            m_helper.PushIn(criteria);
            m_helper.PushIn(forceDelete);

            if (!m_helper.Run(tvsConnection, interfaceName, "DeleteServiceList", (Int32)FunctionCode.DeleteServiceList))
            {
                Logger.Error("Fail: Run(forceDelete=" + forceDelete + ") rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run(forceDelete=" + forceDelete + ") returned: rtn=" + res_rtn);
            return res_rtn;
        }
    }
}
