using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The setting pad's list: one row a setting item (its title, with its subtitle under it),
    /// group after group. While the list is on the pad its items are told they show. The up and
    /// down keys move the focus over the rows; a focused row tells its entity and reads the item
    /// out, and OK (FocusMgr's key) selects the focused row's entity. An item the components
    /// change is drawn again; one they hide or show leaves or joins the list.
    /// </summary>
    internal class SettingsList
    {
        private const int RowWidth = 960;
        private const int RowHeight = 60;
        private readonly List<List<EntityData>> groups;
        private readonly Dictionary<TextLabel, EntityData> rows = new Dictionary<TextLabel, EntityData>();
        private readonly View container = new View { Name = "settingList" };
        private bool eventsAdded = false;

        public SettingsList(Layout parent, List<List<EntityData>> groups)
        {
            this.groups = groups;
            parent.Add(container);
            Draw();
            AddEvent();
        }

        private TextLabel FocusedRow()
        {
            var focused = FocusManager.Instance.GetCurrentFocusView() as TextLabel;
            return focused != null && rows.ContainsKey(focused) ? focused : null;
        }

        /// <summary>Draws the rows in the groups' order: a row for each new item, none for an item gone, each row's texts again.</summary>
        private void Draw()
        {
            var items = new List<EntityData>();
            groups.ForEach(g => items.AddRange(g));
            foreach (var gone in new List<TextLabel>(rows.Keys))
            {
                if (!items.Contains(rows[gone]))
                {
                    if (eventsAdded)
                    {
                        EventMgr.Instance.OnEntityHideHandlerEvent(rows[gone].entity);
                    }
                    gone.FocusGained -= OnRowFocused;
                    gone.FocusLost -= OnRowUnfocused;
                    rows.Remove(gone);
                    gone.Unparent();
                    gone.Dispose();
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                TextLabel row = null;
                foreach (var shown in rows)
                {
                    if (shown.Value == items[i])
                    {
                        row = shown.Key;
                    }
                }
                if (row == null)
                {
                    row = new TextLabel { Name = items[i].entity?.ID ?? "setting", Focusable = true, Size = new Size(RowWidth, RowHeight) };
                    row.Add(new TextLabel { Name = "subtitle", Position = new Position(0, RowHeight / 2) });
                    row.FocusGained += OnRowFocused;
                    row.FocusLost += OnRowUnfocused;
                    container.Add(row);
                    rows[row] = items[i];
                    if (eventsAdded)
                    {
                        EventMgr.Instance.OnEntityShowHandlerEvent(items[i].entity);
                    }
                }
                row.Text = items[i].currentData?.title ?? "";
                ((TextLabel)row.GetChildAt(0)).Text = items[i].currentData?.subtitle ?? "";
                row.Position = new Position(0, RowHeight * i);
            }
            container.Size = new Size(RowWidth, RowHeight * items.Count);
        }

        private void OnRowFocused(object sender, global::System.EventArgs e)
        {
            if (sender is TextLabel row && rows.TryGetValue(row, out EntityData data))
            {
                EventMgr.Instance.OnEntityFocusedHandlerEvent(data.entity);
                bool disabled = data.currentData?.extension?.Value<bool>("dim") ?? false;
                TTSHelper.Instance.PlaySettingElementsGuide(data, disabled, true);
            }
        }

        private void OnRowUnfocused(object sender, global::System.EventArgs e)
        {
            if (sender is TextLabel row && rows.TryGetValue(row, out EntityData data))
            {
                EventMgr.Instance.OnEntityUnFocusedHandlerEvent(data.entity);
            }
        }

        /// <summary>OK on the list selects the focused item; the up key and the colour toggle that FocusMgr also passes on do not.</summary>
        private void OnKeyPressed(string name)
        {
            if (name == "Up" || name == ResourceDef.BtnToggleColor)
            {
                return;
            }
            if (FocusedRow() is TextLabel row && rows[row].entity != null)
            {
                EventMgr.Instance.OnEntitySelectedHandlerEvent(rows[row].entity);
            }
        }

        /// <summary>
        /// The item EntityMgr keeps for the entity of an update: it hands over a new object and
        /// writes the update into the one it keeps, which the list shows.
        /// </summary>
        private static EntityData Kept(EntityData entityData) => EntityMgr.Instance.EntityDataList.Find(d => d.entity?.ID == entityData.entity?.ID) ?? entityData;

        private void OnEntityUpdate(EntityData entityData)
        {
            if (rows.ContainsValue(Kept(entityData)))
            {
                Draw();
            }
        }

        private void OnEntityUpdateVisible(EntityData entityData, bool removed)
        {
            entityData = Kept(entityData);
            int group = GroupDictionary.Instance.OnGetGroupIndex(entityData.entity?.ID);
            if (removed)
            {
                groups.ForEach(g => g.Remove(entityData));
            }
            else if (group < groups.Count && !groups[group].Contains(entityData))
            {
                groups[group].Add(entityData);
            }
            Draw();
        }

        public void AddEvent()
        {
            if (eventsAdded)
            {
                return;
            }
            eventsAdded = true;
            EventMgr.Instance.KeyPressedEvent += OnKeyPressed;
            EventMgr.Instance.EntityUpdateEvent += OnEntityUpdate;
            EventMgr.Instance.EntityUpdateVisibleHandlerEvent += OnEntityUpdateVisible;
            foreach (var data in rows.Values)
            {
                EventMgr.Instance.OnEntityShowHandlerEvent(data.entity);
            }
        }

        public void RemoveEvent()
        {
            if (!eventsAdded)
            {
                return;
            }
            eventsAdded = false;
            EventMgr.Instance.KeyPressedEvent -= OnKeyPressed;
            EventMgr.Instance.EntityUpdateEvent -= OnEntityUpdate;
            EventMgr.Instance.EntityUpdateVisibleHandlerEvent -= OnEntityUpdateVisible;
            foreach (var data in rows.Values)
            {
                EventMgr.Instance.OnEntityHideHandlerEvent(data.entity);
            }
        }

        /// <summary>Puts the list on the pad's new setting layout (the pad shown again).</summary>
        public void AddTo(Layout parent)
        {
            container.Unparent();
            parent.Add(container);
        }

        public void AddData(int group, EntityData data)
        {
            while (groups.Count <= group)
            {
                groups.Add(new List<EntityData>());
            }
            if (!groups[group].Contains(data))
            {
                groups[group].Add(data);
            }
            Draw();
        }

        /// <summary>Draws the group's items again; given an item, the group holds only it.</summary>
        public void ChangeAllSettingData(int group, EntityData data = null)
        {
            if (data != null && group < groups.Count)
            {
                groups[group].Clear();
                groups[group].Add(data);
            }
            Draw();
        }

        /// <summary>Focuses the focused item's row, else the first row.</summary>
        public void OnSetFocus()
        {
            if (FocusedRow() != null)
            {
                return;
            }
            foreach (var row in rows.Keys)
            {
                FocusManager.Instance.SetCurrentFocusView(row);
                return;
            }
        }

        public void OnDestory()
        {
            RemoveEvent();
            foreach (var row in rows.Keys)
            {
                row.FocusGained -= OnRowFocused;
                row.FocusLost -= OnRowUnfocused;
            }
            rows.Clear();
            container.Unparent();
            container.Dispose();
        }
    }
}
