/*
 * Builds an NFT card as an ImageTileOverlay with a title, a main image, a sub image and an
 * info-tray tag image, all filled from the plugin's UIJson. Create builds the tile, adjusts its
 * sub-elements and calls UpdateView, which caches the extension icon names in fields.
 * UpdateImageBasedOnDummy and UpdateSize then read those fields, so they reflect the last
 * UpdateView call. Focus changes show or hide the info tray and the text tile.
 * GetRequiredImageUrls reads the JSON again on its own and lists only the icons that start with
 * http.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;


namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class VPLifestyleNFTCard : LifestyleViewPluginBase
    {
        public static new readonly string CLASS_ID = "VPLifestyleNFTCard";
        public static new readonly string DOXYGEN = "This ViewPlugin is for lifestyle NFT UI Element";

        /// <summary>
        /// Set in Create; the focus handlers and Update return early while it is null, but
        /// UpdateImageBasedOnDummy and UpdateSize use it without a check.
        /// </summary>
        private ImageTileOverlay tileCard;
        private InfoTray infoTray;
        private TextTileSingleLine textTileSingleLine1;

        protected override UnitSize unfocusedSize => GUICommonDef.NFT_CARD_SIZE(PortraitMode);
        /// <summary>
        /// Written by UpdateView from the "extension" object and read later by
        /// UpdateImageBasedOnDummy and UpdateSize; each becomes null when its key or the extension
        /// object is missing.
        /// </summary>
        private string nftAppIcon = string.Empty;
        private string nftTagIcon = string.Empty;
        private string defaultFocusedIcon = string.Empty;

        public VPLifestyleNFTCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC(nameof(VPLifestyleNFTCard));
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleNFTCard(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", s1: ClassID, s2: InstanceID);

            base.Create(myView, entity);
            FocusLine = FocusLineEffect.Inside;

            // The info-tray list starts with one empty entry; UpdateImageBasedOnDummy later
            // replaces it with either the tag icon path or an empty list.
            tileCard = new ImageTileOverlay("C_ImageTileOverlay_02")
            {
                UnitSize = unfocusedSize,
                InfoTrayResourceURLList = new List<string>() { string.Empty },
            };
            tileCard.EnableTouch();

            infoTray = tileCard.GetElement("InfoTray") as InfoTray;
            textTileSingleLine1 = tileCard.GetElement("TextTile") as TextTileSingleLine;
            // The text tile starts hidden, and only OnFocused makes it visible.
            textTileSingleLine1?.Hide();

            // Fixing the secondary text box at zero width makes it take no horizontal space in the
            // text tile.
            if (textTileSingleLine1?.GetElement("SubText1") is TextBox subTextBox)
            {
                subTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                subTextBox.UnitSizeWidth = 0;
            }

            if (tileCard.GetElement("MainImage") is ImageBox mainImage)
            {
                mainImage.ScaleType = ImageBox.ScaleTypes.Cover;
            }

            if (tileCard.GetElement("MainInfo") is TextTileSingleLine mainInfo)
            {
                if (mainInfo.GetElement("InfoArea") is Layout infoArea)
                {
                    // The padding depends on PortraitMode, and UpdateSize reapplies the same
                    // values when the size is refreshed.
                    infoArea.LayoutParam.Padding.Left = GUICommonDef.NFT_INFOAREA_PADDING_LEFT_RIGHT(PortraitMode);
                    infoArea.LayoutParam.Padding.Right = GUICommonDef.NFT_INFOAREA_PADDING_LEFT_RIGHT(PortraitMode);
                }

                if (mainInfo.GetElement("MainText") is TextBox mainText)
                {
                    mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                }
            }

            myView.Add(tileCard);

            // Important: this should be set after all components are added.
            // otherwise, 0x0 size will be set.
            myView.UnitSize = unfocusedSize;

            // Content is filled in before UpdateLayout so that the first layout pass uses the
            // title and images.
            UpdateView(entity);
            tileCard.UpdateLayout();
        }

        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", s1: ClassID, s2: InstanceID);
            EraseUtil.DisposeAndEraseComponent(ref tileCard);
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // This guard covers focus events that arrive before Create has built the tile.
            if (tileCard == null)
            {
                return;
            }

            tileCard.SetFocus();
            infoTray?.Show();
            textTileSingleLine1?.Show();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            if (tileCard == null)
            {
                return;
            }

            tileCard.KillFocus();
            infoTray?.Hide();
            textTileSingleLine1?.Hide();
            base.OnUnfocused(selected, notifyEvent);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", s1: ClassID, s2: InstanceID);
            base.Update(entity);

            if (tileCard == null)
            {
                return;
            }

            // UpdateView runs only after the null check, because it writes to tileCard without
            // checking it.
            UpdateView(entity);
            tileCard.UpdateLayout();
        }

        void UpdateView(Entity entity)
        {
            // A missing "title" key leaves the main text null. A missing "extension" object leaves
            // all three cached icon fields null, which the later IsNullOrEmpty checks treat as
            // absent.
            var nftTitle = ((JToken)UIJson)?.Value<string>("title");
            var extentions = ((JToken)UIJson)?.Value<JObject>("extension");
            nftAppIcon = extentions?.Value<string>("nft_app_icon");
            nftTagIcon = extentions?.Value<string>("nft_tag_icon");
            defaultFocusedIcon = extentions?.Value<string>("default_focused_icon");

            tileCard.MainText = nftTitle;
            UpdateImageBasedOnDummy();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        /// <summary>
        /// In dummy mode all three image sources are cleared and the method returns early. Each
        /// property is written only when its value differs, so unchanged values are not assigned
        /// again.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                if (tileCard.MainImageResourceURL != string.Empty)
                {
                    tileCard.MainImageResourceURL = string.Empty;
                }

                if (tileCard.SubImageResourceURL != string.Empty)
                {
                    tileCard.SubImageResourceURL = string.Empty;
                }

                if (tileCard.InfoTrayResourceURLList?.Count > 0)
                {
                    tileCard.InfoTrayResourceURLList = new List<string>();
                }

                return;
            }

            // If GetPath returns null or empty and default_focused_icon is, for example,
            // "img.png", the main image uses "img.png" exactly as given, without resolving it
            // through GetPath.
            string focusedIconPath = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(focusedIcon);

            if (string.IsNullOrEmpty(focusedIconPath) && !string.IsNullOrEmpty(defaultFocusedIcon))
            {
                focusedIconPath = defaultFocusedIcon;
            }

            if (tileCard.MainImageResourceURL != focusedIconPath)
            {
                tileCard.MainImageResourceURL = focusedIconPath;
            }

            string nftAppIconPath = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(nftAppIcon);
            if (tileCard.SubImageResourceURL != nftAppIconPath)
            {
                tileCard.SubImageResourceURL = nftAppIconPath;
            }

            // A tag icon produces a one-entry info-tray list and resizes the tray's first image to
            // the NFT tag size. Without a tag icon the list is emptied.
            if (!string.IsNullOrEmpty(nftTagIcon))
            {
                string nftTagIconPath = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(nftTagIcon);

                tileCard.InfoTrayResourceURLList = new List<string>() { nftTagIconPath };

                if (infoTray?.GetElement("Image1") is ImageBox nftTagImage)
                {
                    nftTagImage.UnitSize = GUICommonDef.NFT_TAG_SIZE(PortraitMode);
                    infoTray?.UpdateLayout();
                }
            }
            else
            {
                tileCard.InfoTrayResourceURLList = new List<string>();
            }

            // After the list is rebuilt, tray visibility is set to match the current focus state,
            // in the same way OnFocused and OnUnfocused set it.
            if (Focused)
            {
                infoTray?.Show();
            }
            else
            {
                infoTray?.Hide();
            }
        }

        /// <summary>
        /// Reapplies the orientation-dependent sizes and paddings. The tag image is resized only if
        /// the last UpdateView found a tag icon.
        /// </summary>
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            tileCard.UnitSize = unfocusedSize;

            if (tileCard.GetElement("MainInfo") is TextTileSingleLine mainInfo)
            {
                if (mainInfo.GetElement("InfoArea") is Layout infoArea)
                {
                    infoArea.LayoutParam.Padding.Left = GUICommonDef.NFT_INFOAREA_PADDING_LEFT_RIGHT(PortraitMode);
                    infoArea.LayoutParam.Padding.Right = GUICommonDef.NFT_INFOAREA_PADDING_LEFT_RIGHT(PortraitMode);
                }
            }

            if (!string.IsNullOrEmpty(nftTagIcon))
            {
                if (infoTray?.GetElement("Image1") is ImageBox nftTagImage)
                {
                    nftTagImage.UnitSize = GUICommonDef.NFT_TAG_SIZE(PortraitMode);
                }
            }
        }

        /// <summary>
        /// Local variables shadow the cached fields, so the result comes straight from UIJson and
        /// does not depend on UpdateView having run. Every entry is typed ThumbsIcon; for example,
        /// an http app icon with a non-http tag icon adds only the app icon, plus focusedIcon if
        /// that is http too.
        /// </summary>
        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            List<(string, LifeStyleIconTypes)> ret = new List<(string, LifeStyleIconTypes)>();
            if (CommonFunction.StringStartWithHttp(focusedIcon))
            {
                ret.Add((focusedIcon, LifeStyleIconTypes.ThumbsIcon));
            }
            var extentions = ((JToken)UIJson)?.Value<JObject>("extension");
            var nftAppIcon = extentions?.Value<string>("nft_app_icon");
            var nftTagIcon = extentions?.Value<string>("nft_tag_icon");

            if (CommonFunction.StringStartWithHttp(nftAppIcon))
            {
                ret.Add((nftAppIcon, LifeStyleIconTypes.ThumbsIcon));
            }
            if (CommonFunction.StringStartWithHttp(nftTagIcon))
            {
                ret.Add((nftTagIcon, LifeStyleIconTypes.ThumbsIcon));
            }

            return ret;
        }
    }
}
