using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Class for Scene object.
    /// </summary>
    public class Scene
    {
        private const string LogTag = "SC_CSAPI";

        /// <summary>
        /// The ID of the scene.
        /// </summary>
        private string _sceneId;
        /// <summary>
        /// The value of the scene.
        /// </summary>
        private string _jsonValue;
        /// <summary>
        /// It is the callback when scene execution result is received.
        /// </summary>
        private static Interop.SmartThingsClient.SceneResultCallback _sceneResultCallback;

        /// <summary>
        /// It will be called after finished to execute the scene.
        /// </summary>
        private static event EventHandler<SceneResultEventArgs> _sceneResult = null;

        /// <summary>
        /// It is the event that Scene execution result is received.
        /// </summary>
        public event EventHandler<SceneResultEventArgs> SceneResultChanged
        {
            add
            {
                // The backing event is static, so a handler added through any Scene receives the
                // results of every scene. Use SceneId to tell them apart.
                _sceneResult += value;
            }
            remove
            {
                _sceneResult -= value;
            }
        }

        /// <summary>
        /// Scene contructor.
        /// </summary>
        internal Scene()
        {
            global::Tizen.Log.Debug(LogTag, "Scene Constructor ");
            _sceneId = string.Empty;
            _jsonValue = string.Empty;
            // Each new Scene replaces this shared static delegate, so the lambda from the last
            // constructed instance is the one passed to native code. Holding it in a static field
            // keeps it reachable while the native side may still call it after DoScene returns.
            _sceneResultCallback = (result, sceneId, rcsRep, ocfErrorCode, userData) =>
            {
                global::Tizen.Log.Info(LogTag, $"_sceneResultCallback is called");

                SceneResultEventArgs sceneResultEventArgs = new SceneResultEventArgs()
                {
                    SceneId = sceneId,
                    ResourceRepresentation = rcsRep,
                    OCFErrorCode = ocfErrorCode
                };

                // The sender is always null, since the callback belongs to no instance. Handlers
                // must not rely on it.
                _sceneResult?.Invoke(null, sceneResultEventArgs);
            };
        }

        /// <summary>
        /// Scene destructor.
        /// </summary>
        ~Scene()
        {
            global::Tizen.Log.Debug(LogTag, "Scene Destructor ");
        }

        /// <summary>
        /// Retrieve the ID of the scene retrieved from "getSceneList".
        /// </summary>
        public string Id
        {
            get
            {
                return _sceneId;
            }
            internal set
            {
                _sceneId = value;
            }
        }

        /// <summary>
        /// Retrieve the value of the scene retrieved from "getSceneList".
        /// </summary>
        public string Value
        {
            get
            {
                return _jsonValue;
            }
            internal set
            {
                _jsonValue = value;
            }
        }

        /// <summary>
        /// Execute Scene of SES.
        /// </summary>
        public unsafe void DoScene()
        {
            global::Tizen.Log.Debug(LogTag, $"Do Scene");
            int ret = SmartThingsClientError.None;

            // The zero user-data pointer is never read by the callback. The result arrives later
            // through the callback, not as this return value.
            ret = Interop.SmartThingsClient.DoScene(SmartThingsClientHandle.Instance.Handle, _sceneId, _sceneResultCallback, IntPtr.Zero);
            if (ret != SmartThingsClientError.None)
            {
                global::Tizen.Log.Error(LogTag, $"Fail to Do Scene");
                // Any return code other than None becomes an exception for the caller.
                throw SmartThingsClientError.GetException(ret);
            }
        }
    }

    /// <summary>
    /// SceneResultEventArgs contains the scene result information.
    /// </summary>
    public class SceneResultEventArgs : EventArgs
    {
        /// <summary>
        /// SceneResultEventArgs contructor.
        /// </summary>
        internal SceneResultEventArgs()
        {
        }

        /// <summary>
        /// The ID of the scene.
        /// </summary>
        public string SceneId { get; internal set; }
        /// <summary>
        /// The resource representation of the scene.
        /// </summary>
        public string ResourceRepresentation { get; internal set; }
        /// <summary>
        /// The OCF error code.
        /// </summary>
        public string OCFErrorCode { get; internal set; }
    }
}
