/*
 * Shows the picture style as a setting that cycles on selection. The constructor asks
 * QuickSettingControl for the available styles and builds one element per style in the same order
 * as styleList, so an index from styleList.IndexOf picks the matching element. Run subscribes to
 * the ART_EFFECTS_MODE vconf key and OnExit unsubscribes, so outside changes move the highlight
 * only between those calls. Selection steps to the next style, except on Art, where a popup
 * service is invoked and only its turn_off button switches to Photo.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;


namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingArtEffect : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.arteffect";
        /// <summary>
        /// Re-read from QuickSettingControl before each decision; OnPopupButtonClick reads it as
        /// the style the popup was opened from.
        /// </summary>
        private PictureStyleType currentStyle;
        /// <summary>
        /// Parallel to Elements: index i here is the style of Elements[i].
        /// </summary>
        private List<PictureStyleType> styleList;

        public SettingArtEffect(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            const int ZERO = 0;
            int index = ZERO;
            int currentIndex = ZERO;
            styleList = new List<PictureStyleType>();
            QuickSettingEventArgs pAgrs;
            QuickSettingControl.Instance.GetPictureStyleInfo(out pAgrs);
            // Sized to the value list so each style fills exactly one slot.
            Elements = new Element[pAgrs.valueList.Count];
            foreach (PictureStyleType pictureStyleType in pAgrs.valueList)
            {
                styleList.Add(pictureStyleType);
                Elements[index++] = new SettingArtEffectElement(this, pictureStyleType);
            }
            currentStyle = (PictureStyleType)pAgrs.valueInfo.currentValue;
            currentIndex = styleList.IndexOf(currentStyle);
            CurrentElement = Elements[currentIndex];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingArtEffect(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Subscribed after base.Run; OnExit removes the same callback before base.OnExit.
            Tizen.TV.System.Vconf.NotifyKeyChanged(CommonVconfKeys.ART_EFFECTS_MODE, ArtEffectChangedCB, global::System.IntPtr.Zero);
        }

        public override void OnExit()
        {
            Tizen.TV.System.Vconf.IgnoreKeyChanged(CommonVconfKeys.ART_EFFECTS_MODE, ArtEffectChangedCB);
            base.OnExit();
        }

        private void ArtEffectChangedCB(global::System.IntPtr node, global::System.IntPtr userData)
        {
            currentStyle = QuickSettingControl.Instance.GetPictureStyle();
            int index = styleList.IndexOf(currentStyle);
            // The reference check skips UpdateItem when the highlight already matches, such as
            // after OnSelected has moved it itself.
            if (ReferenceEquals(CurrentElement, Elements[index]) == false)
            {
                CurrentElement = Elements[index];
                UpdateItem();
            }
        }

        /// <summary>
        /// Art is read as the effect being on, so turning it off asks first; all other styles
        /// step to the next one.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            currentStyle = QuickSettingControl.Instance.GetPictureStyle();
            if (currentStyle == PictureStyleType.Art)
            {
                // If the popup service is not ready, selecting while on Art does nothing.
                if (ServiceManager.GetInstance().IsServiceReady("turn_off_art_effect_popup"))
                {
                    ServiceManager.GetInstance().InvokeService("turn_off_art_effect_popup",
                                                                 new Dictionary<string, string>()
                                                                 {
                                                                     {"popup_data",  GetTurnOffArtEffectPopupData()}
                                                                 }, OnPopupButtonClick);
                }
            }
            else
            {
                // With three styles and the current one at index 2, (2 + 1) % 3 gives 0 and wraps
                // to the first; a style not in the list gives IndexOf -1 and also lands on 0.
                int index = (styleList.IndexOf(currentStyle) + 1) % styleList.Count;
                currentStyle = styleList[index];
                // The device style is set first, then the highlight moves and the item is redrawn.
                QuickSettingControl.Instance.SetPictureStyle(currentStyle);
                CurrentElement = Elements[index];
                UpdateItem();
            }
        }

        /// <summary>
        /// The title formats the TurnOffArtEffectSetting message with the ArtEffect text as its
        /// first argument.
        /// </summary>
        private string GetTurnOffArtEffectPopupData()
        {
            //update proper popup data
            string text = string.Format(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.TurnOffArtEffectSetting), ResourceHelper.GetText(ResourceHelper.TextType.ArtEffect));
            TurnOffArtEffectPopupData data = new TurnOffArtEffectPopupData()
            {
                PopupTitle = text,
                PopupImageUrl = ResourceHelper.GetResourcePath("option/lifestyle_home_option_popup_img_art_effect.svg"),
                PopupSubtitle = ResourceHelper.GetText(ResourceHelper.TextType.ArtEffect),
                PopupDescription = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.ArtEffectDesc),
                CancelButton = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel),
                TurnOffButton = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.TurnOff)
            };
            // The JSON string is what OnSelected passes to the popup service as "popup_data".
            return Newtonsoft.Json.JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Result callback from the popup service; anything other than a Dictionary&lt;string,
        /// string&gt; is logged and dropped.
        /// </summary>
        private void OnPopupButtonClick(object obj)
        {
            Dictionary<string, string> dict = obj as Dictionary<string, string>;
            if (dict == null)
            {
                FSLogger.ErrorC("the param is null !!");
                return;
            }

            // A missing key reads as empty, so any event other than button_click is ignored
            // without a log.
            string event_type = dict.ContainsKey("event_type") ? dict["event_type"] : string.Empty;
            if (event_type == "button_click")
            {
                string clickButton = dict.ContainsKey("button_name") ? dict["button_name"] : string.Empty;
                if (clickButton == "turn_off")
                {
                    FSLogger.ErrorC("turn off button clicked");
                    // currentStyle was set to Art when the popup was requested, so this normally
                    // moves from Art to the Photo index.
                    int fromIndex = styleList.IndexOf(currentStyle);
                    int toIndex = styleList.IndexOf(PictureStyleType.Photo);

                    // Equal indexes mean the style is already Photo, so nothing is set or redrawn.
                    if (fromIndex != toIndex)
                    {
                        FSLogger.ErrorC("change Art Effect from %s1 -> %s2", FSLogger.GetEnumName(styleList[fromIndex]), FSLogger.GetEnumName(styleList[toIndex]));
                        currentStyle = styleList[toIndex];
                        QuickSettingControl.Instance.SetPictureStyle(currentStyle);
                        CurrentElement = Elements[toIndex];
                        UpdateItem();
                    }
                }
                else if (clickButton == "cancel")
                {
                    FSLogger.ErrorC("cancel button clicked , do nothing");
                }
                else
                    FSLogger.ErrorC("button [%s1] is not supported", clickButton);
            }
        }
    }

    class SettingArtEffectElement : Element
    {
        private PictureStyleType pictureStyle;
        /// <summary>
        /// Stores the style this element stands for; Update renders it through
        /// ResourceSettingArtEffect keyed by the enum's integer value.
        /// </summary>
        public SettingArtEffectElement(Entity parent, PictureStyleType pictureStyle) : base(parent)
        {
            this.pictureStyle = pictureStyle;
        }

        public override void Update()
        {
            UIJson = ResourceSettingArtEffect.Data((int)pictureStyle).ToString();
        }
    }
}
