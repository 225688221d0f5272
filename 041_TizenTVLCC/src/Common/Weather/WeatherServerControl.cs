/*
 * Polls a weather REST endpoint in the background. Initialize adds an update callback and starts a
 * loop that fetches once, waits an hour and repeats. The loop ends when it is cancelled or the
 * country is unsupported. Each request carries the country code, the app ID and a Unix timestamp
 * header, and the response text goes to every updateEvent subscriber. ReleaseInstance cancels the
 * shared token, waits for the loop and installs a fresh token source, so that Initialize can start
 * a new loop.
 */
using System;
using Tizen.TV.System;
using System.Threading;
using System.Threading.Tasks;
using Com.Quavilor.TV.CLServerConnectionLCC;


namespace Tizen.TV.LCC.Common.Weather
{
    public class WeatherServerControl
    {
        // timer common value.
        private const int sec = 1000;
        /// <summary>
        /// Milliseconds: min is 60 * 1000, and hour is 60 * 60 * 1000 = 3,600,000, the delay used
        /// between fetches.
        /// </summary>
        private const int min = 60000;
        private const int hour = 3600000;

        /// <summary>
        /// Shared by the loop's delay and the HTTP request, so a single Cancel stops both.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        private Task taskUpdate;
        // weather information events
        public delegate void UpdateEvent(string info);
        /// <summary>
        /// Static and never unsubscribed, so callbacks from every Initialize call keep
        /// accumulating.
        /// </summary>
        private static event UpdateEvent updateEvent;

        // country code
        private string countryCode = Vconf.GetString("db/comss/countrycode");
        // singleton weather server control
        private static readonly WeatherServerControl instance = new WeatherServerControl();
        public static WeatherServerControl Instance { get { return instance; } }
        // Get CountryCode
        public string CountryCode { get { return countryCode; } }
        // Constructor
        public WeatherServerControl()
        {
            //do nothing.
        }

        public void Initialize(UpdateEvent e)
        {
            updateEvent += e;

            // Each call starts a new loop, and taskUpdate keeps only the latest one.
            taskUpdate = Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        // Checked before each fetch, so a cancel issued during the delay or
                        // between iterations exits without another request.
                        cts.Token.ThrowIfCancellationRequested();
                        await UpdateWeather().ConfigureAwait(false);

                        // The delay observes the token; Cancel makes it throw
                        // OperationCanceledException, which breaks the loop.
                        await Task.Delay(hour, cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException ex)
                    {
                        Log.E("cancel : " + ex.Message.ToString());
                        break;
                    }
                    catch (UnSupportedCountryException)
                    {
                        Log.E("Weather unsupported country");
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any other error is logged, and the loop starts its next iteration at
                        // once, without that iteration's hour delay.
                        Log.E("exception : " + ex.ToString());
                    }
                }
            });
        }
        // release instance
        public void ReleaseInstance()
        {
            Log.E("Release Weather Server Instance!");
            cts.Cancel();
            Log.E("cts.Cancel!");
            // Needs Initialize to have run first, because taskUpdate is only assigned there.
            taskUpdate.Wait();
            // A cancelled source cannot be reset, so a new one is needed before Initialize can
            // start another loop.
            cts = new CancellationTokenSource();
            Log.E("cts.Cancel done!");
        }

        // Update Weather informaiton.
        private async Task UpdateWeather()
        {
            // weather Restful API
            string weatherAPI = "/ciel/ambient/v3/weather";
            // get application ID.
            string appID = AppInformation.Instance.AppID;
            Log.E("appID : " + appID);
            // With an empty app ID, no request is made and no event fires; the loop still waits an
            // hour before the next try.
            if (appID == "")
            {
                Log.E("appID is empty!");
                return;
            }

            string result = "";
            try
            {
                //Set TimeStamp Header
                string ts = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();

                Com.Quavilor.TV.CLServerConnectionLCC.CLHttpRequest req =
                    new CLHttpRequest(weatherAPI,
                    new global::System.Collections.Generic.Dictionary<string, string>()
                    {
                        { "action", "retrieve" },{"countrycode", countryCode},{"serviceid", appID}
                    },
                    false);

                Log.E("countryCode : " + countryCode);
                req.AddHeader("TimeStamp", ts);
                req.SetCancellationToken(cts.Token);

                // send request.
                Log.E("request GetResponseString");
                result = await req.GetResponseStringAsync().ConfigureAwait(false);
                Log.E("Weather : " + result);
                // With no subscriber, updateEvent is null, and Invoke throws
                // NullReferenceException, which the general catch below logs.
                updateEvent.Invoke(result);
            }
            catch (UnSupportedCountryException e)
            {
                Log.E(e.ToString());
                // Rethrown so the polling loop sees it and stops retrying.
                throw;
            }
            catch (Exception e)
            {
                // Swallowed so the loop goes on to its delay; a cancelled request also ends up
                // here, and the following Task.Delay then throws and ends the loop.
                Log.E("UpdateWeather Exception : " + e.ToString());
            }
        }
    }
}
