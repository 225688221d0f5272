using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// A view plug-in: the view of one tile (an entity) that a plug-in DLL draws in the view the
    /// home gives it (Create), and redraws from the entity's new data (Update). The home's
    /// ViewPluginManager drives it: focus, selection, visibility and teardown. The base keeps the
    /// state the home reads back (size, scale, focus line, shape, focusability).
    /// </summary>
    public partial class ViewPluginBase
    {
        public static readonly string CLASS_ID = "ViewPluginBase";

        /// <summary>A plain plug-in (no view of its own); plug-in classes hide this with their own Alloc.</summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new ViewPluginBase(parent, CLASS_ID, instanceId);
        }

        public ViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
        }

        public ViewPluginBase Parent { get; }

        public string ClassID { get; }

        public string InstanceID { get; }

        public string ID => string.IsNullOrEmpty(InstanceID) ? ClassID : ClassID + "@" + InstanceID;

        /// <summary>The entity the plug-in shows (set by Create and Update).</summary>
        public Entity Entity { get; protected set; }

        /// <summary>The same entity under the name the PC-on-screen plug-ins (210) use.</summary>
        public Entity MyEntity => Entity;

        /// <summary>The view the home gave the plug-in; MyFluxView is the same view when it is a FluxView.</summary>
        public View MyView { get; protected set; }

        public FluxView MyFluxView { get; protected set; }

        /// <summary>The focus state the home last gave: "default" (focused), "selected" or "none".</summary>
        public string FocusState { get; internal set; } = "none";

        public bool Focused { get; private set; }

        public bool IsShown { get; private set; } = true;

        /// <summary>The tile keeps scale 1 when it takes the focus or is selected.</summary>
        public bool NoScale { get; set; }

        public bool Focusable { get; set; } = true;

        /// <summary>The outline the home draws the focus and the placeholder with.</summary>
        public ShapeManager.Shape Shape { get; set; } = ShapeManager.Shape.Rectangle;

        public FocusLineEffect FocusLine { get; set; } = FocusLineEffect.Line;

        public bool FocusLineVisible { get; set; } = true;

        /// <summary>The list does not move or scale the tile when it scrolls.</summary>
        public bool NoListEffect { get; set; }

        /// <summary>The home updates the plug-in again when the screen turns (portrait/landscape).</summary>
        public bool UpdateByRotation { get; set; }

        public bool PortraitMode { get; set; }

        /// <summary>The height (units) of the row the home places the tile in.</summary>
        public int ParentHeight { get; set; }

        /// <summary>True while the home wants placeholder (dummy) images instead of the real ones.</summary>
        public bool DummyResource { get; private set; } = true;

        /// <summary>The plug-in changed its own size; the home lays the tile out again.</summary>
        public event Action SizeChangedEvent;

        protected void NotifySizeChanged()
        {
            SizeChangedEvent?.Invoke();
        }

        /// <summary>The plug-in takes the focus as a whole, with its focus line.</summary>
        protected void SetDefalutFocus()
        {
            Focusable = true;
            FocusLineVisible = true;
        }

        public virtual string Doxygen()
        {
            return "";
        }

        /// <summary>Called after the instance has been created: the view it draws in and the entity it shows.</summary>
        public virtual void Create(View myView, Entity entity)
        {
            MyView = myView;
            MyFluxView = myView as FluxView;
            Entity = entity;
        }

        public virtual void Create(FluxView myView, Entity entity)
        {
            MyView = myView;
            MyFluxView = myView;
            Entity = entity;
        }

        /// <summary>The entity has new data.</summary>
        public virtual void Update(Entity entity)
        {
            Entity = entity;
        }

        /// <summary>The plug-in is removed: its view is taken from the home's view.</summary>
        public virtual void Destroy()
        {
            MyView?.Unparent();
            MyView = null;
            MyFluxView = null;
            Entity = null;
            Focused = false;
        }

        public virtual void Show()
        {
            IsShown = true;
            MyView?.Show();
        }

        public virtual void Hide()
        {
            IsShown = false;
            MyView?.Hide();
        }

        /// <summary>The tile took the focus; with notifyEvent the entity is told (its element focused).</summary>
        public virtual void OnFocused(bool notifyEvent = true)
        {
            Focused = true;
            if (notifyEvent)
            {
                Entity?.OnFocused(Entity.CurrentElement);
            }
        }

        /// <summary>The tile lost the focus (by a selection when selected); with notifyEvent the entity is told.</summary>
        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            Focused = false;
            if (notifyEvent)
            {
                Entity?.OnUnfocused(Entity.CurrentElement);
            }
        }

        /// <summary>
        /// The tile was selected (OK). The plug-in reacts to it; the selection itself reaches the
        /// entity through the home's list (its item click), not from here.
        /// </summary>
        public virtual void OnSelected()
        {
            FSLogger.DebugC("OnSelected %s1", s1: ID);
        }

        public virtual Size2D UnfocusedSize()
        {
            return MyView?.Size2D ?? new Size2D(0, 0);
        }

        public virtual Size2D FocusedSize()
        {
            return UnfocusedSize();
        }

        /// <summary>The plug-in's own unfocused size (units); plug-ins with a fixed size give it.</summary>
        protected virtual UnitSize unfocusedSize => MyFluxView?.UnitSize ?? new UnitSize(0, 0);

        /// <summary>The tile's size (units) when it is not focused; the home sizes the tile by it.</summary>
        public virtual UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        /// <summary>The FLUX preset the tile is drawn with (its name and class); none by default.</summary>
        public virtual void GetPresetInfo(out string preset, out Type presetType)
        {
            preset = null;
            presetType = null;
        }

        /// <summary>Extra values from the home (e.g. {"scrollStart":"true"}).</summary>
        public virtual void UpdateAttribute(JObject json)
        {
        }

        /// <summary>The home switches between placeholder and real images (e.g. while the list scrolls).</summary>
        public virtual void UpdateDummyResource(bool isDummy)
        {
            DummyResource = isDummy;
        }

        /// <summary>The tile came into (or left) the screen; isEntirely: wholly visible.</summary>
        public virtual void VisibilityChanged(bool isVisible, bool isEntirely)
        {
        }
    }
}
