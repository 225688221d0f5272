/*
 * Scene preview card: a JSON payload sets the title and an ImageBox icon, and a lazily built
 * ActionIcon shows the scene's run state. BindItemData creates the ActionIcon and starts it in
 * ready. UpdateItemData skips payloads that match the cached icon, title, running state and
 * marker; otherwise it updates the icon, plays the animation named by the marker and shows a toast
 * on fail. Selecting the card plays the progress animation, and because PlayAnimation needs the
 * ActionIcon that BindItemData creates, a bind has to come before an update or a selection.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.System;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Tizen.TV.FLUX.Component;
using ViewPluginDigitalButlerPreview.Animation;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    internal class DBPreviewSceneView : DBPreviewBaseDeviceView
    {
        /// <summary>
        /// Icon child of DeviceIconArea; scene cards only ever create an ImageBox here.
        /// </summary>
        private Component newDeviceIcon;
        /// <summary>
        /// deviceIcon, deviceName, result and currentMarker hold the last applied payload, which
        /// UpdateItemData compares against to skip unchanged ones.
        /// </summary>
        private string deviceIcon = "";
        private string deviceName = "";
        private bool result;
        /// <summary>
        /// Set by every PlayAnimation call, including ready from BindItemData and progress from
        /// OnSelected.
        /// </summary>
        private string currentMarker;
        private ActionIcon ActionIcon;
        public DBPreviewSceneView()
        {
            PreviewLogger.Info(" DB: DBPreviewSceneView ");
        }
        public override void BindItemData(object data)
        {
            PreviewLogger.Entry();
            try
            {
                DBPreviewData sceneData = JObject.Parse(data as string).ToObject<DBPreviewData>();
                if (sceneData is not null)
                {
                    PreviewLogger.Info(sceneData.iconImageUrl + " " + sceneData.title + " " + sceneData.type);
                    // An empty icon URL keeps the previous icon and its cached URL.
                    if (!string.IsNullOrEmpty(sceneData.iconImageUrl))
                    {
                        var imageBox = newDeviceIcon as ImageBox;
                        if (imageBox != null)
                        {
                            PreviewLogger.Info("No image box needed");
                            imageBox.ResourceUrl = sceneData.iconImageUrl;
                            DeviceIconArea.Add(newDeviceIcon);
                        }
                        else
                        {
                            PreviewLogger.Info("Image Box required");
                            newDeviceIcon = MakeImageBox(sceneData.iconImageUrl);
                            DeviceIconArea.Add(newDeviceIcon);

                        }
                        deviceIcon = sceneData.iconImageUrl;
                    }

                    DeviceName = sceneData.title;

                    deviceName = sceneData.title;
                    // Bind resets the cached running state to false whatever the payload's
                    // runningState is.
                    result = false;

                    if (!string.IsNullOrEmpty(sceneData.actionImageUrl))
                    {
                        ActiveIconInc.SetImageResource(sceneData.actionImageUrl);
                        ActiveIconInc.RaiseToTop();
                    }
                    // The action icon is created and added on the first bind and reused afterwards,
                    // and the card starts in the ready state.
                    if (this.ActionIcon == null)
                    {
                        MakeActionIcon();
                        this.ActiveIconBGInc.Add(this.ActionIcon);
                    }
                    PreviewLogger.Debug("deviceName " + deviceName + " and deviceIcon " + deviceIcon);
                    // Also records ready as the current marker, so a following update with marker
                    // ready and otherwise unchanged fields is skipped.
                    PlayAnimation("ready");
                    UpdateLayout();
                }
                else
                {
                    PreviewLogger.Error("Device data is null");
                }
            }
            catch (Exception e)
            {
                PreviewLogger.Error(e.Message);
            }
        }
        public override void UpdateItemData(object data)
        {
            try
            {
                DBPreviewData sceneData = JObject.Parse(data as string).ToObject<DBPreviewData>();
                if (sceneData is not null)
                {
                    // The marker is compared too, so a new marker with the same icon, title and
                    // running state is still applied.
                    if (sceneData.iconImageUrl == deviceIcon && sceneData.title == deviceName && sceneData.runningState == result && sceneData.marker == currentMarker)
                    {
                        PreviewLogger.Error("no change in scene card");
                        return;
                    }
                    // Unlike bind, an empty URL here still overwrites the cached deviceIcon below
                    // while the displayed icon stays as it was.
                    if (!string.IsNullOrEmpty(sceneData.iconImageUrl))
                    {
                        var imageBox = newDeviceIcon as ImageBox;
                        if (imageBox != null)
                        {
                            imageBox.ResourceUrl = sceneData.iconImageUrl;
                        }
                        else
                        {
                            newDeviceIcon = MakeImageBox(sceneData.iconImageUrl);
                            DeviceIconArea.Add(newDeviceIcon);
                        }
                    }

                    DeviceName = sceneData.title;
                    deviceIcon = sceneData.iconImageUrl;
                    deviceName = sceneData.title;
                    result = sceneData.runningState;
                    PreviewLogger.Debug("deviceName " + deviceName + " and deviceIcon " + deviceIcon);
                    // Null or unrecognised markers play READY but are cached as given.
                    PlayAnimation(sceneData.marker);
                    result = sceneData.runningState;
                    // info is a template whose {0} is replaced by the title; for example "{0}
                    // failed" with title "Movie" shows "Movie failed".
                    if (sceneData.marker == "fail")
                    {
                        ToastPopup.Instance.Show(sceneData.info.Replace("{0}", deviceName));
                    }
                    UpdateLayout();
                }
                else
                {
                    PreviewLogger.Error("sceneData is null");
                }
            }
            catch (Exception e)
            {
                PreviewLogger.Error(e.Message);
            }
        }
        /// <summary>
        /// Marks the scene as in progress; because currentMarker becomes progress, a later payload
        /// with marker progress and unchanged fields is ignored.
        /// </summary>
        public override void OnSelected()
        {
            PreviewLogger.Entry();
            base.OnSelected();
            PlayAnimation("progress");
        }
        /// <summary>
        /// Scene icons use F_ICON_SIZE with a transparent background, unlike the device card's
        /// action-size icons.
        /// </summary>
        private ImageBox MakeImageBox(string path)
        {
            var icon = new ImageBox
            {
                UnitSize = Globals.F_ICON_SIZE,
                BackgroundColor = Color.Transparent
            };
            icon.SetImageResource(path);
            return icon;
        }
        /// <summary>
        /// Each listed marker maps to one ActionIconState; anything else, null included, falls back
        /// to READY.
        /// </summary>
        public void PlayAnimation(string marker)
        {
            PreviewLogger.Entry();
            currentMarker = marker;
            switch (marker)
            {
                case "ready":
                    ActionIcon.PlayAnimation(ActionIconState.READY);
                    break;
                case "progress":
                    ActionIcon.PlayAnimation(ActionIconState.PROGRESS);
                    break;
                case "success":
                    ActionIcon.PlayAnimation(ActionIconState.SUCCESS);
                    break;
                case "fail":
                    ActionIcon.PlayAnimation(ActionIconState.FAIL);
                    break;
                default:
                    ActionIcon.PlayAnimation(ActionIconState.READY);
                    break;
            }
            PreviewLogger.Exit();
        }
        /// <summary>
        /// Replaces the ActionIcon field without adding it to a parent; BindItemData adds it to
        /// ActiveIconBGInc, and the resize policies make it fill that parent.
        /// </summary>
        public void MakeActionIcon()
        {
            ActionIcon = new ActionIcon()
            {
                UnitSize = Globals.F_ACTION_ICON_SIZE,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.AlignToParent, HeightResizePolicy = ResizePolicyTypes.AlignToParent }

            };
        }
    }
}
