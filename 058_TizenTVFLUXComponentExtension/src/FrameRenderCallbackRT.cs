using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// The render core of a scrollable view, called once a frame by its window: it runs the queued
    /// requests of the list (ProcessRenderer), moves the scroll position toward its target and
    /// places the container there, lets the view place its items for that position (ProcessScroll),
    /// and reports when a scroll lands (FinishDelegator). Views are changed by their ids.
    /// </summary>
    internal class FrameRenderCallbackRT : FrameUpdateCallbackInterface
    {
        /// <summary>The scroll position of the container: current, start and target, with its motion.</summary>
        public SScale scrollPosition;

        public uint ContainerID { get; set; }
        public string Name { get; set; }

        /// <summary>No frame work while set (the app is paused).</summary>
        public bool PauseRender { get; set; }

        /// <summary>Where the container rests (left edge in LTR, right edge in RTL).</summary>
        public int PositionBaseline { get; set; }

        public Action<float> ProcessScroll { get; set; }
        public Action FinishDelegator { get; set; }
        public Func<bool> ProcessRenderer { get; set; }

        private readonly Vector3 containerPosition = new Vector3();
        private readonly Vector3 scaleVector = new Vector3();
        private bool landed = true;

        public override void OnUpdate(float elapsedSeconds)
        {
            if (PauseRender)
            {
                return;
            }

            ProcessRenderer?.Invoke();

            float progress = CurveFunction.CurrentProgress(ref scrollPosition.ratio);
            scrollPosition.curr = CurveFunction.CalculateCurrentFloatFixed(scrollPosition.sour, scrollPosition.dest, progress, scrollPosition.ratio.curveType);
            MoveContainer(scrollPosition.curr);

            ProcessScroll?.Invoke(scrollPosition.curr);

            if (!landed && scrollPosition.ratio.FlagDone())
            {
                landed = true;
                FinishDelegator?.Invoke();
            }
        }

        /// <summary>Jumps the scroll to x at once.</summary>
        public void SetCurrent(int x)
        {
            scrollPosition.curr = scrollPosition.sour = scrollPosition.dest = x;
            scrollPosition.ratio.SetDuration(0, CurveType.Normal);
            MoveContainer(x);
            landed = false;
        }

        /// <summary>Scrolls from current to dest over duration ms on the curve.</summary>
        public void UpdateDestination(float current, float dest, uint duration, CurveType curveType)
        {
            scrollPosition.sour = current;
            scrollPosition.curr = current;
            scrollPosition.dest = dest;
            scrollPosition.ratio.SetDuration(duration, curveType);
            landed = false;
        }

        /// <summary>Places the view of this id (the view following the focus).</summary>
        public bool UpdatePosition(uint componentId, Vector3 position)
        {
            if (componentId == 0)
            {
                return false;
            }
            return SetPosition(componentId, position);
        }

        /// <summary>Places, sizes, scales and fades the view of this id (no size: size kept).</summary>
        public bool UpdateComponentProperty(uint componentId, Vector3 position, Vector3 size, float scale, float opacity)
        {
            if (componentId == 0)
            {
                return false;
            }
            var view = FindView(componentId);
            if (view == null)
            {
                return false;
            }
            if (position != null)
            {
                view.Position = new Position(position.X, position.Y, position.Z);
            }
            if (size != null)
            {
                view.Size = new Size(size.X, size.Y, 0);
            }
            scaleVector.X = scaleVector.Y = scale;
            scaleVector.Z = 1.0f;
            view.Scale = new Vector3(scaleVector.X, scaleVector.Y, scaleVector.Z);
            view.Opacity = opacity;
            return true;
        }

        private void MoveContainer(float x)
        {
            if (ContainerID == 0)
            {
                return;
            }
            var container = FindView(ContainerID);
            if (container != null)
            {
                container.PositionX = x;
            }
        }
    }
}
