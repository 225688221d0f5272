/*
 * Turns a Life service record into display state for a dynamic-list card. Assigning Data stores
 * the record, parses its RenderingData JSON and then raises a blanket change notification. Parsing
 * picks a view type and fills the service name, tutorial text and image, info text, energy graph
 * values or home-care device entries. Energy and HomeCare records first look for a card with their
 * specific body section and fall back to the plain tutorial layout when none matches. Parsed
 * values live in private fields that later parses overwrite but never reset as a whole.
 */
using Newtonsoft.Json.Linq;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.ViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MimeVex.STComponent.ViewModels.Items
{
    /// <summary>
    /// One row of the home-care card. Ordinary entries fill DeviceName and DeviceUrl, while the
    /// entry at index 3 fills only the MoreInfo fields.
    /// </summary>
    public class HomeCareDeviceData
    {
        public string DeviceName { get; set; }
        public string DeviceUrl { get; set; }
        public string MoreInfoName { get; set; }
        public string MoreInfoDescription { get; set; }
        public string MoreInfoUrl { get; set; }

        /// <summary>
        /// The parameterless form starts the name and URL as empty strings; the MoreInfo fields
        /// stay null unless they are set.
        /// </summary>
        public HomeCareDeviceData() : this(string.Empty, string.Empty) { }
        public HomeCareDeviceData(string deviceName, string deviceUrl)
        {
            DeviceName = deviceName;
            DeviceUrl = deviceUrl;
        }
    }

    /// <summary>
    /// Values for the two-bar energy cost graph, filled from the first two entries of a barGraphV2
    /// list.
    /// </summary>
    public class EnergyData
    {
        public string InfoText { get; set; }
        public string FirstGraphTitle { get; set; }
        public string SecondGraphTitle { get; set; }
        public string FirstGraphCost { get; set; }
        public string SecondGraphCost { get; set; }
        public double FirstGraphPercent { get; set; }
        public double SecondGraphPercent { get; set; }

        public EnergyData() {}
    }

    public class LifeItemViewModel : IDynamicItemViewModel, INotifyPropertyChanged
    {

        private string serviceName = string.Empty;
        private string tutorialInfoText = string.Empty;
        private string tutorialImgUrl = string.Empty;
        private string infoName = string.Empty;
        private string infoText = string.Empty;

        private List<HomeCareDeviceData> homeCareDeviceList = new List<HomeCareDeviceData>();
        private EnergyData energyData = new EnergyData();

        private Life data;
        public virtual Life Data
        {
            get
            {
                return data;
            }
            set
            {
                SetData(value);
            }
        }

        /// <summary>
        /// These pass-through getters return an empty string instead of null while no record has
        /// been assigned.
        /// </summary>
        public string InstalledAppId
        {
            get
            {
                return Data?.InstalledAppId ?? string.Empty;
            }
        }
        public string EndPointAppId
        {
            get
            {
                return Data?.EndPointAppId ?? string.Empty;
            }
        }
        public string AppInternalName
        {
            get
            {
                return Data?.AppInternalName ?? string.Empty;
            }
        }
        public string LocationId
        {
            get
            {
                return Data?.LocationId ?? string.Empty;
            }
        }
        public string pluginId
        {
            get
            {
                return Data?.PluginId ?? string.Empty;
            }
        }
        public string RenderingData
        {
            get
            {
                return Data?.RenderingData ?? string.Empty;
            }
        }
        /// <summary>
        /// Unlike the getters above, this one reads Data without a null check, so a record must be
        /// assigned before it is read.
        /// </summary>
        public LifeType LifeDataType
        {
            get
            {
                return Data.Type;
            }
        }

        public ItemGridSize GridSize => new ItemGridSize(2, 1);
        /// <summary>
        /// This starts as life:basic and is switched only by the energy and home-care parsers,
        /// including their fallbacks. The branch for other types leaves whatever value an earlier
        /// parse set.
        /// </summary>
        private string viewType = "life:basic";
        public virtual string ViewType
        {
            get
            {
                return viewType;
            }
        }

        public string ServiceName
        {
            get
            {
                return serviceName;
            }
        }

        public string TutorialInfoText
        {
            get
            {
                return tutorialInfoText;
            }
        }

        public string TutorialImgUrl
        {
            get
            {
                return tutorialImgUrl;
            }
        }

        public string InfoName
        {
            get
            {
                return infoName;
            }
        }

        public string InfoText
        {
            get
            {
                return infoText;
            }
        }

        public List<HomeCareDeviceData> HomeCareDeviceList
        {
            get
            {
                return homeCareDeviceList;
            }
        }

        public EnergyData EnergyData
        {
            get
            {
                return energyData;
            }
        }

        #region PARSING RENDERINGDATA
        /// <summary>
        /// Strips font markup by removing closing font tags and returning the text after the first
        /// '&gt;'. For example, "&lt;font color=x&gt;Cost&lt;/font&gt;" becomes "&lt;font
        /// color=x&gt;Cost", which splits into "&lt;font color=x" and "Cost", so "Cost" is
        /// returned. With no '&gt;' left, the original input is returned unchanged.
        /// </summary>
        private string GetSplitText(string txt)
        {
            string removedTxt = txt.Replace("</font>", "");
            if (removedTxt.Split(">").Length >= 2)
            {
                return removedTxt.Split(">")[1];
            }
            return txt;
        }
        /// <summary>
        /// Uses the first card whose barGraphV2 section has type PERCENT_COST_GRAPH for the energy
        /// layout, and stops looking there.
        /// </summary>
        private void ParsingEnergyData(JArray cardList)
        {
            bool ret = false;
            foreach (var card in cardList)
            {
                var basicCard = (JObject)card;
                string version = GetVersionOfCard(basicCard);
                // GetVersionOfCard picks basicV6 or basicV5 as the wrapper key that holds the
                // card's name and body.
                var body = ((JObject)basicCard[version]["body"]).Value<JObject>();

                if (body.ContainsKey("barGraphV2"))
                {
                    var barGraphV2 = ((JObject)body["barGraphV2"]).Value<JObject>();
                    if (barGraphV2.ContainsKey("type"))
                    {
                        ZenlaLix.Common.Logger.Info("TYPE EXISTS");
                        if (barGraphV2["type"].ToString().Equals("PERCENT_COST_GRAPH"))
                        {
                            viewType = "life:energy";
                            ParsingEnergyCard(basicCard);
                            ret = true;
                            break;
                        }
                    }
                }
            }

            // When no card matched, every card is parsed as a tutorial card in order, so the name
            // and image of the last card are the ones kept.
            if (ret == false)
            {
                foreach (var card in cardList)
                {
                    var basicCard = (JObject)card;
                    ZenlaLix.Common.Logger.Info($"card : {basicCard}");
                    viewType = "life:basic";
                    ParsingNoDeviceCard(basicCard);
                }
            }
        }

        /// <summary>
        /// Follows the same two-pass scheme as the energy parser, but the first card whose body has
        /// an items section selects the home-care layout.
        /// </summary>
        private void ParsingHomeCareData(JArray cardList)
        {
            bool ret = false;
            foreach (var card in cardList)
            {
                var basicCard = (JObject)card;
                string version = GetVersionOfCard(basicCard);
                var body = ((JObject)basicCard[version]["body"]).Value<JObject>();

                if (body.ContainsKey("items"))
                {
                    viewType = "life:homecare";
                    ParsingHomeCareCard(basicCard);
                    ret = true;
                    break;
                }
            }

            if (ret == false)
            {
                foreach (var card in cardList)
                {
                    var basicCard = (JObject)card;
                    ZenlaLix.Common.Logger.Info($"card : {basicCard}");
                    viewType = "life:basic";
                    ParsingNoDeviceCard(basicCard);
                }
            }
        }

        /// <summary>
        /// This is the public entry point, which SetData calls after storing a record. A missing
        /// record or empty RenderingData leaves all parsed fields as they were.
        /// </summary>
        public void ParsingRenderingData()
        {
            if (data == null || data.RenderingData.IsNullOrEmpty())
            {
                Logger.Info("RenderingData is null.");
                return;
            }

            // JObject.Parse throws on malformed JSON, and nothing on this path catches the
            // exception.
            var serviceJson = JObject.Parse(data?.RenderingData);
            ZenlaLix.Common.Logger.Info($"service json : {serviceJson}");
            if (serviceJson.ContainsKey("serviceName"))
            {
                serviceName = serviceJson["serviceName"].ToString();
            }
			
            if (serviceJson.ContainsKey("cards"))
            {
                var cardList = serviceJson["cards"].Value<JArray>();

                // Only Energy and HomeCare have card layouts. Any other type shows its type name
                // as the tutorial text, together with a fixed image.
                if (LifeDataType == LifeType.Energy)
                {
                    ParsingEnergyData(cardList);
                }
                else if (LifeDataType == LifeType.HomeCare)
                {
                    ParsingHomeCareData(cardList);
                }
                else
                {
                    ZenlaLix.Common.Logger.Info($"Data type is Exceptional : {LifeDataType}");
                    tutorialInfoText = $"DataType : {LifeDataType}";
                    tutorialImgUrl = "https://images.example/v3_acc/homecare_service_card_normal.png";
                }
            }
            else
            {
                ZenlaLix.Common.Logger.Info("There is no 'cards' key in json.");
            }
        }

        /// <summary>
        /// Returns basicV6 when both keys exist, then basicV5, and otherwise an empty string.
        /// </summary>
        private string GetVersionOfCard(JObject card)
        {
            string ret = string.Empty;
            if (card.ContainsKey("basicV6"))
            {
                ret = "basicV6";
            }
            else if (card.ContainsKey("basicV5"))
            {
                ret = "basicV5";
            }

            return ret;
        }

        /// <summary>
        /// Fills the tutorial text and image. Energy names pass through GetSplitText to drop
        /// markup, home-care names are used as they are, and other types leave the text unchanged.
        /// </summary>
        private void ParsingNoDeviceCard(JObject card)
        {
            string version = GetVersionOfCard(card);

            if (!version.IsNullOrEmpty())
            {
                if (LifeDataType == LifeType.Energy)
                {
                    tutorialInfoText = GetSplitText(card[version]["name"].ToString());
                }
                else if (LifeDataType == LifeType.HomeCare)
                {
                    tutorialInfoText = card[version]["name"].ToString();
                }
            }

            // The image URL is read from body.image.url whatever the life type is.
            tutorialImgUrl = card[version]["body"]["image"]["url"].ToString();
        }

        private void ParsingEnergyCard(JObject card)
        {
            string version = GetVersionOfCard(card);

            if (!version.IsNullOrEmpty())
            {
                var body = ((JObject)card[version]["body"]).Value<JObject>();
                if (body.ContainsKey("barGraphV2"))
                {
                    // A fresh EnergyData replaces the old one, so graph values from a previous
                    // record do not carry over.
                    energyData = new EnergyData();
                    infoText = GetSplitText(card[version]["name"].ToString());
                    var barList = body["barGraphV2"]["list"];

                    ZenlaLix.Common.Logger.Info($"barlist : {barList}");
                    var energyArray = barList.Value<JArray>();
                    // Reads exactly the first two list entries; the header, percent and cost of
                    // each feed the first and second graph respectively.
                    var firstEnergy = energyArray[0];
                    energyData.FirstGraphTitle = GetSplitText(firstEnergy["header"].ToString());
                    energyData.FirstGraphPercent = firstEnergy["percent"].Value<double>();
                    energyData.FirstGraphCost = firstEnergy["cost"].ToString();

                    var secondEnergy = energyArray[1];
                    energyData.SecondGraphTitle = GetSplitText(secondEnergy["header"].ToString());
                    energyData.SecondGraphPercent = secondEnergy["percent"].Value<double>();
                    energyData.SecondGraphCost = secondEnergy["cost"].ToString();
                }
            }
        }

        private void ParsingHomeCareCard(JObject card)
        {
            try
            {
                string version = GetVersionOfCard(card);

                if (!version.IsNullOrEmpty())
                {
                    var body = ((JObject)card[version]["body"]).Value<JObject>();
                    if (body.ContainsKey("items"))
                    {
                        infoText = GetSplitText(card[version]["name"].ToString());
                        var deviceList = body["items"]["list"];

                        ZenlaLix.Common.Logger.Info($"devicelist : {deviceList}");
                        var deviceListArray = deviceList.Value<JArray>();

                        ZenlaLix.Common.Logger.Info($"deviceListArray : {deviceListArray.Count}");
                        // Clearing first makes the list hold only the current card's entries
                        // instead of accumulating across parses.
                        homeCareDeviceList.Clear();
                        for (int i=0; i<deviceListArray.Count; i++)
                        {
                            var device = deviceListArray[i];

                            HomeCareDeviceData tmpData = new HomeCareDeviceData();
                            ZenlaLix.Common.Logger.Info($"device : {device}");
                            // The fourth entry becomes the more-info tile, taking its name,
                            // description and icon URL into the MoreInfo fields, while every other
                            // entry uses its description as the device name. The fourth entry is
                            // still appended, so its DeviceName and DeviceUrl stay empty strings.
                            if (i==3)
                            {
                                tmpData.MoreInfoName = GetSplitText(device["name"].ToString());
                                tmpData.MoreInfoDescription = GetSplitText(device["description"].ToString());
                                tmpData.MoreInfoUrl = device["icon"]["url"].ToString();
                            }
                            else
                            {
                                tmpData.DeviceName = GetSplitText(device["description"].ToString());
                                tmpData.DeviceUrl = device["icon"]["url"].ToString();
                            }
                            homeCareDeviceList.Add(tmpData);
                        }
                        
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged here, and any entries added before the failure stay in
                // the list.
                Logger.Error("Exception Message is " + e.Message + " Trace is " + e.StackTrace);
            }
        }

#endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The default empty name is what SetData passes, which binding listeners conventionally
        /// treat as all properties having changed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// A null record is ignored, which keeps the previous record and its parsed state.
        /// </summary>
        private void SetData(Life newData)
        {
            if (newData == null)
            {
                Logger.Info("New Data is null");
                return;
            }

            Logger.Info($"New Data : {newData}");
            data = newData;
            ParsingRenderingData();
            // The notification is raised after parsing, so bound views read the new view type and
            // parsed fields rather than the old ones.
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Builds a summary for logging: the service name plus the tutorial text and tutorial image
        /// URL.
        /// </summary>
        public override string ToString()
        {
            return "service name : " + serviceName + ", infoText: " + tutorialInfoText + ", imgUrl : " + tutorialImgUrl;
        }
    }
}
