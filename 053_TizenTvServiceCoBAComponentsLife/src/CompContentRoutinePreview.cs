/*
 * Shows one lifestyle-home routine as a preview tile with an on/off state and lets selecting the
 * tile toggle that state. The component looks up the tile in LifestyleHomeDataManager by its
 * instance id and reads the routine id from it. It caches the routine's state and registers
 * RoutineStateChanged with LifestyleRoutineManager, so outside changes queue an UpdateAll. Its
 * single element rebuilds the UI JSON on every Update from fresh tile data and the manager's
 * state, not from the component's cached copy. If the tile or id is missing at construction, the
 * component hides itself, and OnSelected later retries the lookup and registration.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleContentRoutinePreview : CompLifestyleBase
    {
        public static readonly string CLASS_ID = "d/art.category.content.routine";
        /// <summary>
        /// Last known enabled state; OnSelected sends its negation, so the callback must keep it in
        /// step with the manager.
        /// </summary>
        private bool currentState = false;
        /// <summary>
        /// Routine id from the tile's extra_app_id; empty means neither the state nor the callback
        /// has been set up yet.
        /// </summary>
        private string extraAppId = "";

        public CompLifestyleContentRoutinePreview(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompContentRoutinePreviewElement(this) };
            CurrentElement = Elements[0];
            ContentNode routineEntry = LifestyleHomeDataManager.GetInstance().Data(instanceId);
            HomeUITile routine = routineEntry?.Data as HomeUITile;

            extraAppId = routine?.extra_app_id;
            // A missing tile or empty id hides the component and skips registration; the element's
            // Update can make it visible again once the tile data exists.
            if (string.IsNullOrEmpty(extraAppId) || routine == null)
            {
                FSLogger.ErrorC("Routine id : [%s1] was not exist yet!", instanceId);
                Visible = false;
                return;
            }
            FSLogger.ErrorC("extra Routine id : [%s1]", extraAppId);

            // Seeding the state before registering lets the first selection toggle from the
            // routine's real state.
            currentState = LifestyleRoutineManager.GetInstance().GetRoutineState(extraAppId);
            LifestyleRoutineManager.GetInstance().RegisterRoutineStateChangeCallback(extraAppId, RoutineStateChanged);
        }

        private void RoutineStateChanged(object sender, Routine routine)
        {
            try
            {
                FSLogger.ErrorC("RoutineStateChanged [%s1]", this.extraAppId);
                if (routine.Enable != this.currentState)
                {
                    this.currentState = routine.Enable;
                }
                // UpdateAll is queued even when the state did not change, so every callback
                // refreshes the tile.
                FSEventManager.Send(o => UpdateAll());
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed here, so none reach the routine manager that
                // raised the callback.
                FSLogger.ErrorC(e.Message);
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleContentRoutinePreview(parent, instanceId);
        }

        /// <summary>
        /// Toggles by sending the negation of currentState; the tile is redrawn through
        /// RoutineStateChanged, not by this call.
        /// </summary>
        public override void OnSelected(Element element)
        {
            // Lazy setup for a component built before its tile data existed: it resolves the id,
            // seeds the state and registers once, and later selections skip this block.
            if (string.IsNullOrEmpty(extraAppId))
            {
                HomeUITile routine = LifestyleHomeDataManager.GetInstance().Data(InstanceID)?.Data as HomeUITile;
                extraAppId = routine?.extra_app_id;
                // With no id still, the selection is ignored.
                if (string.IsNullOrEmpty(extraAppId))
                    return;
                currentState = LifestyleRoutineManager.GetInstance().GetRoutineState(extraAppId);
                LifestyleRoutineManager.GetInstance().RegisterRoutineStateChangeCallback(extraAppId, RoutineStateChanged);
            }
            LifestyleRoutineManager.GetInstance().SetRoutineState(extraAppId, !currentState);
        }
    }

    class CompContentRoutinePreviewElement : Element
    {
        public CompContentRoutinePreviewElement(Tizen.TV.Service.CoBA.BPI.Entity parent) : base(parent)
        {

        }

        public override void Update()
        {
            HomeUITile routine = LifestyleHomeDataManager.GetInstance().Data(Parent.InstanceID)?.Data as HomeUITile;
            string focused_icon = LifestyleHomeDataManager.GetInstance().Data(Parent.InstanceID)?.focused_icon;

            // A tile missing at update time hides the parent instead of rendering stale data; the
            // next Update with data shows it again.
            if (routine == null)
            {
                FSLogger.ErrorC("CompContentRoutinePreviewElement  Instance %s1 is not exist!", this.Parent.InstanceID);
                Parent.Visible = false;
                return;
            }

            if (!this.Parent.Visible)
            {
                this.Parent.Visible = true;
            }

            UIJsonRoutine data = ResourceRoutine.Data();

            string extraAppId = routine.extra_app_id;
            bool state = LifestyleRoutineManager.GetInstance().GetRoutineState(extraAppId);
            // For example, an enabled routine gets the On text here and checkState true further
            // down.
            string stateText = ResourceHelper.GetText(ResourceHelper.TextType.Off);
            if (state)
                stateText = ResourceHelper.GetText(ResourceHelper.TextType.On);
            int position = routine.position;

            // The content node's focused_icon wins; only when it is null or empty does the
            // position-based default background apply.
            string wide_icon = focused_icon;
            if (string.IsNullOrEmpty(wide_icon))
                wide_icon = ResourceRoutine.GetMyRoutineBackground(position);
            data.lf_focused_icon = wide_icon;

            // Title and subtitle both take the tile's subtitle, while the tile's title goes to
            // content_detail below.
            data.title = routine.subtitle;
            data.subtitle = routine.subtitle;
            data.extension.description = routine.preview_description;
            data.extension.state = stateText;

            // Each switch icon falls back separately to the default resource when routine_info or
            // its path is null or empty.
            string icon_on = routine.routine_info?.icon_on_path;
            if (string.IsNullOrEmpty(icon_on))
                icon_on = ResourceRoutine.GetMySwitchIcon(true);

            string icon_off = routine.routine_info?.icon_off_path;
            if (string.IsNullOrEmpty(icon_off))
                icon_off = ResourceRoutine.GetMySwitchIcon(false);

            data.extension.icon_on = icon_on;
            data.extension.icon_off = icon_off;

            // checkState is only set for an enabled routine; otherwise it keeps the value from
            // ResourceRoutine.Data().
            if (state == true)
            {
                data.extension.checkState = true;
            }
            data.extension.related_content_imgs = LifestyleRoutineManager.GetInstance().GetRelatedContentImgs(extraAppId);


            data.content_detail.logo_icon_list = null;
            data.content_detail.content_title = routine.title;
            data.content_detail.content_description = "";

            UIJson = data.ToString();
        }
    }
}
