/*
 * Extension methods that look up item view models in a grouped dynamic list by id, and copy a
 * style's layout values onto a group. The group-level lookups walk each group in order and pass
 * its Items to the matching list-level search, so the first hit across all groups wins. Each
 * list-level search tests items by type and compares the id on the item's Data. When nothing
 * matches, it returns false with a null out value.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Items;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace MimeVex.STComponent.ViewModels.Generals
{
    public static class DynamicCollectionHelper
    {
        /// <summary>
        /// Stops at the first group that holds the scene; an empty collection skips the loop and
        /// returns false.
        /// </summary>
        public static bool TryGetScene(this ObservableCollection<IDynamicGroupViewModel> groups, string sceneId, out SceneViewModel sceneViewModel)
        {
            foreach (IDynamicGroupViewModel group in groups)
            {
                if (TryGetScene(group.Items, sceneId, out sceneViewModel))
                {
                    return true;
                }
            }

            sceneViewModel = null;
            return false;
        }

        /// <summary>
        /// Linear scan in list order that skips items of other types. Data is read with ?., so a
        /// null Data gives a null id, which matches only when installedAppId itself is null.
        /// </summary>
        public static bool TryGetLife(this IList<IDynamicItemViewModel> Items, string installedAppId, out LifeItemViewModel lifeViewModel)
        {
            foreach (IDynamicItemViewModel item in Items)
            {
                if (item is LifeItemViewModel vm)
                {
                    if (vm.Data?.InstalledAppId == installedAppId)
                    {
                        lifeViewModel = vm;
                        return true;
                    }
                }
            }
            lifeViewModel = null;
            return false;
        }

        /// <summary>
        /// Same scan as TryGetLife, keyed on the routine's RoutineId; if two items share an id, the
        /// earlier one is returned.
        /// </summary>
        public static bool TryGetRoutine(this IList<IDynamicItemViewModel> Items, string routineId, out RoutineItemViewModel routineViewModel)
        {
            foreach (IDynamicItemViewModel item in Items)
            {
                if (item is RoutineItemViewModel vm)
                {
                    if (vm.Data?.RoutineId == routineId)
                    {
                        routineViewModel = vm;
                        return true;
                    }
                }
            }
            routineViewModel = null;
            return false;
        }

        /// <summary>
        /// Same scan keyed on SceneId; the group-level TryGetScene calls this once per group until
        /// one succeeds.
        /// </summary>
        public static bool TryGetScene(this IList<IDynamicItemViewModel> Items, string sceneId, out SceneViewModel sceneViewModel)
        {
            foreach (IDynamicItemViewModel item in Items)
            {
                if (item is SceneViewModel vm)
                {
                    if (vm.Data?.SceneId == sceneId)
                    {
                        sceneViewModel = vm;
                        return true;
                    }
                }
            }
            sceneViewModel = null;
            return false;
        }

        /// <summary>
        /// This overload is chosen by its CommonDeviceViewModel out parameter and searches each
        /// group with TryGetDevice, in group order.
        /// </summary>
        public static bool TryGetScene(this ObservableCollection<IDynamicGroupViewModel> groups, string deviceId, out CommonDeviceViewModel deviceViewModel)
        {
            foreach (IDynamicGroupViewModel group in groups)
            {
                if (TryGetDevice(group.Items, deviceId, out deviceViewModel))
                {
                    return true;
                }
            }

            deviceViewModel = null;
            return false;
        }

        /// <summary>
        /// The is test also accepts subclasses of CommonDeviceViewModel, so any device card kind
        /// matches by the DeviceId on its Data.
        /// </summary>
        public static bool TryGetDevice(this IList<IDynamicItemViewModel> Items, string deviceId, out CommonDeviceViewModel deviceViewModel)
        {
            foreach (IDynamicItemViewModel item in Items)
            {
                if (item is CommonDeviceViewModel vm)
                {
                    if (vm.Data?.DeviceId == deviceId)
                    {
                        deviceViewModel = vm;
                        return true;
                    }
                }
            }

            deviceViewModel = null;
            return false;
        }

        /// <summary>
        /// Copies seven layout values from the style parameters and leaves Title unchanged. Each
        /// setter raises PropertyChanged only for values that differ, so reapplying the same style
        /// raises nothing.
        /// </summary>
        public static void ApplyStyle<T>(this DynamicListGroupViewModel<T> viewModel, Style.AppStyle.DynamicListGroupStyleParam style) where T : IList<IDynamicItemViewModel>, new()
        {
            viewModel.HasDivider = style.HasDivider;
            viewModel.HasTitle = style.HasTitle;
            viewModel.ItemHeight = style.ItemHeight;
            viewModel.ItemGap = style.ItemGap;
            viewModel.ColumnCount = style.ColumnCount;
            viewModel.GroupGap = style.GroupGap;
            viewModel.TablePadding = style.TablePadding;
        }
    }
}
