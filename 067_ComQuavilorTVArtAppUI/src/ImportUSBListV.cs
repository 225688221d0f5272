/*
 * Lists USB sources as single-line text tiles and turns focus and press events into speech and an
 * application launch. ListVBase converts native list events into ComponentEventArgs on
 * ListEventHandler, which the constructor routes to OnListVEvent. A focus move reads the
 * SourceItem's editName aloud through TTSControl; a press looks up USB details by the item's
 * uniqueKey and launches a separate application with the device name, type and path plus this
 * app's ID. Binding shows editName on each tile.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.TV.Service.SourceList;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ImportUSBListV : ListVBase
    {
        public ImportUSBListV(DataManagement.Category categoryInfo, List<object> list, string title = "")
            : base(categoryInfo, list, title)
        {
            ArtLog.E($"{list.Count}");
            bridge = new ListBridge(categoryInfo, list, typeof(ImportUSBListV), title);
            SetBridge(bridge);
            AutoFocusEnabled = false;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            SetItemBindAction();

            // Subscribing here lets the ItemFocused and ItemPressed events raised by ListVBase
            // reach OnListVEvent.
            ListEventHandler += OnListVEvent;
        }

        public override void OnItemBindAction(ListBridge.ItemBindData data)
        {
            if (dataList == null || data == null)
            {
                // Guards against a missing list or missing bind data; each missing part is named
                // in the log.
                ArtLog.E($"wrong parameter. {(dataList == null ? ", dataList is null" : "")}{(data == null ? ", data is null" : "")}");
                return;
            }
            if (data.ItemIndex >= dataList.Count)
            {
                ArtLog.E($"wrong index, data = {data.ItemIndex}dataList = {dataList.Count}");
                return;
            }
            int itemIndex = data.ItemIndex;
            ArtLog.E($"OnItemBindAction. index : {itemIndex} datalist size : {dataList.Count}");
            // Pattern matching leaves a tile unbound when the row is not a SourceItem or the view
            // is not a TextTileSingleLine.
            if (dataList[itemIndex] is SourceItem item)
            {
                if (data.ItemView is TextTileSingleLine itemview)
                {
                    ArtLog.E(item.detectedName + " / " + item.editName);
                    itemview.MainText = item.editName;
                    itemview.UpdateLayout();
                }
            }
        }

        private void OnListVEvent(object sender, ComponentEventArgs args)
        {
            ArtLog.E("event. " + args.EventType.ToString());
            switch (args.EventType)
            {
                case CompEventType.ItemFocused:
                    PlayMoveFocusTTS(args);
                    break;
                case CompEventType.ItemPressed:
                    if (args.ItemData is SourceItem sourceItem)
                    {
                        USBData usbData = null;
                        // A null result after the lookup ends the press handling after logging.
                        SourceList.GetUsbData(sourceItem.uniqueKey, out usbData);
                        if (usbData == null)
                        {
                            ArtLog.E($"{sourceItem.uniqueKey} usbdata==null");
                            break;
                        }
                        ArtLog.I($"index : {args.CurrentGroupIndex}-{args.CurrentItemIndex} {usbData.deviceName}");
                        // Device name, type and path from the lookup are passed as key/value pairs
                        // along with this app's application ID.
                        ExApplicationControl.LaunchApp(
                            "com.quavilor.tv.mycontents",
                            new List<KeyValuePair<string, string>>
                            {
                                new KeyValuePair<string, string>("device_name", usbData.deviceName),
                                new KeyValuePair<string, string>("device_type", usbData.deviceType),
                                new KeyValuePair<string, string>("called_app", Define.ApplicationID.ArtApp),
                                new KeyValuePair<string, string>("device_path", usbData.devicePath)
                            }, false, 1);
                    }
                    break;
                // Component focus changes need no action here.
                case CompEventType.CompFocusGained:
                case CompEventType.CompFocusLost:
                    break;
                default:
                    break;
            }
        }

        private void PlayMoveFocusTTS(ComponentEventArgs args)
        {
            // Data that is not a SourceItem is logged and nothing is spoken.
            if (!(args.ItemData is SourceItem sourceItem))
            {
                ArtLog.E("Fail to get USB info.");
                return;
            }
            string ttsValue = sourceItem.editName;
            TTSControl.Instance.Play(ttsValue);
        }
    }
}
