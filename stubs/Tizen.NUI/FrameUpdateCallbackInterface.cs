// Stand-in for the toolkit's frame-update callback: OnUpdate runs once a frame while it is added to a
// window (see Window.Frames.cs); the setters change the properties of the window's view of that id.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class FrameUpdateCallbackInterface : IDisposable
    {
        internal Window window;

        public FrameUpdateCallbackInterface()
        {
        }

        public virtual void OnUpdate(float elapsedSeconds)
        {
        }

        protected View FindView(uint id)
        {
            var w = window ?? Window.Instance;
            for (uint i = 0; i < w.GetLayerCount(); i++)
            {
                var found = Find(w.GetLayer(i).Children, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static View Find(List<View> views, uint id)
        {
            foreach (var view in views)
            {
                if (view.ID == id)
                {
                    return view;
                }
                var found = Find(view.Children, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Here the set position stays on the view as its Position property from then on, and so do
        /// the size, scale and opacity set below. In DALi a frame callback's set value lasts for
        /// the current frame only.
        /// </summary>
        public bool SetPosition(uint id, Vector3 position)
        {
            var view = FindView(id);
            if (view == null || position == null)
            {
                return false;
            }
            view.Position = new Position(position.X, position.Y, position.Z);
            return true;
        }

        public bool SetSize(uint id, Vector3 size)
        {
            var view = FindView(id);
            if (view == null || size == null)
            {
                return false;
            }
            view.Size = new Size(size.X, size.Y, size.Z);
            return true;
        }

        public bool SetScale(uint id, Vector3 scale)
        {
            var view = FindView(id);
            if (view == null || scale == null)
            {
                return false;
            }
            view.Scale = new Vector3(scale.X, scale.Y, scale.Z);
            return true;
        }

        public bool SetOpacity(uint id, float opacity)
        {
            var view = FindView(id);
            if (view == null)
            {
                return false;
            }
            view.Opacity = opacity;
            return true;
        }

        public void Dispose()
        {
            window?.RemoveFrameUpdateCallback(this);
        }
    }
}
