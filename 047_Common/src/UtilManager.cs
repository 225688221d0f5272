/*
 * Starts and stops the weather server and mobile connection helpers through one lazily created
 * instance. It keeps a flag per helper so termination releases only what was initialized, and the
 * finalizer releases whichever helpers are still flagged. Weather startup also checks
 * AppInformation's UseWeatherServer switch, so it does nothing until the layout file has been
 * loaded with that switch on. It also extracts a logo URL from a weather JSON response.
 */
using Newtonsoft.Json.Linq;
using Common.mobile;
using Common.weather;
using System;
using static Common.Log;

namespace Common
{
    public class UtilManager
    {
        private static UtilManager instance;

        public static UtilManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UtilManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Set by the Init methods and cleared by the Terminate methods; the finalizer reads them
        /// to decide what to release.
        /// </summary>
        private bool weatherInit = false;
        private bool mobileInit = false;

        private UtilManager()
        {
        }

        ~UtilManager()
        {
            if (weatherInit)
                TerminateWeatherServer();

            if (mobileInit)
                TerminateMobileConnection();
        }

        /// <summary>
        /// Returns an empty string when WeatherServerControl.Instance is null.
        /// </summary>
        public string GetCountryCode()
        {
            string countryCode = "";
            if (WeatherServerControl.Instance != null)
            {
                countryCode = WeatherServerControl.Instance.CountryCode;
                E("CountryCode : " + countryCode);
            }

            E("WeatherServerControl is not initialized ");
            return countryCode;
        }

        public void InitWeatherServer(WeatherServerControl.UpdateEvent e)
        {
            if (!AppInformation.Instance.UseWeatherServer)
            {
                return;
            }

            E(" :::::: InitWeatherServer ::::::  ");
            // The flag is set before Initialize runs, and it is set even when
            // WeatherServerControl.Instance is null and nothing gets initialized.
            weatherInit = true;
            WeatherServerControl.Instance?.Initialize(e);
            E(" :::::: InitWeatherServer Done::::::  ");
        }

        public void TerminateWeatherServer()
        {
            if (!weatherInit)
            {
                E(" :::::: WeatherServer is not initialized ::::::  ");
                return;
            }

            E(" :::::: TerminateWeatherServer ::::::  ");
            WeatherServerControl.Instance?.ReleaseInstance();
            weatherInit = false;
            E(" :::::: TerminateWeatherServer Done::::::  ");
        }

        /// <summary>
        /// Expects JSON like {"rsp":{"stat":"OK","cp_icon":"..."}} and returns the cp_icon text, or
        /// "" when stat is OK but cp_icon is absent. A missing or non-object rsp, a missing stat,
        /// or any stat other than "OK" throws, and invalid JSON throws from JObject.Parse.
        /// </summary>
        public string GetWeatherLogoUrlFromWeatherInfo(string info)
        {
            string url = "";

            // Parsing JSON
            JObject deserialized = JObject.Parse(info);

            JObject rspObject = deserialized["rsp"] as JObject;

            // in case "rsp" tag does not exist or status is not OK, throw
            if (rspObject != null && rspObject["stat"] != null && (rspObject["stat"]).ToString() == "OK")
            {
                if (rspObject["cp_icon"] != null)
                    url = (rspObject["cp_icon"]).ToString();
            }
            else
            {
                throw new Exception("Status is not OK");
            }

            return url;
        }

        /// <summary>
        /// Unlike the weather path, no feature switch is checked here; the callback is registered
        /// on every call.
        /// </summary>
        public void InitMobileConnection(MobileControl.ConfigChanged config)
        {
            E(" :::::: InitMobileConnection ::::::  ");
            mobileInit = true;
            MobileControl.Instance.SetConfigChangedEvent(config);
            E(" :::::: InitMobileConnection Done::::::  ");
        }

        public void TerminateMobileConnection()
        {
            if (!mobileInit)
            {
                E(" :::::: Mobile Connection is not initialized ::::::  ");
                return;
            }

            E(" :::::: TerminatMobileConnection ::::::  ");
            MobileControl.Instance.ReleaseInstance();
            mobileInit = false;
            E(" :::::: TerminatMobileConnection Done::::::  ");
        }
    }
}
