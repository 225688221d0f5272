/*
 * Keeps the ordered list of setting rows for a settings panel and tracks which row has focus. The
 * constructor asks the subclass for the rows, then focuses either the first row or the row named
 * in the view's user data. Every focus change recomputes the wrap-around neighbours, two on each
 * side. Navigation, adding rows to a layout, voice guidance and disposal all work on that one
 * list.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class SettingComponentManager : IDisposable
    {
        public abstract string Title { get; protected set; }
        public abstract bool IsAllowLooping { get; protected set; }

        private List<SettingComponentLayout> settingComponents;
        private readonly int numOfsettingComponents;

        private int currentIndex;
        private int prevIndex;
        private int nextIndex;
        private int prevPrevIndex;
        private int nextNextIndex;

        protected abstract List<SettingComponentLayout> CreateSettingComponents(ViewInfo viewInfo);

        /// <summary>
        /// Setting focus recomputes all four neighbours modulo the row count, wrapping at both
        /// ends. With 3 rows and focus 0, prev is 2, next 1, prevPrev 1 and nextNext 2. A row count
        /// of zero makes the modulo throw DivideByZeroException.
        /// </summary>
        private int CurrentIndex
        {
            set
            {
                currentIndex = value;
                prevIndex = (currentIndex + numOfsettingComponents - 1) % numOfsettingComponents;
                nextIndex = (currentIndex + 1) % numOfsettingComponents;
                prevPrevIndex = (prevIndex + numOfsettingComponents - 1) % numOfsettingComponents;
                nextNextIndex = (nextIndex + 1) % numOfsettingComponents;
            }
        }

        public SettingComponentLayout CurrentItem => settingComponents[currentIndex];
        public SettingComponentLayout PrevItem => settingComponents[prevIndex];
        public SettingComponentLayout NextItem => settingComponents[nextIndex];
        public SettingComponentLayout PrevPrevItem => settingComponents[prevPrevIndex];
        public SettingComponentLayout NextNextItem => settingComponents[nextNextIndex];

        public bool IsCurrentFirstItem => currentIndex == 0;
        public bool IsCurrentLastItem => currentIndex == numOfsettingComponents - 1;
        
        public bool IsPrevFirstItem => prevIndex == 0;
        public bool IsNextLastItem => nextIndex == numOfsettingComponents - 1;
       
        /// <summary>
        /// Each row is disposed through a local copy, so the list entries themselves are not
        /// nulled. The list is then cleared and dropped, so a second call does nothing and any
        /// later item access fails.
        /// </summary>
        public virtual void Dispose()
        {
            if (settingComponents != null)
            {
                for (int i = 0; i < settingComponents.Count; i++)
                {
                    SettingComponentLayout tempComp = settingComponents[i];
                    UIUtil.DisposeAndErase(ref tempComp);
                }

                settingComponents.Clear();
                settingComponents = null;
            }
        }

        public SettingComponentManager(ViewInfo viewInfo)
        {
            // CreateSettingComponents is virtual and runs before the subclass constructor body, so
            // it can rely only on subclass field initializers.
            settingComponents = CreateSettingComponents(viewInfo);
            numOfsettingComponents = settingComponents.Count;
            CurrentIndex = 0;

            if (viewInfo.UserData is Dictionary<string, string> dic && dic.TryGetValue("focus_comp", out string initCompId))
            {
                int initIndex = settingComponents.FindIndex(x => x.SettingID == initCompId);
                ArtLog.E($"Init focus comp id : {initCompId} , index : {initIndex}");
                // An unknown id gives -1, and focus stays on the first row.
                if (initIndex >= 0) CurrentIndex = initIndex;
            }
        }

        public void AddComponentsToParent<T>(ref T parent) where T : Layout
        {
            foreach (var comp in settingComponents)
            {
                parent.Add(comp);
            }
        }

        /// <summary>
        /// Both steps wrap regardless of IsAllowLooping, so moving past the last row lands on the
        /// first; the first/last properties are the way to detect the ends.
        /// </summary>
        public void IncreaseIndex()
        {
            CurrentIndex = nextIndex;
        }

        public void DecreaseIndex()
        {
            CurrentIndex = prevIndex;
        }

        public void PlayFirstEntryVoiceGuide()
        {
            // The first announcement puts the panel title before the focused row's text.
            string str = Title + " , " + CurrentItem.GetFirstEntryVoiceGuideText();
            TTSControl.Instance.Play(str, false);
        }

        public void PlayFocusedCompSwtichingVoiceGuide()
        {
            string str = CurrentItem.GetVoiceGuideText();
            TTSControl.Instance.Play(str, false);
        }
    }
}
