/*
 * Shows a saved multi-view preview as a focusable card. Create must run first: it parses the
 * entity's UI JSON into saved data, builds a plate holding a vertical stack of an image area and a
 * title strip, fills the image area from a template built from that data, then adds the plate to
 * the view. Update parses again and rebuilds the template in place. uiJson and saveData change
 * only on a successful parse, so later failures keep the last good values. Focus shows the title
 * strip only when titleShow is "SHOW", and unfocus hides it again.
 */
using System;
using System.IO;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

using Newtonsoft.Json.Linq;

using Template = ViewPluginMVIcon.Template;
using Tizen.TV.System;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Newtonsoft.Json;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Card view registered under CLASS_ID; its widgets are built in Create and released in
    /// Destroy.
    /// </summary>
    internal class VPMVSavedView : VPIndicatorView
    {
        #region Members
        //--------------------------------------------------------------------------------
        // Constants.
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Type Info.
        /// </summary>
        public static readonly string CLASS_ID = "MVSavedPreview";
        /// <summary>
        /// Doxygen returns this text unchanged.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display icon style Preview in MultiView.\n@Required Item : focused_icon, unfocused_icon, title, subtitle\n";

        //--------------------------------------------------------------------------------
        // MVIcon.
        //--------------------------------------------------------------------------------
        private static readonly int CARD_W = 34;
        /// <summary>
        /// Card size in units; the view, the plate and all three layouts use this 34 by 26 size.
        /// </summary>
        private static readonly int CARD_H = 26;

        /// <summary>
        /// The title box is as wide as the card and 8 units high.
        /// </summary>
        private static readonly int TEXT_W = CARD_W;
        private static readonly int TEXT_H = 8;

        //--------------------------------------------------------------------------------
        // RTI Info.
        //--------------------------------------------------------------------------------
        private string CLASS_NAME { get; set; } = "MVMMO";

        //--------------------------------------------------------------------------------
        // UI.
        //--------------------------------------------------------------------------------
        private UIPlate component;
        /// <summary>
        /// Nesting built by AddLayouts: component holds mainLayout, which holds imageLayout then
        /// textLayout, and textLayout holds mainText.
        /// </summary>
        private Layout mainLayout;
        private Layout textLayout;
        private Layout imageLayout;
        private TextBox mainText;


        /// <summary>
        /// Outer UI JSON from the last successful parse; read for "title" and "titleShow".
        /// </summary>
        private JObject uiJson;

        //--------------------------------------------------------------------------------
        // Plugin Resource.
        //--------------------------------------------------------------------------------
        private Template.MVTemplate template;


        /// <summary>
        /// Saved data deserialized from extra_data.saved_data; null until a parse succeeds.
        /// </summary>
        private MMOSaveData saveData;
        #endregion Members

        /// <summary>
        /// Passes the ids straight to the base view.
        /// </summary>
        public VPMVSavedView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Error("Create VPMVSavedView");
        }


        /// <summary>
        /// Factory that always uses CLASS_ID as the class id, whatever instance id is given.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Error("VPMVSavedView Alloc : " + instanceId + " " + CLASS_ID);

            return new VPMVSavedView(
                parent,
                CLASS_ID,
                instanceId);
        }

        /// <summary>
        /// Destroy assumes Create ran; template may be null when no saved data was parsed.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Error("Destroy " + ClassID + " - " + InstanceID);
            // Unfocusing with notifyEvent false hides the title strip and clears focus before the
            // widgets are disposed, without raising a focus event.
            this.OnUnfocused(false, true);
            template?.Dispose();
            // Widgets are disposed innermost first, the reverse of the nesting built in
            // AddLayouts.
            EraseUtil.DisposeAndErase(ref this.mainText);
            EraseUtil.DisposeAndErase(ref this.imageLayout);
            EraseUtil.DisposeAndErase(ref this.textLayout);
            EraseUtil.DisposeAndErase(ref this.mainLayout);
            EraseUtil.DisposeAndErase(ref this.component);

            // Dropping the parsed state means a later Create starts with no stale title or
            // template.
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
            FSLogger.Error("Create VPMVMMOView : " + entity.ID);
            base.Create(myView, entity);

            FSLogger.Error("Create VPMVSavedView START");

            // The instance is fetched and its result discarded; the call only makes sure the
            // shared control is obtained.
            _ = Singleton<CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance();
            // Parsing runs here and again inside UpdateViewByEntityData below, so Create parses
            // the entity twice.
            UpdateEntityData(entity);

            FSLogger.Error("Create VPMVSavedView END");

            MyFluxView.UnitSize = new UnitSize(CARD_W, CARD_H);
            CreateUIPlate();
            CreateMainLayout();
            CreateImageLayout();
            CreateTextLayout();
            CreateMainTextBox();
            UpdateViewByEntityData(entity);
            // If the first parse failed, saveData is still null here and no template is built.
            CreateMVTemplate();

            AddLayouts();

            // The title strip stays hidden until SetFocusAll shows it.
            textLayout.Hide();

            MyFluxView.Add(component);
        }

        // -------------------------------------------------------
        private void UpdateEntityData(Entity entity)
        {
            FSLogger.Error("UpdateEntityData");
            try
            {
                // JObject.Parse throws on a null or malformed string; any such failure lands in
                // the catch below and leaves uiJson and saveData unchanged.
                var outer = JObject.Parse(entity?.CurrentElement?.UIJson);
                MMOSaveData data = null;

                if (outer != null)
                {
                    // extra_data is turned back into text and parsed on its own, so it may hold
                    // nested JSON as a string as well as an object.
                    var inner = JObject.Parse(outer["extra_data"]?.ToString());
                    if (inner != null)
                    {
                        // A missing saved_data yields null text, which makes DeserializeObject
                        // throw and is caught below.
                        data = JsonConvert.DeserializeObject<MMOSaveData>(inner["saved_data"]?.ToString());
                    }
                }

                // Both fields are set together only on success, so uiJson and saveData always come
                // from the same parse.
                if (data != null)
                {
                    uiJson = outer;
                    saveData = data;

                    // The log falls back to "unknown" when the outer JSON has no title.
                    FSLogger.Error(string.Format("Parsing Success {0} : {1}", uiJson["title"] ?? "unknown", saveData.name));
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


        // -------------------------------------------------------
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
            mainLayout = new Layout(LayoutTypes.VBOX);

            mainLayout.UnitSize = new UnitSize(CARD_W, CARD_H);
            mainLayout.Name = "S_MainLayout";
        }

        private void CreateImageLayout()
        {
            FSLogger.Info("CreateImageLayout");
            imageLayout = new Layout(LayoutTypes.VBOX);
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
            // The template is chosen by the saved style and LayoutId, and SetAppImage then fills
            // it from the same data.
            template = new Template.MVTemplate(saveData.style, saveData.LayoutId);
            template.SetAppImage(saveData);
        }

        private void CreateTextLayout()
        {
            FSLogger.Info("CreateTextLayout");
            textLayout = new Layout(LayoutTypes.HBOX);
            textLayout.Name = "S_TextLayout";
            textLayout.UnitSize = new UnitSize(CARD_W, CARD_H);

            // Bottom alignment places the title strip along the lower edge of the card.
            textLayout.LayoutParam.Align = Aligns.Bottom;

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
            mainText.OverflowOption = 4;
        }

        private void AddLayouts()
        {
            FSLogger.Info("AddLayouts");
            // With no template (no successful parse yet), the image area stays empty.
            if (template != null)
            {
                imageLayout.Add(template.GetTemplateLayout());
            }
            textLayout.Add(mainText);

            mainLayout.Add(imageLayout);
            mainLayout.Add(textLayout);
            component.Add(mainLayout); // UIPlate

            // Layout is refreshed after all children are attached so the stack is measured with
            // its contents.
            mainLayout.UpdateLayout();
        }

        // -------------------------------------------------------
        public override void Update(Entity entity)
        {
            FSLogger.Error("Update");
            base.Update(entity);

            // Parsing first means the rebuilt template uses the newest saved data; if this parse
            // fails, the previous data is rebuilt.
            UpdateViewByEntityData(entity);
            UpdateTemplate();
        }

        private void UpdateTemplate()
        {
            FSLogger.Error("UpdateTemplate");

            if (template != null)
            {
                // The old template's layout is detached before its template is disposed so
                // imageLayout keeps no disposed child.
                imageLayout.Remove(template.GetTemplateLayout());

                template.Dispose();
            }

            if (saveData != null)
            {
                template = new Template.MVTemplate(saveData.style, saveData.LayoutId);

                template.SetAppImage(saveData);

                imageLayout.Add(template.GetTemplateLayout());
            }


            // The whole plate is laid out again because the image area's child was replaced.
            component.UpdateLayout();
        }

        // -------------------------------------------------------
        public override void UpdateAttribute(JObject json)
        {
            FSLogger.Info("UpdateAttribute");

            base.UpdateAttribute(json);
        }

        // -------------------------------------------------------
        public override void OnFocused(bool notifyEvent = true)
        {
            // Child widgets take focus before the base view handles the focus event.
            SetFocusAll();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            KillFocusAll();
            base.OnUnfocused(selected, notifyEvent);
        }

        // -------------------------------------------------------
        private void SetFocusAll()
        {
            FSLogger.Error("SetFocusAll");

            // titleShow must be exactly "SHOW"; a missing uiJson or key keeps the title hidden.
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

            // Null-conditional calls let unfocus run even when the widgets were never created or
            // are already erased.
            textLayout?.Hide();
            component?.KillFocus();
            mainText?.KillFocus();
        }

        /// <summary>
        /// Returns the current view size, which Create sets to the card size.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            FSLogger.Info(string.Format("UnfocusedUnitSize Width:[{0}], Height:[{1}]", MyFluxView.UnitSize.Width, MyFluxView.UnitSize.Height));
            return MyFluxView.UnitSize;
        }

        private void UpdateViewByEntityData(Entity entity)
        {
            FSLogger.Error("UpdateViewByEntityData");

            // mainText must exist before this runs, so in Create it follows CreateMainTextBox.
            UpdateEntityData(entity);

            // When parsing has never succeeded, uiJson is null and the title is left empty; a later
            // failed parse keeps the previous title.
            mainText.Text = uiJson?["title"]?.ToString();

        }


        // -------------------------------------------------------
        private MMOSaveData GetMMOSaveDataByName(string text)
        {
            FSLogger.Error("GetMMOSaveDataByName Name:[" + text + "]");
            // Looks the data up by name through the shared control singleton.
            return Singleton<CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().GetDataByName(text);
        }

        #region ViewPlugin Override
        // -------------------------------------------------------
        public override void Show()
        {
            // Only logs; the base Show is not called.
            FSLogger.Error("Show " + ClassID + " - " + InstanceID);
        }

        public override void Hide()
        {
            // Only logs; the base Hide is not called.
            FSLogger.Error("Hide " + ClassID + " - " + InstanceID + " ");
        }

        // -------------------------------------------------------
        public override void OnSelected()
        {
            // The base handles the selection first, then it is logged.
            base.OnSelected();
            FSLogger.Error("OnSelected " + ClassID + " - " + InstanceID + " ");
        }
        #endregion ViewPlugin Override

    }
}
