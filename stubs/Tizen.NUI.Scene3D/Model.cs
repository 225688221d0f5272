// Stand-in for the toolkit's 3D model (Tizen.NUI.Scene3D.Model): a view that loads a model file.
// Called members only: a model counts as loaded once it is on the main loop after creation
// (ResourcesLoaded follows then, as for an image); it holds no animations (GetAnimationCount 0,
// GetAnimation gives an empty animation by name); nothing is loaded or rendered.
using System;
using System.Collections.Generic;
using StubHost;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Scene3D
{
    public class Model : View
    {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        bool loaded;

        public Model()
        {
        }

        public Model(string modelUrl, string resourceDirectoryUrl = "")
        {
            ModelUrl = modelUrl;
            ResourceDirectoryUrl = resourceDirectoryUrl;
            Host.Loop.Post(() =>
            {
                loaded = true;
                RaiseResourcesLoaded();
            });
        }

        public string ModelUrl { get; }

        public string ResourceDirectoryUrl { get; }

        internal override bool ResourceReadyNow() => loaded || string.IsNullOrEmpty(ModelUrl);

        public uint GetAnimationCount() => 0;

        public Animation GetAnimation(string name)
        {
            if (!animations.TryGetValue(name ?? "", out var animation))
            {
                animations[name ?? ""] = animation = new Animation();
            }
            return animation;
        }

        /// <summary>The image-based light (kept).</summary>
        public (string Diffuse, string Specular, float ScaleFactor) ImageBasedLightSource { get; private set; }

        public void SetImageBasedLightSource(string diffuseUrl, string specularUrl, float scaleFactor = 1.0f)
            => ImageBasedLightSource = (diffuseUrl, specularUrl, scaleFactor);
    }
}
