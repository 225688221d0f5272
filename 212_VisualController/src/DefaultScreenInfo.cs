/*
 * Holds the position, size, pivot and scale step of a view on a screen with fixed unit dimensions,
 * and persists them as JSON in a file. Subclasses supply the screen dimensions, the save path, the
 * mapping from scale mode to scale type and the unit size of each scale type. This class builds
 * defaults from those values and answers min and max questions. The constructor fixes the save
 * path before loading, so every later load or save uses that path.
 */
using System;
using System.IO;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Newtonsoft.Json;

namespace VisualController
{
    public abstract class DefaultScreenInfo
    {
        /// <summary>
        /// Current view state, loaded at construction and changed by callers; SaveViewInfo
        /// serializes whatever it holds at call time.
        /// </summary>
        public ViewInfo viewInfo;
        protected string saveFilePath;

        public abstract int MaxPixelWidth { get; }
        public abstract int MaxPixelHeight { get; }
        public abstract int MaxUnitWidth { get; }
        public abstract int MaxUnitHeight { get; }
        public abstract string GetSaveFilePath();
        public abstract ScreenScaleType GetScaleType(ScreenScaleMode mode);
        public abstract UnitSize GetScreenUnitSizeByType(ScreenScaleType type);
        public bool IsCurrentMinScale()
        {
            return viewInfo.scaleType == GetMinScaleType();
        }

        public bool IsCurrentMaxScale()
        {
            return viewInfo.scaleType == GetMaxScaleType();
        }

        public ScreenScaleType GetMaxScaleType()
        {
            return GetScaleType(ScreenScaleMode.Max);
        }

        public ScreenScaleType GetMinScaleType()
        {
            return GetScaleType(ScreenScaleMode.Min);
        }

        /// <summary>
        /// Both calls are virtual and run before any subclass constructor body, so overrides of
        /// GetSaveFilePath, GetScaleType(Max) and the default size and position methods must not
        /// rely on subclass instance state; viewInfo is still null while they run.
        /// </summary>
        protected DefaultScreenInfo()
        {
            saveFilePath = GetSaveFilePath();
            viewInfo = LoadViewInfo();
        }

        /// Unit Position/Size
        internal virtual ViewInfo DefaultViewInfo()
        {
            return new ViewInfo
            {
                x = GetDefaultPosition().X,
                y = GetDefaultPosition().Y,
                width = GetDefaultSize().Width,
                height = GetDefaultSize().Height,
                pivotX = GetDefaultPivot().X,
                pivotY = GetDefaultPivot().Y,
                scaleType = GetScaleType(ScreenScaleMode.Max),
            };
        }

        /// <summary>
        /// The pivot sits at the horizontal centre and at either the bottom edge or the vertical
        /// centre. On a 240 by 135 unit screen that gives (120, 135) or (120, 67), because the
        /// halving truncates.
        /// </summary>
        protected UnitPosition GetDefaultPivot()
        {
            if (DEFINE.ENABLE_BOTTOM_PIVOT)
            {
                return new UnitPosition(MaxUnitWidth / 2, MaxUnitHeight);
            }
            else
            {
                return new UnitPosition(MaxUnitWidth / 2, MaxUnitHeight / 2);
            }
        }

        protected virtual UnitSize GetDefaultSize()
        {
            return new UnitSize(MaxUnitWidth, MaxUnitHeight);
        }

        protected virtual UnitPosition GetDefaultPosition()
        {
            return new UnitPosition(0, 0);
        }

        /// <summary>
        /// A missing file or any read or parse exception falls back to DefaultViewInfo, so
        /// construction does not throw for these cases.
        /// </summary>
        public ViewInfo LoadViewInfo()
        {
            try
            {
                if (File.Exists(saveFilePath))
                {
                    LOG.E("file path: " + saveFilePath);
                    string data = File.ReadAllText(saveFilePath);
                    LOG.E("load json " + data);
                    return JsonConvert.DeserializeObject<ViewInfo>(data);
                }
                else
                {
                    LOG.E("no file: " + saveFilePath);
                }
            }
            catch (Exception e)
            {
                LOG.E("File Load Exception: " + e.Message);
            }
            return DefaultViewInfo();
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so callers cannot tell that a write failed.
        /// </summary>
        public void SaveViewInfo()
        {
            try
            {
                LOG.E("file path: " + saveFilePath);
                string json = JsonConvert.SerializeObject(viewInfo);
                File.WriteAllText(saveFilePath, json);
                LOG.E("save json " + json);
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
        }

        public UnitSize GetScreenUnitSize()
        {
            return GetScreenUnitSizeByType(viewInfo.scaleType);
        }
    }

}
