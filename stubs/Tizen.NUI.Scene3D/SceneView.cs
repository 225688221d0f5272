// Stand-in for the toolkit's 3D scene view (Tizen.NUI.Scene3D.SceneView): a view that holds 3D
// models and cameras. It starts with one default camera (index 0); SelectCamera picks a camera by
// name or index; CameraTransition selects the named camera and raises CameraTransitionFinished on
// the main loop after the duration. Nothing is rendered.
using System;
using System.Collections.Generic;
using StubHost;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Scene3D
{
    public class SceneView : View
    {
        readonly List<Camera> cameras = new List<Camera>();
        Camera selected;

        public SceneView()
        {
            selected = new Camera { Name = "DefaultCamera" };
            cameras.Add(selected);
        }

        public event EventHandler CameraTransitionFinished;

        public bool UseFramebuffer { get; set; }

        public (string Diffuse, string Specular, float ScaleFactor) ImageBasedLightSource { get; private set; }

        public void SetImageBasedLightSource(string diffuseUrl, string specularUrl, float scaleFactor = 1.0f)
            => ImageBasedLightSource = (diffuseUrl, specularUrl, scaleFactor);

        public void AddCamera(Camera camera)
        {
            if (camera != null && !cameras.Contains(camera))
            {
                cameras.Add(camera);
            }
        }

        public void RemoveCamera(Camera camera) => cameras.Remove(camera);

        public uint GetCameraCount() => (uint)cameras.Count;

        public Camera GetCamera(uint index) => index < cameras.Count ? cameras[(int)index] : null;

        public Camera GetCamera(string name) => cameras.Find(c => c.Name == name);

        public void SelectCamera(uint index) => selected = GetCamera(index) ?? selected;

        public void SelectCamera(string name) => selected = GetCamera(name) ?? selected;

        public Camera GetSelectedCamera() => selected;

        public void CameraTransition(string name, int durationMilliSeconds, AlphaFunction alphaFunction = null)
        {
            SelectCamera(name);
            Host.Loop.PostDelayed(Math.Max(0, durationMilliSeconds), () => CameraTransitionFinished?.Invoke(this, EventArgs.Empty));
        }
    }
}
