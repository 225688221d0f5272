/*
 * Lazily created helper that starts and stops the weather server and the mobile connection. A flag
 * tracks each one, so termination does nothing unless the matching init ran, and the finalizer
 * terminates whatever is still initialized. Weather start-up is gated on
 * AppInformation.UseWeatherServer, so the layout file must be loaded first for it to take effect.
 * The helper also extracts the logo URL from weather JSON, passes a lux limit to the screen
 * manager and reads the screen angle, falling back to zero.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.LCC.Common.Mobile;
using Tizen.TV.LCC.Common.Weather;

namespace Tizen.TV.LCC.Common
{
    public class UtilManager
    {

        static UtilManager instance = null;        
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
       
        public string GetCountryCode()
        {
            string retCountryCode = "";
            try
            {
                // Returns the server's country code. If Instance is null, the ?. operator yields
                // null; if reading the code throws, the empty string set above is returned.
                retCountryCode = WeatherServerControl.Instance?.CountryCode;
            }
            catch (Exception e)
            {
                Log.E("Exception : " + e.ToString());
            }

            Log.E("CountryCode : " + retCountryCode);
            return retCountryCode;
        }

        public void InitWeatherServer(WeatherServerControl.UpdateEvent e)
        {
            // Skipped entirely, leaving weatherInit false, when the layout disabled the weather
            // server or has not been loaded yet.
            if (AppInformation.Instance.UseWeatherServer == false)
                return;

            Log.E(" :::::: InitWeatherServer ::::::  ");

            weatherInit = true;
            WeatherServerControl.Instance?.Initialize(e);

            Log.E(" :::::: InitWeatherServer Done::::::  ");
        }

        public void TerminateWeatherServer()
        {
            if (weatherInit == false)
            {
                Log.E(" :::::: WeatherServer is not initialized ::::::  ");
                return;
            }
            
            Log.E(" :::::: TerminateWeatherServer ::::::  ");
            WeatherServerControl.Instance?.ReleaseInstance();
            
            weatherInit = false;
            Log.E(" :::::: TerminateWeatherServer Done::::::  ");
        }

        /// <summary>
        /// Expects JSON such as {"rsp":{"stat":"OK","cp_icon":"logo.png"}}, which returns logo.png.
        /// A missing cp_icon returns an empty string, while null or empty input, unparsable JSON, a
        /// missing or non-object rsp, or a stat other than OK all throw.
        /// </summary>
        public string GetWeatherLogoUrlFromWeatherInfo(string info)
        {
            if (string.IsNullOrEmpty(info))
                throw new Exception("Weather info is empty");

            string weatherLogoUrl = "";
            JObject json = JObject.Parse(info);

            JObject acc = json["rsp"] as JObject;
            if (acc == null || acc["stat"] == null || acc["stat"].ToString() != "OK")
            {
                throw new Exception("Status is not OK");
            }

            if (acc["cp_icon"] != null)
            {
                weatherLogoUrl = acc["cp_icon"].ToString();
            }

            return weatherLogoUrl;
        }


        public void InitMobileConnection(MobileControl.ConfigChanged config)
        {
            Log.E(" :::::: InitMobileConnection ::::::  ");
            // Unlike the weather path, this has no settings gate, and mobileInit is set before the
            // event is registered.
            mobileInit = true;
            MobileControl.Instance.SetConfigChangedEvent(config);

            Log.E(" :::::: InitMobileConnection Done::::::  ");
        }

        public void TerminateMobileConnection()
        {
            if (mobileInit == false)
            {
                Log.E(" :::::: Mobile Connection is not initialized ::::::  ");
                return;
            }

            Log.E(" :::::: TerminatMobileConnection ::::::  ");
           
            MobileControl.Instance.ReleaseInstance();
            mobileInit = false;

            Log.E(" :::::: TerminatMobileConnection Done::::::  ");
        }


        public void SetLuxLimit(int value)
        {
            Tizen.TV.Service.Ambient.Util.ScreenManager.SetLuxLimit(value);
        }

        /// <summary>
        /// Any exception from the screen controller is logged and reported as angle 0.
        /// </summary>
        public int GetCurrentScreenAngle()
        {
            try
            {
                int angle = Application.Window.ScreenController.Instance().GetCurrentAngle();
                return angle;
            }
            catch (Exception e)
            {
                Log.E("Exception, When get current angle.. : " + e.Message.ToString());
                return 0;
            }
        }
    }
}
