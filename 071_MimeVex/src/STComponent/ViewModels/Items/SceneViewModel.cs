/*
 * View model for a scene card backed by a Scene, with empty-string defaults while no data is set
 * and a 1 by 1 grid size. The first Data assignment stores the scene and notifies all properties.
 * Later assignments copy the name and icon into that stored scene.
 */
using ZenlaLix.AppCoreData;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MimeVex.STComponent.ViewModels.Items
{
    public class SceneViewModel : STComponent.DynamicList.ViewModel.IDynamicItemViewModel
    {
        Scene data = null;
        public virtual Scene Data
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

        public string SceneId => Data?.SceneId ?? string.Empty;
        public string Name => Data?.Name ?? string.Empty;
        public string IconId => Data?.SceneIcon?.IconId ?? string.Empty;
        public string IconPath => Data?.SceneIcon?.IconPath ?? string.Empty;
        public SceneIcon Icon
        {
            get => data?.SceneIcon;
            set
            {
                SetIcon(value);
            }
        }
        public STComponent.DynamicList.Common.ItemGridSize GridSize => new STComponent.DynamicList.Common.ItemGridSize(1, 1);
        public virtual string ViewType => "scene";
        public virtual bool IsFavorite => false;

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetData(Scene newData)
        {
            // An empty property name tells listeners that all properties may have changed.
            if (data == null)
            {
                data = newData;
                NotifyPropertyChanged("");
                return;
            }

            if (!newData.Name.Equals(data.Name))
            {
                data.Name = newData.Name;
                NotifyPropertyChanged( "Name");
            }

            // Runs on every update after the first, so a non-null icon raises its notice even when
            // it is unchanged.
            SetIcon(newData.SceneIcon);

        }

        private void SetIcon(SceneIcon newData)
        {
            // A null icon leaves the current one in place and raises nothing.
            if (newData == null)
            {
                return;
            }

            data.SceneIcon = newData;
            NotifyPropertyChanged( "SceneIcon");
        }
    }
}
