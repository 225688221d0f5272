/*
 * Shows a saved multi-view layout as a fixed-size card in a view plugin: it parses the entity's UI
 * JSON, builds a card with an image area and a title, and rebuilds the image when the entity
 * changes. Create must run first, and in its set order, because it builds every element that later
 * calls use. The parsed JSON and save data are kept in fields and reused by Update and by the
 * focus handlers. The title shows only while the card has focus, and only if the JSON's titleShow
 * value is "SHOW".
 */
using CompMultiScreen.CompMultiScreen.Control;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using ViewPluginMVIcon.Template;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPMVSavedVerticalView : VPIndicatorView
    {
        public static readonly string CLASS_ID = "MVSavedVirticalPreview";
        /// <summary>
        /// Returned as-is by Doxygen() to describe the plugin and the items it expects.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display icon style Preview in MultiView.\n@Required Item : focused_icon, unfocused_icon, title, subtitle\n";
        /// <summary>
        /// Sizes are in layout units, not pixels; the card, the main layout, the image layout and
        /// the text layout all use CARD_W by CARD_H.
        /// </summary>
        private static readonly int CARD_W = 19;
        private static readonly int CARD_H = 26;
        private static readonly int TEXT_W = CARD_W;
        private static readonly int TEXT_H = 8;

        private UIPlate component = null;

        private Layout mainLayout = null;
        private Layout textLayout = null;
        private Layout imageLayout = null;

        private TextBox mainText = null;

        private JObject uiJson = null;
        private MVTemplate template;
        private MMOSaveData saveData = null;

        private string CLASS_NAME { get; set; } = "MVMMO";

        public VPMVSavedVerticalView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Error("Create VPMVSavedVerticalView");
        }

        /// <summary>
        /// Factory for the plugin host; it always passes CLASS_ID as the class id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Error("VPMVSavedVerticalView Alloc : " + instanceId + " " + CLASS_ID);
            return new VPMVSavedVerticalView(parent, CLASS_ID, instanceId);
        }

        public override void Destroy()
        {
            FSLogger.Error("Destroy " + ClassID + " - " + InstanceID);

            // Runs first so focus is dropped and the title is hidden while the elements still
            // exist; KillFocusAll uses null checks, so it also copes with elements that were never
            // created.
            OnUnfocused(false, true);

            // Disposal goes from the innermost element out to the component that holds the others,
            // after the template that sits inside imageLayout.
            template?.Dispose();
            EraseUtil.DisposeAndErase(ref mainText);
            EraseUtil.DisposeAndErase(ref imageLayout);
            EraseUtil.DisposeAndErase(ref textLayout);
            EraseUtil.DisposeAndErase(ref mainLayout);
            EraseUtil.DisposeAndErase(ref component);

            saveData = null;

            uiJson = null;

            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Error("Create VPMVSavedVerticalView : " + entity.ID);
            base.Create(myView, entity);

            FSLogger.Error("Create VPMVSavedVerticalView START");

            // The returned instance is not kept here.
            Singleton<MMODataControl>.GetInstance();

            // Save data must be parsed before CreateMVTemplate, which builds nothing when saveData
            // is null.
            UpdateEntityData(entity);

            FSLogger.Error("Create VPMVSavedVerticalView END");


            MyFluxView.UnitSize = new UnitSize(CARD_W, CARD_H);

            CreateUIPlate();
            CreateMainLayout();
            CreateImageLayout();
            CreateTextLayout();
            CreateMainTextBox();

            // Must run after CreateMainTextBox because it writes mainText.Text, and it parses the
            // entity again.
            UpdateViewByEntityData(entity);

            CreateMVTemplate();

            AddLayouts();

            // Starts hidden; SetFocusAll reveals the title only on focus.
            textLayout.Hide();

            MyFluxView.Add(component);
        }

        /// <summary>
        /// Parses in three stages. The UI JSON is parsed, then its extra_data token is turned back
        /// into text and parsed, then saved_data is deserialized into MMOSaveData. For example,
        /// {"title":"A","extra_data":{"saved_data":{...}}} goes through all three. The fields are
        /// set only when every stage succeeds. On any failure or exception the previous uiJson and
        /// saveData stay as they were, which on the first call means null.
        /// </summary>
        private void UpdateEntityData(Entity entity)
        {
            MMOSaveData tempMMOSaveData;
            FSLogger.Error("UpdateEntityData");

            try
            {
                // This local hides the field, so the field changes only on full success.
                JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);

                if (uiJson != null)
                {
                    JObject extraJson = JObject.Parse(uiJson["extra_data"]?.ToString());

                    if (extraJson != null)
                    {
                        tempMMOSaveData = JsonConvert.DeserializeObject<MMOSaveData>(extraJson["saved_data"]?.ToString());
                        if (tempMMOSaveData != null)
                        {
                            this.uiJson = uiJson;
                            this.saveData = tempMMOSaveData;
                            FSLogger.Error(string.Format("Parsing Success {0} : {1}", this.uiJson["title"] ?? "unknown", this.saveData.name));
                        }
                        else
                        {
                            FSLogger.Error("Parsing Error");
                        }
                    }
                    else
                    {
                        FSLogger.Error("Parsing Error");
                    }
                }
                else
                {
                    FSLogger.Error("Parsing Error");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Parsing Exception " + e.Message);
            }
        }

        private void CreateUIPlate()
        {
            FSLogger.Info("CreateUIPlate");

            component = new UIPlate();
            component.UnitSize = new UnitSize(CARD_W, CARD_H);
            component.Focusable = true;
            component.PlateType = "Rect";
            component.ThemeBackgroundPlaneColorPreset = "CP_Plane110";
        }

        private void CreateMainLayout()
        {
            FSLogger.Info("CreateMainLayout");

            mainLayout = new Layout(LayoutTypes.VERTICAL);
            mainLayout.UnitSize = new UnitSize(CARD_W, CARD_H);
            mainLayout.Name = "S_MainLayout";
        }

        private void CreateImageLayout()
        {
            FSLogger.Info("CreateImageLayout");

            imageLayout = new Layout(LayoutTypes.VERTICAL);
            imageLayout.Name = "S_ImageLayout";
            imageLayout.UnitSize = new UnitSize(CARD_W, CARD_H);
        }

        private void CreateMVTemplate()
        {
            FSLogger.Info("CreateMVTemplate");
            if (saveData == null)
            {
                return;
            }
            // Style and layout id from the save data choose the template layout, and SetAppImage
            // then fills it from the same data.
            template = new MVTemplate(saveData.style, saveData.LayoutId);
            template.SetAppImage(saveData);
        }

        private void CreateTextLayout()
        {
            FSLogger.Info("CreateTextLayout");

            textLayout = new Layout(LayoutTypes.LINEAR);

            textLayout.Name = "S_TextLayout";

            textLayout.UnitSize = new UnitSize(CARD_W, CARD_H);
            // The two alignment flags are combined with a bitwise OR on their int values.
            textLayout.LayoutParam.Align = (Aligns)((int)Aligns.HORIZONTAL_CENTER | (int)Aligns.CENTER);
        }

        private void CreateMainTextBox()
        {
            FSLogger.Info("CreateMainTextBox");
            mainText = new TextBox("C_TextBoxSingleLine_01");
            mainText.Name = "S_MainText";
            mainText.UnitSize = new UnitSize(TEXT_W, TEXT_H);


            mainText.Text = string.Empty;
            mainText.PointSize = Constant.T24;
            mainText.ThemeBackgroundColorChip = "CC_Basic250";
            mainText.ThemeTextColorPreset = "CP_Info1100A";
            mainText.TextWeight = "QuavilorOneUI_600";

            mainText.VerticalAlign = VerticalAlignment.Center;
            mainText.HorizontalAlign = HorizontalAlignment.Center;
            // Sets the text box's overflow handling to option 4.
            mainText.OverflowOption = 4;
        }

        private void AddLayouts()
        {
            FSLogger.Info("AddLayouts");

            // With no save data there is no template, and the image area stays empty.
            if (template != null)
            {
                imageLayout.Add(template.GetTemplateLayout());
            }
            textLayout.Add(mainText);

            mainLayout.Add(imageLayout);
            mainLayout.Add(textLayout);
            component.Add(mainLayout);

            // Recalculates positions once the whole tree is attached.
            mainLayout.UpdateLayout();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Error("Update");
            base.Update(entity);
            // The title is refreshed first because this call also parses the new entity data that
            // UpdateTemplate rebuilds from.
            UpdateViewByEntityData(entity);
            UpdateTemplate();
        }

        /// <summary>
        /// Swaps the template by detaching the old layout before disposing it, then attaching a new
        /// one. If parsing failed, saveData still holds the earlier data, so the template is
        /// rebuilt from that.
        /// </summary>
        private void UpdateTemplate()
        {
            FSLogger.Error("UpdateTemplate");
            if (template != null)
            {
                imageLayout.Remove(template.GetTemplateLayout());
                template.Dispose();
            }

            if (saveData != null)
            {
                template = new MVTemplate(saveData.style, saveData.LayoutId);
                template.SetAppImage(saveData);
                imageLayout.Add(template.GetTemplateLayout());
            }

            // Lays out the whole card again so the new template gets its place.
            component.UpdateLayout();
        }

        public override void UpdateAttribute(JObject json)
        {
            FSLogger.Info("UpdateAttribute");
            base.UpdateAttribute(json);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            SetFocusAll();

            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            KillFocusAll();

            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Needs Create to have run, since no element is null-checked here.
        /// </summary>
        private void SetFocusAll()
        {
            FSLogger.Error("SetFocusAll");
            // Compared as a string, so any value other than exactly "SHOW", or a missing key,
            // leaves the title hidden.
            if (uiJson?["titleShow"]?.ToString() == "SHOW")
            {
                textLayout.Show();
            }

            component.SetFocus();
            mainText.SetFocus();
        }

        private void KillFocusAll()
        {
            FSLogger.Error("KillFocusAll");

            textLayout?.Hide();

            component?.KillFocus();
            mainText?.KillFocus();
        }

        /// <summary>
        /// Returns the view's current size, which Create sets to CARD_W by CARD_H.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            FSLogger.Info($"UnfocusedUnitSize Width:[{MyFluxView.UnitSize.Width}], Height:[{MyFluxView.UnitSize.Height}]");
            return MyFluxView.UnitSize;
        }

        private void UpdateViewByEntityData(Entity entity)
        {
            FSLogger.Error("UpdateViewByEntityData");
            UpdateEntityData(entity);
            // Becomes null when no UI JSON has been parsed yet or it has no title.
            mainText.Text = uiJson?["title"]?.ToString();
        }

        private MMOSaveData GetMMOSaveDataByName(string text)
        {
            FSLogger.Error("GetMMOSaveDataByName Name:[" + text + "]");
            // Looks the save data up by name through the shared MMODataControl instance, not from
            // the entity.
            return Singleton<MMODataControl>.GetInstance().GetDataByName(text);
        }

        /// <summary>
        /// Only logs and does not call the base method, so visibility here is left to focus
        /// handling.
        /// </summary>
        public override void Show()
        {
            FSLogger.Error("Show " + ClassID + " - " + InstanceID);
        }

        public override void Hide()
        {
            FSLogger.Error("Hide " + ClassID + " - " + InstanceID + " ");
        }

        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Error("OnSelected " + ClassID + " - " + InstanceID + " ");
        }
    }
}
