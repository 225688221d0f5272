/*
 * Polls a weather endpoint hourly on a background task and passes each raw response string to
 * subscribed handlers. Initialize reads the country code from vconf and starts the loop on the
 * single shared instance. One token source cancels both the delay and the HTTP request.
 * ReleaseInstance cancels it, waits for the loop to end, then swaps in a fresh source.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;

using System.Collections.Generic;
using System.Threading;
using Tizen.TV.System;
using Com.Quavilor.TV.CLServerConnection;

namespace Common.weather
{
    public class WeatherServerControl
    {
        private CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// These are millisecond counts: hour is 60 * 60000 = 3,600,000, the value passed to
        /// Task.Delay.
        /// </summary>
        private const int sec = 1000;
        private const int min = 60000;
        private const int hour = 3600000;
        private Task taskUpdate;
        private static readonly WeatherServerControl instance = new WeatherServerControl();
        private String countryCode = "";

        public delegate void UpdateEvent(string info);
        /// <summary>
        /// The event is static, so handlers added by repeated Initialize calls accumulate and all
        /// receive every result.
        /// </summary>
        private static event UpdateEvent updateEvent;

        public static WeatherServerControl Instance
        {
            get
            {
                return instance;
            }
        }

        public String CountryCode
        {
            get
            {
                return countryCode;
            }
        }

        public void Initialize(UpdateEvent e)
        {
            updateEvent += e;

            // Retrieve country code.
            countryCode = Tizen.TV.System.Vconf.GetString("db/comss/countrycode");
            Log.I("Country Code : " + countryCode);

            taskUpdate = Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        // Ends the loop before a new fetch if cancellation was requested since the
                        // last pass.
                        cts.Token.ThrowIfCancellationRequested();

                        // UpdateWeather handles most errors itself, so usually only the delay's
                        // cancellation or an unsupported-country error reaches these catches.
                        await UpdateWeather().ConfigureAwait(false);

                        // update every hour
                        await Task.Delay(1 * hour, cts.Token).ConfigureAwait(false);

                    }
                    catch (OperationCanceledException e)
                    {
                        Log.E("cancel : " + e.Message.ToString());
                        break;
                    }
                    catch (UnSupportedCountryException)
                    {
                        Log.E("Weather unsupported country");
                        break;
                    }
                    catch (Exception e)
                    {
                        // Any other error is logged and the loop repeats at once, skipping the
                        // hourly delay.
                        Log.E("exception : " + e.ToString());
                    }
                }
            });
        }

        public void ReleaseInstance()
        {
            Log.E("Release Weather Server Instance!");

            cts.Cancel();

            Log.E("cts.Cancel!");

            // Initialize must have run first; otherwise taskUpdate is null.
            taskUpdate.Wait();
            // A cancelled source stays cancelled, so a new one lets a later Initialize start a
            // working loop.
            cts = new CancellationTokenSource();

            Log.E("cts.Cancel done!");
        }

        private async Task UpdateWeather()
        {
            string weatherAPI = "/ciel/ambient/v3/weather";
            string appID = AppInformation.Instance.AppID;

            Log.E("appID : " + appID);

            // With no app ID, no request is sent and handlers receive nothing this cycle.
            if (appID == "")
            {
                Log.E("appID is empty!");
                return;
            }

            string result = "";

            try
            {
                string ts = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
                var req = new CLHttpRequest(weatherAPI,
                    new Dictionary<string, string>
                    {
                                {"action","retrieve"},
                                {"countrycode",countryCode},
                                {"serviceid",appID}
                    }
                    , false);
                Log.E("countryCode : " + countryCode);
                req.AddHeader("TimeStamp", ts);
                req.SetCancellationToken(cts.Token);
                Log.E("request GetResponseString");
                result = await req.GetResponseStringAsync().ConfigureAwait(false);
                Log.E("Weather : " + result);

                updateEvent(result);

            }
            catch (UnSupportedCountryException e)
            {
                Log.E(e.ToString());
                // Rethrown so the polling loop stops; other failures are only logged here.
                throw ;
            }
            catch (Exception e)
            {
                Log.E("UpdateWeather Exception : " + e.ToString());
            }

        }
    }
}
