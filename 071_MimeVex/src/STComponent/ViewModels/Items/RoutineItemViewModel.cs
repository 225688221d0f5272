/*
 * View model for a routine card that exposes routine fields, with defaults while no data is set.
 * The first Data assignment stores the routine and raises a notice for all properties. Later
 * assignments copy changed fields into the stored routine and raise one notice per changed part.
 * The card takes a 2 by 2 grid cell.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MimeVex.STComponent.ViewModels.Items
{
    public class RoutineItemViewModel : STComponent.DynamicList.ViewModel.IDynamicItemViewModel
    {
        Routine data = null;
        public Routine Data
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
        /// Each reader falls back when Data is null: empty strings, false, or null lists.
        /// </summary>
        public string RoutineId => Data?.RoutineId ?? string.Empty;
        public string Name => Data?.Name ?? string.Empty;
        public bool Enable => Data?.Enabled ?? false;
        public List<Precondition> Preconditions => Data?.Preconditions ?? null;
        public List<Postcondition> Postconditions => Data?.Postconditions ?? null;
        public STComponent.DynamicList.Common.ItemGridSize GridSize => new STComponent.DynamicList.Common.ItemGridSize(2, 2);
        public virtual string ViewType => "routine";

        public bool IsDeviceDeleted { get; set; }

        private bool controllable = false;
        public bool IsLimitedAccess
        {
            get
            {
                return controllable;
            }
            set
            {
                if(controllable != value)
                {
                    controllable = value;
                    NotifyPropertyChanged("Controllable");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        void SetData(Routine newData)
        {
            Logger.Debug($"set data: {newData}");
            // An empty property name tells listeners that every property may have changed, which
            // suits the first load.
            if (data == null)
            {
                data = newData;
                NotifyPropertyChanged("");
                return;
            }

            // Later updates change the routine object held since the first assignment rather than
            // replacing it, so Data keeps returning the same instance.
            if (newData.Enabled != data.Enabled)
            {
                data.Enabled = newData.Enabled;
                NotifyPropertyChanged( "Enabled");
            }

            // Both condition lists are replaced together whenever either one differs.
            if (IsConditionChanged(newData))
            {
                data.Preconditions = newData.Preconditions;
                data.Postconditions = newData.Postconditions;
                NotifyPropertyChanged( "Conditions");
            }

            if (!newData.Name.Equals(data.Name))
            {
                data.Name = newData.Name;
                NotifyPropertyChanged( "Name");
            }
        }

        /// <summary>
        /// Compares list lengths first, then Ids position by position, so the same conditions in a
        /// new order count as changed. For example, Ids A,B against B,A return true at index 0.
        /// </summary>
        bool IsConditionChanged(Routine newData)
        {
            if (newData.Preconditions.Count != data.Preconditions.Count || newData.Postconditions.Count != data.Postconditions.Count)
            {
                Logger.Info($"Length is different.");
                return true;
            }

            for (int i = 0; i < newData.Preconditions.Count; i++)
            {
                if (newData.Preconditions[i].Id != data.Preconditions[i].Id)
                {
                    return true;
                }
            }

            for (int i = 0; i < newData.Postconditions.Count; i++)
            {
                if (newData.Postconditions[i].Id != data.Postconditions[i].Id)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
