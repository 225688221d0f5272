/*
 * Fetches the current weather for a latitude and longitude read from the TV's system settings, and
 * hands the result to ServiceController. Init subscribes to network-change events and then calls
 * Fetch. Fetch runs one background task: it checks the network, resolves the locale, unit and
 * geocode once, then asks the location endpoint for a city and the observation endpoint for icon,
 * temperature and cloud phrase. Weather request failures are retried twice, 10 seconds apart.
 * Results and parameters live in static fields, so every instance shares them.
 */
using Newtonsoft.Json.Linq;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using RendaVan.STModel;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.System.Information;

namespace RendaVan.Common
{
    public class WeatherProvider : IDisposable
    {
        /// <summary>
        /// Shared across instances and overwritten in place by the parse methods; UpdateSuccess
        /// sends a fresh copy, not this object.
        /// </summary>
        public static UpdatedWeather WeatherData = new UpdatedWeather();
        private bool disposedValue = false;
        /// <summary>
        /// Set only after a weather response is read; OnConnectionChanged uses it to throttle
        /// refetches. MinValue lets the first network event always pass the check.
        /// </summary>
        private static DateTime lastRequestTime = DateTime.MinValue;

        private const int requestTimeOut = 30000; // ms
        private const int retryInterval = 10000; // ms
        private const int networkConnectTryInterval = 5; // Minutes

        private const string twcWXAPI = "https://api.weather.com/v3/wx/observations/current";
        private const string twcLocationAPI = "https://api.weather.com/v3/location/point";

        /// <summary>
        /// One source for the instance's lifetime; once cancelled, every later Fetch returns at its
        /// first cancellation check.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;

        public event EventHandler UpdatedWeatherEventHandler;
        public event EventHandler UpdateFailedEventHandler;

        private const string apiKey = "YOUR_WEATHER_API_KEY";
        private static string latitude = string.Empty;
        private static string longitude = string.Empty;

        /// <summary>
        /// Holds "s" or "e" from GetTemperatureScale; it goes into the request URL and picks the °C
        /// or °F label.
        /// </summary>
        private static string temperatureScale = string.Empty;

        /// <summary>
        /// Country codes that switch the request to "e" units; any other code keeps "s".
        /// </summary>
        readonly List<string> FahrenheitCountryList = new List<string>()
        {
            "US"
        };

        /// <summary>
        /// Static, so locale, scale and geocode are resolved once per process. It stays false until
        /// ConvertGeocode succeeds, so each later Fetch tries again.
        /// </summary>
        private static bool inited = false;

        private static string languageLocale = string.Empty;

        public WeatherProvider()
        {
            cancelTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Callbacks are registered before the first fetch, so a fetch that fails for lack of
        /// network is retried when OnConnectionChanged fires.
        /// </summary>
        public void Init()
        {
            Logger.Start();

            RegisterConnectionCallback();

            Fetch();
        }

        /// <summary>
        /// Returns at once; all work runs on a thread-pool task, and outcomes are seen only through
        /// the log, WeatherData and ServiceController.
        /// </summary>
        public void Fetch()
        {
            Logger.Start();

            Task.Run(async () =>
            {
                // Check Network
                if (!IsNetworkAvailable())
                {
                    Logger.Error("network is not available.");
                    // No retry is scheduled here; a later connection event or another Fetch call
                    // starts the next attempt.
                    UpdateFailed();
                    return; // Keep retry when network is available
                }

                // Check cancellation
                if (cancelTokenSource.IsCancellationRequested)
                {
                    Logger.Error("CANCELLED!");
                    return;
                }

                // After the first success this returns immediately; otherwise it can still leave
                // inited false, for example when the latitude setting is empty.
                InitParameter();
                if (!inited)
                {
                    Logger.Error("parameter has issue");
                    UpdateFailed();
                    return;
                }

                // With a maximum of 2, the weather request runs at most three times per Fetch: the
                // first try plus two retries.
                int retryCount = 0;
                int weatherRetryMax = 2;

                while (!cancelTokenSource.IsCancellationRequested)
                {
                    Logger.Error("Loop");
                    bool needRetry = false;
                    try
                    {
                        // Location comes first but never throws, so only weather errors, which
                        // arrive as WeatherException, set needRetry.
                        await FetchLocationAsync();
                        await FetchWeatherAsync();
                    }
                    catch (WeatherException e)
                    {   // Retry
                        // WeatherException comes only from FetchWeatherAsync's web or parse
                        // errors. Other exceptions fall through to the next catch and end the loop
                        // without a retry.
                        Logger.Error("Need to retry : " + e.Message);
                        needRetry = true;
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Exception : " + e.Message);
                    }

                    // Check cancellation
                    if (cancelTokenSource.IsCancellationRequested)
                    {
                        Logger.Error("CANCELLED!");
                        return;
                    }

                    // Cancellation during the delay makes Task.Delay throw, which ends the task
                    // instead of looping again.
                    if (needRetry && retryCount < weatherRetryMax)
                    {   // Retry
                        retryCount++;
                        Logger.Error("retry count : " + retryCount.ToString());
                        await Task.Delay(retryInterval, cancelTokenSource.Token).ConfigureAwait(false);
                    }
                    else
                    {
                        // A success, or a failure that was not a WeatherException, leaves the loop
                        // here; only exhausted retries report UpdateFailed.
                        if (!needRetry)
                        {
                            break;
                        }
                        else
                        {
                            needRetry = false;

                            // Weather / Location update failed.
                            UpdateFailed();
                            break;
                        }
                    }
                }
            });
        }

        public void Cancel()
        {
            cancelTokenSource.Cancel();
        }

        /// <summary>
        /// A thrown exception, such as a locale shorter than five characters, is caught below and
        /// leaves inited false.
        /// </summary>
        private void InitParameter()
        {
            if (inited == true)
            {
                return;
            }

            try
            {
                // Get Locale
                languageLocale = GetLanguageLocale();

                // Get Temperature scale
                GetTemperatureScale();

                // Convert Geocode From Latitude/Longitude
                if (!ConvertGeocode())
                {   // Retry if there is issue
                    Logger.Error("failed to get latitude and longitude");
                    return;
                }

                // Set only after all three lookups; GetTemperatureScale catches its own errors, so
                // only the locale or geocode can stop this.
                inited = true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception : " + e.Message);
            }
        }

        private async Task FetchWeatherAsync()
        {
            Logger.Start();
            try
            {
                // The geocode is two-decimal "lat,lon" text from ConvertGeocode, for example
                // "37.57,126.98".
                string WeatherAPIUrl = twcWXAPI +
                                       "?language=" + languageLocale +
                                       "&format=json" +
                                       "&apiKey=" + apiKey +
                                       "&geocode=" + latitude + "," + longitude +
                                        "&units=" + temperatureScale;

                string responseText = await GetResponseAsync(WeatherAPIUrl);
                Logger.Info("response : " + responseText);
                // Recorded before parsing, so a response that fails to parse still holds off
                // connection-triggered refetches for five minutes.
                lastRequestTime = DateTime.Now;

                ProcessWeatherResult(responseText);
            }
            catch (OperationCanceledException e)
            {
                Logger.Error("Message : " + e.Message);
            }
            catch (WebException we)
            {
                Logger.Error($"Message : {we.Message}, Status : {we.Status}");
                // Converted so Fetch's loop recognises the failure as retryable.
                throw new WeatherException();
            }
            catch (Exception ex)
            {
                Logger.Error("Message : " + ex.Message);
                throw new WeatherException();
            }
        }

        private async Task FetchLocationAsync()
        {
            Logger.Start();

            // The city is fetched only once per process; after WeatherData.Location is set, later
            // fetches skip this request.
            if (WeatherData.Location.IsNullOrEmpty() == false)
            {
                Logger.Error("already get location : " + WeatherData.Location);
                return;
            }

            try
            {
                string LocationAPIUrl = twcLocationAPI +
                                        "?language=" + languageLocale +
                                        "&format=json" +
                                        "&apiKey=" + apiKey +
                                        "&geocode=" + latitude + "," + longitude;

                string responseText = await GetResponseAsync(LocationAPIUrl);
                Logger.Info("response : " + responseText);

                ParseLocationResult(responseText);
            }
            catch (OperationCanceledException e)
            {
                Logger.Error("Message : " + e.Message);
            }
            catch (WebException we)
            {
                // All errors are only logged, so a failed city lookup never blocks or retries the
                // weather request.
                Logger.Error($"Message : {we.Message}, Status : {we.Status}");
            }
            catch (Exception ex)
            {
                Logger.Error("Message : " + ex.Message);
            }
        }

        /// <summary>
        /// GetResponse is a blocking call, so the request itself runs synchronously on the task's
        /// thread for up to the 30-second timeout. Cancellation is checked only before and after
        /// each step; a request already in flight is not aborted.
        /// </summary>
        private async Task<string> GetResponseAsync(string APIUrl)
        {
            Logger.Start();

            // If the cast yields null, response and stream stay null and the StreamReader
            // constructor throws, which callers turn into their error handling.
            HttpWebRequest http = WebRequest.Create(APIUrl) as HttpWebRequest;
            if (http != null)
            {
                http.Method = "GET";
                http.Timeout = requestTimeOut;    // 30 seconds
                http.AutomaticDecompression = DecompressionMethods.GZip;
            }

            cancelTokenSource.Token.ThrowIfCancellationRequested();

            // Disposing the response also releases its connection, which matters because a retry
            // opens a new one.
            using (HttpWebResponse response = http?.GetResponse() as HttpWebResponse)
            {
                string responseText = string.Empty;

                cancelTokenSource.Token.ThrowIfCancellationRequested();

                using (Stream dataStream = response?.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(dataStream))
                    {
                        responseText = await sr.ReadToEndAsync();
                    }
                }

                cancelTokenSource.Token.ThrowIfCancellationRequested();

                Logger.Info("responseText: " + responseText);

                return responseText;
            }
        }

        private void ProcessWeatherResult(string result)
        {
            Logger.Start();
            if (ParseCurrentDomainResult(result))
            {
                UpdateSuccess();
            }
            else
            {
                UpdateFailed();
            }
        }

        /// <summary>
        /// Returns true only when both a temperature and an icon path were produced. A missing JSON
        /// token makes ToString throw, and the catch turns that into false.
        /// </summary>
        private bool ParseCurrentDomainResult(string result)
        {
            Logger.Start();
            try
            {
                // Parse Json
                JObject searchResults = JObject.Parse(result);

                if (!int.TryParse(searchResults.SelectToken("iconCode").ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int weatherCode))
                {
                    Logger.Error(string.Format("Failed to parse iconCode : [{0}]", searchResults.SelectToken("iconCode")));
                }

                // The table has 48 entries, so codes 0 to 47 map to a file. For example, iconCode
                // 32 gives "weather/sunny.svg", while 48 clears the icon and makes the parse
                // report failure. A negative code throws and is caught below.
                if (weatherCode < WeatherCodeTable.Length)
                {
                    WeatherData.IconPath = "weather/" + WeatherCodeTable[weatherCode] + ".svg";
                }
                else
                {
                    Logger.Error(string.Format("invalid weathercode {0}", weatherCode));
                    WeatherData.IconPath = string.Empty;
                }

                string temperature = searchResults.SelectToken("temperature").ToString();
                // Any value but "s" is labelled Fahrenheit, so an empty scale also gets °F.
                string temperatureSign = temperatureScale == "s" ? "°C" : "°F";

                Logger.Info("Parsed Result: temperature[" + temperature + "], temperatureSign[" + temperatureSign + "], icon[" + WeatherData.IconPath + "]");

                if (temperature.IsNullOrEmpty() == false && temperatureSign.IsNullOrEmpty() == false)
                {
                    WeatherData.Temperature = temperature + " " + temperatureSign;
                }

                WeatherData.CloudCoverPhrase = searchResults.SelectToken("cloudCoverPhrase").ToString();

                // A Temperature kept from an earlier successful parse can still satisfy this
                // check, even if the current response gave an empty temperature.
                if (WeatherData.Temperature.IsNullOrEmpty() == false && WeatherData.IconPath.IsNullOrEmpty() == false)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Error("ERROR : " + e.Message);
            }

            return false;
        }

        private void ParseLocationResult(string result)
        {
            Logger.Start();
            try
            {
                // Parse Json
                JObject searchResults = JObject.Parse(result);

                // A missing "location" or "city" key throws and is caught below, leaving Location
                // empty, so the next fetch asks for the city again.
                string city = searchResults["location"]["city"].ToString();

                if (city.IsNullOrEmpty() == false)
                {
                    WeatherData.Location = city;
                }
                else
                {
                    WeatherData.Location = string.Empty; // default
                }
            }
            catch (Exception e)
            {
                Logger.Error("Message : " + e.Message);
            }
        }

        private void UpdateSuccess()
        {
            // Location is left empty in the copy, so the city stays only in WeatherData.
            UpdatedWeather updatedWeather = new UpdatedWeather()
            {
                Temperature = WeatherData.Temperature,
                IconPath = WeatherData.IconPath,
                Location = string.Empty,
                CloudCoverPhrase = WeatherData.CloudCoverPhrase
            };

            ServiceController.GetInstance().UpdateWeather(updatedWeather);

            Logger.Info(updatedWeather.Temperature + " " + updatedWeather.IconPath + " " + updatedWeather.Location + " " + updatedWeather.CloudCoverPhrase);
        }

        private void UpdateFailed()
        {
            Logger.Error("Weather update failed.");
        }

        /// <summary>
        /// Indexed directly by the numeric iconCode from the weather response; each entry is an SVG
        /// file name under "weather/".
        /// </summary>
        private static readonly string[] WeatherCodeTable =
        {
            "hurricane",
            "hurricane",
            "hurricane",
            "hurricane",
            "thunderstorm",
            "rain_snow",
            "rain_snow",
            "rain_snow",
            "rain_snow",
            "showers",
            "rain_snow",
            "partly_sunny_shower",
            "rain",
            "light_snow",
            "snow",
            "light_snow",
            "snow",
            "ice",
            "light_snow",
            "sand_storm",
            "fog",
            "fog",
            "fog",
            "wind",
            "wind",
            "ice",
            "cloudy",
            "cloudy",
            "cloudy",
            "partly_sunny",
            "partly_sunny",
            "clear",
            "sunny",
            "mostly_clear",
            "partly_sunny",
            "rain_snow",
            "hot",
            "thunderstorm",
            "thunderstorm",
            "rain",
            "rain",
            "snow",
            "snow",
            "snow",
            "sunny",
            "rain",
            "snow",
            "thunderstorm"
        };

        /// <summary>
        /// The disposedValue guard makes a second call a no-op apart from SuppressFinalize.
        /// </summary>
        public void Dispose()
        {
            Logger.Start();

            if (!disposedValue)
            {
                disposedValue = true;
                // Cancelling first lets any running Fetch loop see the request at its next check
                // and stop; unregistering stops connection events from starting new fetches.
                cancelTokenSource.Cancel(); // In order for the pending tasks to complete execution
                cancelTokenSource.Dispose();
                UnregisterConnectionCallback();
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both conditions are needed: a known connection type whose state is not yet Connected
        /// still counts as unavailable.
        /// </summary>
        private bool IsNetworkAvailable()
        {
            ConnectionItem currentConnection = ConnectionManager.CurrentConnection;
            Logger.Warn($"Connection Type : {currentConnection.Type} | Connection State : {currentConnection.State}");
            return currentConnection.Type != ConnectionType.Disconnected && currentConnection.State == ConnectionState.Connected;
        }

        /// <summary>
        /// The same handler is attached to four events, so one network change can call it several
        /// times. The five-minute throttle in OnConnectionChanged cuts down on repeat fetches.
        /// </summary>
        private void RegisterConnectionCallback()
        {
            try
            {
                ConnectionManager.ConnectionTypeChanged += OnConnectionChanged;
                ConnectionManager.EthernetCableStateChanged += OnConnectionChanged;
                WiFiManager.ConnectionStateChanged += OnConnectionChanged;
                WiFiManager.DeviceStateChanged += OnConnectionChanged;
                Logger.Info("Register ConnectionCallback");
            }
            catch (Exception e)
            {
                Logger.Error("Message : " + e.Message);
            }
        }

        private void UnregisterConnectionCallback()
        {
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionChanged;
                ConnectionManager.EthernetCableStateChanged -= OnConnectionChanged;
                WiFiManager.ConnectionStateChanged -= OnConnectionChanged;
                WiFiManager.DeviceStateChanged -= OnConnectionChanged;
                Logger.Info("Unregister ConnectionCallback");
            }
            catch (Exception e)
            {
                Logger.Error("Message : " + e.Message);
            }
        }

        /// <summary>
        /// Runs on whatever thread raises the network event; Fetch immediately moves the work to a
        /// background task.
        /// </summary>
        private void OnConnectionChanged(object sender, EventArgs e)
        {
            Logger.Info("OnConnectionChanged Callback called");

            // For example, a response read at minute 0 and an event at minute 3 give 3 < 5, so the
            // event is ignored. An event at minute 6 goes on to the network check.
            if (DateTime.Now.Subtract(lastRequestTime).TotalMinutes < networkConnectTryInterval)
            {
                return;
            }

            if (IsNetworkAvailable())
            {
                Logger.Info("Network is available now, start");

                Fetch();
            }
            // else ignore
        }

        /// <summary>
        /// Defaults to "en-US" when the setting is empty.
        /// </summary>
        private string GetLanguageLocale()
        {
            string locale = "en-US";
            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out string locale_string);
            if (string.IsNullOrEmpty(locale_string))
            {
                Logger.Error("Failed to get the country, use en-US");
            }
            else
            {
                // Keeps the first five characters and swaps the separator, so "en_US.UTF-8"
                // becomes "en-US". A shorter value throws, and InitParameter catches it.
                locale = locale_string.Substring(0, 5).Replace('_', '-');
            }
            Logger.Error("language:" + locale);
            return locale;
        }

        /// <summary>
        /// Returns false on empty or unparsable settings without changing the stored coordinates,
        /// so InitParameter leaves inited false.
        /// </summary>
        private bool ConvertGeocode()
        {
            Logger.Start();

            try
            {
                SystemSettings.GetValueString(SystemSettingsKey.LatitudeOfWeatherLocation, out string latitudeString);
                SystemSettings.GetValueString(SystemSettingsKey.LongitudeOfWeatherLocation, out string longitudeString);

                if (latitudeString.IsNullOrEmpty() || longitudeString.IsNullOrEmpty())
                {   // DO Retry
                    return false;
                }

                // Invariant culture means the settings must use a dot decimal separator; "37,5665"
                // would not parse as 37.5665.
                if (!float.TryParse(latitudeString, NumberStyles.Any, CultureInfo.InvariantCulture, out float latitudeTmp))
                {
                    return false;
                }
                if (!float.TryParse(longitudeString, NumberStyles.Any, CultureInfo.InvariantCulture, out float longitudeTmp))
                {
                    return false;
                }

                // ToString("0.00") rounds to two decimals in the current culture, and the Replace
                // turns a comma separator into a dot. For example, 37.5665 becomes "37.57" even
                // where the culture would write "37,57".
                latitude = latitudeTmp.ToString("0.00").Replace(",", ".");
                longitude = longitudeTmp.ToString("0.00").Replace(",", ".");

                Logger.Error("Converted Geocode: [latitude: " + latitude + ", longitude: " + longitude + "]");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Message : " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Sets the static temperatureScale instead of returning it, and never throws to
        /// InitParameter.
        /// </summary>
        private void GetTemperatureScale()
        {
            Logger.Start();

            try
            {
                // Set before reading the country, so an empty country or any failure leaves
                // Celsius ("s").
                temperatureScale = "s";

                SystemSettings.GetValueString(SystemSettingsKey.CountryCode, out string country);
                if (string.IsNullOrEmpty(country))
                {
                    Logger.Error("Failed to get the country, so get celsious scale");
                }
                else if (FahrenheitCountryList.Contains(country))
                {
                    // Only countries in FahrenheitCountryList reach this line; for example, "US"
                    // selects "e" and the °F label.
                    temperatureScale = "e";
                }
            }
            catch (Exception e)
            {
                Logger.Error("Message : " + e.Message);
            }
        }
    }
}
