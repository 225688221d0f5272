using System;
using System.Collections.Generic;
using TVServiceAPI = Tizen.TV.Broadcast.TVService.API.Interface;

using MarshalHelper = Tizen.TV.Broadcast.TVService.Core.MarshalHelperProxy;

using BroadcastTypes = Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Bridge to the remote service-navigation interface. Each public method builds a
    /// MarshalHelper, pushes its arguments in a fixed order, runs one FunctionCode, and returns the
    /// service's result code, or -1 when the call itself fails.
    /// </summary>
    internal class ServiceNavigation : TVSDisposable, TVServiceAPI::IServiceNavigation
    {
        /// <summary>
        /// The numeric values are sent to the service as function identifiers, so existing numbers
        /// must not be changed or reused.
        /// </summary>
        internal enum FunctionCode
        {
            SetService             =  0,
            SetQuietService        =  1,
            TuneAlone              =  2,
            TuneForFeedingSI       =  3,
            GetTVMode2             =  4,
            SetTVMode              =  5,
            SetTVModeInfo          =  6,
            ResetCurrentTVModeInfo =  7,
            ResetCurrentServiceInfo=  8,
            ResetPreviousServiceInfo= 9,
            ResetServiceInfo       =  10,
            GetCurrentServiceInfo  =  11,
            SetPreviousServiceInfo =  12,
            GetPreviousServiceInfo =  13,
            CheckService           =  14,
            SetServiceWithoutChangingServiceInfo    =  15,
            SetServiceWithoutChangingPreviousServiceInfo =  16,
            GetNextService2                              =  17,
            GetPreviousService3                          =  18,
            GetOptimumService                            =  19,
            GetDefaultServiceInfo                        =  20,
            SetServiceNonDestructive                     =  21,
            SetDTVMode                                   =  22,
            SetVideoPID                                  =  23,
            SetAudioPID                                  =  24,
            StartSatelliteSetting                        =  25,
            StopSatelliteSetting                         =  26,
            GetDynamicSIState                            =  27,
            SetDynamicSIState                            =  28,
            SetQuietServiceNonDestructive                =  29,
            GetStartService                              =  30,
            GetServiceList                               =  31,
            GetQuietServiceInfo                          =  32,
            GetServiceCount                              =  33,
            SetCurrentServiceInfo                        =  34,
            NonDestructiveTuneAllowed                    =  35,
            GetCurrentServiceInfo2                       =  36,
            TuneBarkerChannel                            =  37,
            SetNextService                               =  38,
            SetPreviousService                           =  39,
            SetOptimumService                            =  40,
            SetNextService2                              =  41,
            SetPreviousService3                          =  42,
            SetOptimumService2                           =  43,
            GetAvailableTVModes                          =  44,
            GetLatestTVPlusService                       =  45,
            SetDynamicLinkageService                     =  46,
            GetLatestTVPlusService2                      =  47,
            SetLatestTVPlusService                       =  48,
            GetLatestRFService                           =  49,
            SetServiceBG                                 =  50,
            GetDRMErrorCode                              =  51,
            NotifyTVPlusTuneCompleted                    =  52,
            ResetLatestTVPlusService                     =  53,
            SetTVMode2                                   =  54,
            SetServiceWithoutChangingServiceInfo2        =  55,
            SetServiceWithoutChangingPreviousServiceInfo2 = 56
        }
        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.IServiceNavigation";
        private BroadcastTypes.TVSHandle tvsHandle = new BroadcastTypes.TVSHandle();

        /// <summary>
        /// Blocks until the remote interface named by interfaceName is available, so a constructed
        /// bridge can be called straight away.
        /// </summary>
        internal ServiceNavigation(TVServiceAPIConnection pTVSConnection, BroadcastTypes.Profile profileId, UInt16 subId)
        {
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;

            tvsConnection = pTVSConnection;

            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("ServiceNavigation -> interface ready");
        }

        /// <summary>
        /// Each request is tagged with this bridge's profile and sub-id; the sub-id is widened to
        /// Int32 before it is pushed, so the value that goes on the wire is always 32 bits wide.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelper helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((Int32)tvsHandle.subId);
        }
        
        /// <summary>
        ///     Get current tv mode
        /// </summary>
        /// <param name="tvMode">tv mode variable to get the tv mode</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetTvMode(BroadcastTypes.TvMode tvMode)
        {
            int outReturnValue = -1;
            MarshalHelper helper = new MarshalHelper();

            // The result slot is pushed first, then the profile and sub-id, then this call's own
            // arguments; every method here keeps that order, so it is assumed to match the
            // argument layout the service expects for each function code.
            helper.PushOut(new BroadcastTypes.ValueWrapper(&outReturnValue, outReturnValue.GetType()));
            _AddInterfaceProfiling(helper);
            // These starting values are only placeholders; tvMode receives whatever the service
            // writes into them, and only when Run succeeds.
            BroadcastTypes.AntennaMode antennaMode = BroadcastTypes.AntennaMode.Air;
            BroadcastTypes.ServiceMode serviceMode = BroadcastTypes.ServiceMode.ATSC;
            // The wrappers hold raw addresses of these locals, so they must stay in scope until
            // Run returns; the unsafe context is what makes the & possible.
            helper.PushOut(new BroadcastTypes.ValueWrapper(&antennaMode, antennaMode.GetType()));
            helper.PushOut(new BroadcastTypes.ValueWrapper(&serviceMode, serviceMode.GetType()));

            // On failure the mode fields of tvMode are left untouched and -1 is returned, so
            // callers must check the result before reading tvMode.
            if (false == helper.Run(tvsConnection, interfaceName, "GetTvMode", (int)FunctionCode.GetTVMode2, false))
            {
                Logger.Error(string.Format("Fail: Run() rtn={0}", outReturnValue));
                outReturnValue = -1;
            }
            else {
                tvMode.antennaMode = antennaMode;
                tvMode.serviceMode = serviceMode;
                Logger.Info(string.Format("Run() returned: tvMode=({0},{1}), rtn={2}", tvMode.antennaMode, tvMode.serviceMode, outReturnValue));
            }

            helper.Destroy();
            
            return outReturnValue;
        }
        
        /// <summary>
        ///     Sets current tv mode
        /// </summary>
        /// <param name="tvMode">modes Antenna & ServiceType(DTV/DVB-C/RADIO/DATA) </param>
        /// <param name="appID"> Application ID</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int SetTvMode(BroadcastTypes.TvMode tvMode, string appID = "NoAppId")
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(tvMode.antennaMode);
            helper.PushIn(tvMode.serviceMode);
            // Both branches push the same thing, because the default value is passed on unchanged;
            // any other appID is sent as it is given.
            if (appID == "NoAppId")
            {
                BroadcastTypes.MarshalableStringUTF8 inAppId = new BroadcastTypes.MarshalableStringUTF8("NoAppId");
                helper.PushIn(inAppId);
            }
            else
            {
                BroadcastTypes.MarshalableStringUTF8 inAppId = new BroadcastTypes.MarshalableStringUTF8(appID);
                helper.PushIn(inAppId);
            }
            
            // Destroy is called on both the failure and the success path, as GetTvMode does;
            // keep this in mind when changing the cleanup path.
            if (false == helper.Run(tvsConnection, interfaceName, "SetTvMode", (int)FunctionCode.SetTVMode, false))
            {
                Logger.Error($"Fail: Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode}), appId={appID}) rtn={result}");
                helper.Destroy();
                return -1;
            }
            else
                Logger.Info($"Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode}), appId={appID}) rtn={result}");
            helper.Destroy();
            return result;
        }
        
        /// <summary>
        ///     Sets current tv mode
        /// </summary>
        /// <param name="tvMode">modes Antenna & ServiceType(DTV/DVB-C/RADIO/DATA) </param>
        /// <param name="serviceId">service id</param>
        /// <param name="appID"> Application ID</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int SetTvMode(BroadcastTypes.TvMode tvMode, UInt64 serviceId, string appID)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(tvMode.antennaMode);
            helper.PushIn(tvMode.serviceMode);
            helper.PushIn(serviceId);
            BroadcastTypes.MarshalableStringUTF8 inAppId = new BroadcastTypes.MarshalableStringUTF8(appID);
            helper.PushIn(inAppId);

            // This overload uses SetTVMode2 and adds the target serviceId between the mode and the
            // appID.
            if (false == helper.Run(tvsConnection, interfaceName, "SetTVMode", (int)FunctionCode.SetTVMode2, false))
            {
                Logger.Error($"Fail: Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode}), serviceId={serviceId}, appId={appID}) rtn={result}");
                helper.Destroy();
                return -1;
            }
            else
                Logger.Info($"Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode}), serviceId={serviceId}, appId={appID}) rtn={result}");
            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Updates information about current TV mode
        /// </summary>
        /// <param name="tvMode">Modes Antenna & ServiceType(DTV/DVB-C/RADIO/DATA)</param>
        /// <param name="cacheOnly">false: if it is necessary Tuner Operation to change,
        ///                             it sets current TV mode by turning Tuner to supplied tv mode
        ///                         true: if it is necessary Tuner Operation to change, this operation is failed</param>
        /// <returns>Result code. 0 : successful.</returns>
        /// <version>tizen_5.5</version>
        public unsafe int SetTvModeInfo(BroadcastTypes.TvMode tvMode, bool cacheOnly)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(tvMode.antennaMode);
            helper.PushIn(tvMode.serviceMode);
            helper.PushIn(cacheOnly);

            if (false == helper.Run(tvsConnection, interfaceName, "SetTvModeInfo", (int)FunctionCode.SetTVModeInfo, false))
            {
                Logger.Error($"Fail: Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode}), cacheOnly={cacheOnly}) rtn={result}");
                helper.Destroy();
                return -1;
            }
            else
                Logger.Info($"Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode}), cacheOnly={cacheOnly}) returned: rtn={result}");
            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Gets information about current service information.
        /// </summary>
        /// <param name="tvMode">Modes Antenna & ServiceType(DTV/DVB-C/RADIO/DATA)</param>
        /// <param name="fetchCriteria">Criteria flags which member of <see cref="Types.ServiceData"/> is requested.</param>
        /// <param name="service">Information about the current service for given tv mode.</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetCurrentServiceInfo(BroadcastTypes.TvMode tvMode, BroadcastTypes.CriteriaHelper fetchCriteria, BroadcastTypes.ServiceData service)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(tvMode.antennaMode);
            helper.PushIn(tvMode.serviceMode);
            helper.PushIn(fetchCriteria);
            // The service fills in only the members of service that fetchCriteria selects; service
            // is expected to be an existing instance supplied by the caller.
            helper.PushOut(service);

            // Unlike most methods here, this one does not return early on failure: it logs the
            // failure and then also writes an Info line with rtn=-1 before calling Destroy.
            if (false == helper.Run(tvsConnection, interfaceName, "GetCurrentServiceInfo", (int)FunctionCode.GetCurrentServiceInfo, false))
            {
                Logger.Error($"Fail: Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode})) rtn={result}");
                result = -1;
            }
            Logger.Info($"Run(tvMode=({tvMode.antennaMode},{tvMode.serviceMode})) returned: rtn={result}");
            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Gets information about current service information.
        /// </summary>
        /// <param name="fetchCriteria">Criteria flags which member of <see cref="Types.ServiceData"/> is requested.</param>
        /// <param name="service">Information about the current service for given tv mode.</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetCurrentServiceInfo(BroadcastTypes.CriteriaHelper fetchCriteria, BroadcastTypes.ServiceData service)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(fetchCriteria);
            helper.PushOut(service);

            // This overload sends no TV mode, so the service works from its current mode; it uses
            // GetCurrentServiceInfo2.
            if (false == helper.Run(tvsConnection, interfaceName, "GetCurrentServiceInfo", (int)FunctionCode.GetCurrentServiceInfo2, false))
            {
                Logger.Error($"Fail: Run() rtn={result}");
                helper.Destroy();
                return -1;
            }
            else
                Logger.Info($"Run() returned: rtn={result}");

            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Gets a list of services available for given TV mode.
        /// </summary>
        /// <param name="criteria">Criteria(ex: frontendType, SourceType, SatType,...) by which the requested service list need to be restricted.</param>
        /// <param name="services">List of Services for the modes that meet the criteria.</param>
        /// <param name="tvMode">Modes Antenna & ServiceType(DTV/DVB-C/RADIO/DATA)</param>
        /// <param name="serviceListType">service list type</param>
        /// <param name="includeDefaultCurrent">flag if request default current service also</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetServiceList(BroadcastTypes.CriteriaHelper criteria, List<BroadcastTypes.ServiceData> services, BroadcastTypes.TvMode tvMode, BroadcastTypes.ServiceListType serviceListType, bool includeDefaultCurrent)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(criteria);
            // The services list is pushed between the criteria and the mode and is filled in by
            // the service; the position of each argument has to follow the service's layout.
            helper.PushOut(services);
            helper.PushIn(tvMode.antennaMode);
            helper.PushIn(tvMode.serviceMode);
            helper.PushIn(serviceListType);
            helper.PushIn(includeDefaultCurrent);

            if (false == helper.Run(tvsConnection, interfaceName, "GetServiceList", (int)FunctionCode.GetServiceList, false))
            {
                Logger.Error(string.Format("Fail: Run(tvMode=({0},{1}), serviceListType={2}, includeDefaultCurrent={3}) rtn={4}", tvMode.antennaMode, tvMode.serviceMode, serviceListType, includeDefaultCurrent, result));
                helper.Destroy();
                return -1;
            }
            Logger.Info(string.Format("Run(tvMode=({0},{1}) serviceListType={2}, includeDefaultCurrent={3}) returned: rtn={4}", tvMode.antennaMode, tvMode.serviceMode, serviceListType, includeDefaultCurrent, result));

            helper.Destroy();
            return result;
        }
        
        /// <summary>
        ///     Gets a list of services available for current TV mode.
        /// </summary>
        /// <param name="criteria">Criteria(ex: frontendType, SourceType, SatType,...) by which the requested service list need to be restricted.</param>
        /// <param name="services">List of Services for the current TV mode that meet the criteria.</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public int GetServiceList(BroadcastTypes.CriteriaHelper criteria, List<BroadcastTypes.ServiceData> services)
        {
            // A default-constructed TvMode is passed to stand for the current mode, with the
            // Displayable list and without the default current service.
            return GetServiceList(criteria, services, new BroadcastTypes.TvMode (), BroadcastTypes.ServiceListType.Displayable, false);
        }

        /// <summary>
        ///     Gets a count of services available for given TV mode.
        /// </summary>
        /// <param name="criteria">Criteria(ex: frontendType, SourceType, SatType,...) by which the service count is restricted.</param>
        /// <param name="count">Count of the serives for the tvmode that meet the criteria.</param>
        /// <param name="tvMode">TV mode (ex. RADIO/DTV/DATA/DVBC) </param>
        /// <param name="serviceListType">service list type</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetServiceCount(BroadcastTypes.CriteriaHelper criteria, ref int count, BroadcastTypes.TvMode tvMode, BroadcastTypes.ServiceListType serviceListType)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(criteria);
            // The count is written back to the caller only after a successful Run, so count is
            // left unchanged whenever -1 is returned.
            int outCount = 0;
            helper.PushOut(new BroadcastTypes.ValueWrapper(&outCount, outCount.GetType()));
            // Here the whole TvMode is pushed as one value, while the other methods push
            // antennaMode and serviceMode separately.
            helper.PushIn(tvMode);
            helper.PushIn(serviceListType);

            if (false == helper.Run(tvsConnection, interfaceName, "GetServiceCount", (int)FunctionCode.GetServiceCount, false))
            {
                Logger.Error(string.Format("Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, result));
                helper.Destroy();
                return -1;
            }
            count = outCount;
            Logger.Info(string.Format("Run(tvMode=({0},{1}) returned: count={2}, rtn={3}", tvMode.antennaMode, tvMode.serviceMode, count, result));

            helper.Destroy();
            return result;
        }
        
        /// <summary>
        ///     Gets a count of services available for current TV mode.
        /// </summary>
        /// <param name="criteria">Criteria(ex: frontendType, SourceType, SatType,...) by which the service count is restricted.</param>
        /// <param name="count">Count of the serives for current TV mode that meet the criteria.</param>
        /// <returns>Result code. 0 : successful.</returns>
        /// <version>tizen_5.5</version>
        public int GetServiceCount(BroadcastTypes.CriteriaHelper criteria, ref int count)
        {
            // Uses a default TvMode and the Displayable list type, in the same way as the short
            // GetServiceList overload.
            return GetServiceCount(criteria, ref count, new BroadcastTypes.TvMode(), BroadcastTypes.ServiceListType.Displayable);
        }

        /// <summary>
        ///     Finds the service having the latest service ID in current service list gotten with tv mode
        /// </summary>
        /// <param name="serviceId">The service found</param>
        /// <param name="tvMode">tv mode to find latest service</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetLatestRFService(ref UInt64 serviceId, BroadcastTypes.TvMode tvMode)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            // If Run fails, serviceId keeps the value the caller passed in; it is not reset to
            // zero.
            UInt64 outServiceId = 0;
            helper.PushOut(new BroadcastTypes.ValueWrapper(&outServiceId, outServiceId.GetType()));
            helper.PushIn(tvMode);

            if (false == helper.Run(tvsConnection, interfaceName, "GetLatestRFService", (int)FunctionCode.GetLatestRFService, false))
            {
                Logger.Error(string.Format("Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, result));
                helper.Destroy();
                return -1;
            }
            serviceId = outServiceId;
            Logger.Info(string.Format("Run(tvMode=({0},{1})) returned: serviceId={2}, rtn={3}", tvMode.antennaMode, tvMode.serviceMode, serviceId, result));

            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Finds the service having the latest service ID in current service list gotten with tv+mode
        /// </summary>
        /// <param name="serviceId">The service found</param>
        /// <param name="tvMode">tv mode to find latest service</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetLatestTvPlusService(ref UInt64 serviceId, BroadcastTypes.TvMode tvMode)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            UInt64 outServiceId = 0;
            helper.PushOut(new BroadcastTypes.ValueWrapper(&outServiceId, outServiceId.GetType()));
            helper.PushIn(tvMode);

            // Sends GetLatestTVPlusService2, not GetLatestTVPlusService, so the argument layout
            // has to match the second version.
            if (false == helper.Run(tvsConnection, interfaceName, "GetLatestTvPlusService", (int)FunctionCode.GetLatestTVPlusService2, false))
            {
                Logger.Error(string.Format("Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, result));
                helper.Destroy();
                return -1;
            }
            serviceId = outServiceId;
            Logger.Info(string.Format("Run(tvMode=({0},{1})) returned: serviceId={2}, rtn={3}", tvMode.antennaMode, tvMode.serviceMode, serviceId, result));

            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Sets new current service with changeDirection.
        /// </summary>
        /// <param ref="serviceId">Service ID of the service to be set as current service.</param>
        /// <param ref="changeDirection">Direction of changing service at service scanning.</param>
        /// <param ref="cacheOnly">false: if it is necessary Tuner Operation to change to the service,
        ///                             it changes service by turning Tuner to that of the service
        ///                         true: if it is necessary Tuner Operation to change, this operation is failed</param>
        /// <param name="appID">Application ID</param>
        /// <returns>Result code. 0 : successful.</returns>
        /// <version>tizen_5.5</version>
        public unsafe int SetService(UInt64 serviceId, BroadcastTypes.ServiceChangeDirection changeDirection = BroadcastTypes.ServiceChangeDirection.None, bool cacheOnly = false, string appID = "NoAppId")
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(serviceId);
            helper.PushIn(changeDirection);
            helper.PushIn(cacheOnly);
            // As in SetTvMode, both branches end up sending the same appID string.
            if (appID == "NoAppId")
            {
                BroadcastTypes.MarshalableStringUTF8 inAppId = new BroadcastTypes.MarshalableStringUTF8("NoAppId");
                helper.PushIn(inAppId);
            }
            else
            {
                BroadcastTypes.MarshalableStringUTF8 inAppId = new BroadcastTypes.MarshalableStringUTF8(appID);
                helper.PushIn(inAppId);
            }

            if (false == helper.Run(tvsConnection, interfaceName, "SetService", (int)FunctionCode.SetService, false))
            {
                Logger.Error($"Fail: Run(serviceId={serviceId}, changeDirection={changeDirection}, cacheOnly={cacheOnly}, appID={appID}) rtn={result}");
                helper.Destroy();
                return -1;
            }
            else
                Logger.Info($"Run(serviceId={serviceId}, changeDirection={changeDirection}, cacheOnly={cacheOnly}, appID={appID}) returned: rtn={result}");
            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Updates service information with given service as current service without change information about current service.
        /// </summary>
        /// <param ref="serviceId">serviceId Service ID of the service to be set as current service</param>
        /// <param name="retainUnlocked">If this value is true, this method does not update if unlocked information in a service info</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int SetServiceWithoutChangingServiceInfo(UInt64 serviceId, bool retainUnlocked)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            helper.PushIn(serviceId);
            helper.PushIn(retainUnlocked);

            // This method sends code 55, SetServiceWithoutChangingServiceInfo2, rather than code
            // 15, even though the method shares its name with code 15.
            if (false == helper.Run(tvsConnection, interfaceName, "SetServiceWithoutChangingServiceInfo", (int)FunctionCode.SetServiceWithoutChangingServiceInfo2, false))
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}, retaunUnlocked={1}) rtn={2}", serviceId, retainUnlocked, result));
                result = -1;
            }
            else
                Logger.Info(string.Format("Run(serviceId={0}, retaunUnlocked={1}) returned: rtn={2}", serviceId, retainUnlocked, result));
            helper.Destroy();
            return result;
        }

        /// <summary>
        ///     Gets service which has to be tuned by default feature of TV
        /// </summary>
        /// <param name="serviceId">ID of the service to be tuned</param>
        /// <param name="source">source of the service</param>
        /// <returns>Result code. 0 : successful</returns>
        /// <version>tizen_5.5</version>
        public unsafe int GetStartService(ref UInt64 serviceId, ref BroadcastTypes.Source source)
        {
            int result = -1;
            MarshalHelper helper = new MarshalHelper();

            helper.PushOut(new BroadcastTypes.ValueWrapper(&result, result.GetType()));
            _AddInterfaceProfiling(helper);

            UInt64 outServiceId = 0;
            // Undefined is the starting value the service is expected to overwrite on success.
            BroadcastTypes.Source outSource = BroadcastTypes.Source.Undefined;
            helper.PushOut(new BroadcastTypes.ValueWrapper(&outServiceId, outServiceId.GetType()));
            helper.PushOut(new BroadcastTypes.ValueWrapper(&outSource, outSource.GetType()));

            if (false == helper.Run(tvsConnection, interfaceName, "GetStartService", (int)FunctionCode.GetStartService, false))
            {
                // The failure log prints outServiceId and outSource as they stand after the call,
                // which may still be their starting values; the caller's refs are not updated in
                // this case.
                Logger.Error(string.Format("Fail: Run() returned: serviceId={0}, srouce={1}, rtn={2}", outServiceId, outSource, result));
                result = -1;
            }
            else
            {
                Logger.Info(string.Format("Run() returned: serviceId={0}, srouce={1}, rtn={2}", outServiceId, outSource, result));
                serviceId = outServiceId;
                source = outSource;
            }
            helper.Destroy();
            return result;
        }
    }
}
