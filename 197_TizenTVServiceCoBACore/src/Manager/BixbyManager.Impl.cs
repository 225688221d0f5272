/*
 * Bridges the Bixby voice library, which is loaded at run time by reflection, to the handlers
 * registered with BixbyManager. LoadBixby loads the assembly and creates its Bixby object. It
 * caches three of the object's methods and its action handler map. SetBixbyAction then stores a
 * delegate to the static BixbyActionHandler in that map under each action ID. When the library
 * raises an action, BixbyActionHandler reads the event args by reflection, finds the handler for
 * the (actionId, item) pair, and writes the handler's response back onto those args. The Complete
 * and Dispose methods forward to the cached library methods and only log failures.
 */
using System;
using System.Linq;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public partial class BixbyManager
    {
        #region Bixby Handler
        /// <summary>
        /// Static so that SetBixbyAction can bind it with Delegate.CreateDelegate without a target
        /// object, and its (object, object) signature has to fit the delegate type of the library's
        /// handler map. Every exception, including a missing property on e, is logged and
        /// swallowed, and in that case no response is written back.
        /// </summary>
        public static void BixbyActionHandler(object sender, object e)
        {
            try
            {
            using (new CheckTime("BixbyActionHandler"))
            {
                // access reflection property
                PropertyInfo objParameters = e.GetType().GetProperty("Parameters");
                // The library's event args type is not referenced at compile time, so its
                // properties are read by name. A missing Parameters property yields a null
                // PropertyInfo, so the next call throws, and the catch below logs it.
                Bundle param = objParameters.GetValue(e, null) as Bundle;

                if (param == null)
                {
                    throw new Exception("Parameters is null");
                }
                var objActionHandlerKey = e.GetType().GetProperty("ActionHandlerKey");
                int actionHandlerKey = Convert.ToInt32(objActionHandlerKey.GetValue(e, null));
                // The lookup key pairs the bundle's actionId and item strings, which are matched
                // by value through ActionKeyEqualityComparer.
                var actionId = new ActionKey(param.GetItem<string>("actionId"), param.GetItem<string>("item"));
                FSLogger.ErrorC("actionId:%s1, item:%s2, action:%s3", actionId.ActionId, actionId.Item, param.GetItem<string>("action"));

                var bixbyManager = BixbyManager.GetInstance();

                var bixbyHandler = bixbyManager.BixbyHandler(actionId);
                // When no handler is registered for the pair, nothing is invoked and the Response
                // property on e is left untouched.
                if (bixbyHandler != null)
                {
                    BixbyActionRequestEventArgs args = new BixbyActionRequestEventArgs();
                    args.ActionHandlerKey = actionHandlerKey;
                    args.Parameters = param;

                    // set CallerAppId
                    Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, "org.tizen.voice-client");
                    // The handler runs synchronously and fills args.Response, so the value copied
                    // back below is whatever it set before returning.
                    bixbyHandler?.OnBixbyAction(args);

                    // access reflection property
                    var objReturn = e.GetType().GetProperty("Response");
                    // Writing the response onto the library's own event args object is how the
                    // reply reaches the library.
                    objReturn.SetValue(e, args.Response);
                }
            }
            }
            catch(Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Binds BixbyActionHandler to one action ID through the map's indexer, which reflection
        /// exposes as the property named Item. GetMethod runs before the null check, so it throws
        /// to the caller if the handler method cannot be found exactly once.
        /// </summary>
        void SetBixbyAction(string actionId)
        {
            FSLogger.DebugC("");
            var handlerMethodInfo = GetMethod(typeof(BixbyManager), "BixbyActionHandler");
            if (ExecutionRequestHandlerMap != null)
            {
                var prop = ExecutionRequestHandlerMap.GetType().GetProperty("Item");

                // The delegate type comes from the indexer's value type, so it matches whatever
                // the library declares.
                var actionHandler = Delegate.CreateDelegate(prop.PropertyType, handlerMethodInfo);
                prop.SetValue(ExecutionRequestHandlerMap, actionHandler, new object[] { actionId });
            }
            else
            {
                FSLogger.DebugC("ExecutionRequestHandlerMap is null");
            }
        }

        void UnsetBixbyAction(string actionId)
        {
            FSLogger.DebugC("");

            if (ExecutionRequestHandlerMap != null)
            {
                var prop = ExecutionRequestHandlerMap.GetType().GetProperty("Item");
                // Clearing an entry means storing null under the action ID, not removing the key.
                prop.SetValue(ExecutionRequestHandlerMap, null, new object[] { actionId });

            }
            else
            {
                FSLogger.DebugC("ExecutionRequestHandlerMap is null");
            }
        }

        /// <summary>
        /// Arguments are passed in the library method's order: the handler key first, then the
        /// state string. If loading failed, the methods lookup throws KeyNotFoundException, which
        /// is logged like any invocation error.
        /// </summary>
        void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string appState)
        {
            try
            {
                FSLogger.DebugC("CompleteApplicationStateRequestHandler : %d1, %s1",
                           appStateHandlerKey, 9999999L, 9999999L, 9999999L, 9999999L, appState);
                object[] instance = new object[] { appStateHandlerKey, appState };
                methods[BixbyMethods.CompleteApplicationStateRequestHandler].Invoke(bixbyObj, instance);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return;
            }
        }

        /// <summary>
        /// This is the public counterpart for replying to an execution request by key. As with the
        /// state handler, the key and response are passed in that order, and a missing cached
        /// method is logged, not thrown.
        /// </summary>
        public void CompleteExecutionRequestHandler(int actionHandlerkey, string response)
        {
            try
            {
                FSLogger.ErrorC("CompleteExecutionRequestHandler : %d1, %s1",
                           actionHandlerkey, 9999999L, 9999999L, 9999999L, 9999999L, response);
                object[] instance = new object[] { actionHandlerkey, response };
                methods[BixbyMethods.CompleteExecutionRequestHandler].Invoke(bixbyObj, instance);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return;
            }
        }

        /// <summary>
        /// This is also called from the finalizer. With bixbyObj null or the method not cached, the
        /// error is logged and nothing propagates.
        /// </summary>
        void Dispose()
        {
            try
            {
                FSLogger.DebugC("Dispose");
                methods[BixbyMethods.Dispose].Invoke(bixbyObj, null);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Locks the same dictionary that RegisterHandler and UnregisterHandler lock, so lookups
        /// from the library's callback see a consistent map. Returns null when no handler matches.
        /// </summary>
        IBixbyHandler BixbyHandler(ActionKey actionKey)
        {
            IBixbyHandler bixbyHandler = null;
            lock (this.bixbyHandler)
            {
                if (this.bixbyHandler.ContainsKey(actionKey))
                {
                    bixbyHandler = this.bixbyHandler[actionKey];
                }
            }

            return bixbyHandler;
        }
        #endregion

        /// <summary>
        /// Type.GetMethods returns only public methods, and exactly one of them must carry the
        /// name, so an overloaded or absent name throws.
        /// </summary>
        global::System.Reflection.MethodInfo GetMethod(Type type, string methodName)
        {
            FSLogger.DebugC("GetMethod %s1 in %s2", methodName, type.Name);
            var methodInfos = from method in type.GetMethods()
                              where method.Name == methodName
                              select method;

            if (methodInfos.Count() == 1)
            {
                return methodInfos.Single();
            }

            throw new Exception(String.Format("Method not found!! Type={0} MethodName={1}", type, methodName));
        }

        bool LoadBixby()
        {
            try
            {
                string libraryPath = DB.PATH_ROOT + "bin/Tizen.Bixby.dll";
                FSLogger.DebugC("load : %s1", libraryPath);
                // The library path is built from DB.PATH_ROOT, and any load error lands in the
                // catch below.
                Assembly loadedAssembly = Assembly.LoadFile(libraryPath);
                if (loadedAssembly != null)
                {
                    Type type = loadedAssembly.ExportedTypes.FirstOrDefault(t => t.Name == "Bixby");
                    // The true argument lets Activator use a non-public constructor. If no
                    // exported type is named Bixby, type is null and CreateInstance throws into
                    // the catch.
                    bixbyObj = Activator.CreateInstance(type, true);
                }

                if (bixbyObj != null)
                {
                    // Each name is added at most once: a second public overload with the same name
                    // makes Add throw, which also ends in the catch.
                    foreach (MethodInfo method in bixbyObj.GetType().GetMethods())
                    {
                        FSLogger.DebugC("Method : %s1", method.Name);
                        switch (method.Name)
                        {
                            case "CompleteApplicationStateRequestHandler":
                                methods.Add(BixbyMethods.CompleteApplicationStateRequestHandler, method);
                                break;
                            case "CompleteExecutionRequestHandler":
                                methods.Add(BixbyMethods.CompleteExecutionRequestHandler, method);
                                break;
                            case "Dispose":
                                methods.Add(BixbyMethods.Dispose, method);
                                break;
                        }
                    }

                    // A count of 3 means all three names were found.
                    if (methods.Count != 3)
                    {
                        throw new Exception("BixbyMethod is missing");
                    }

                    foreach (var prop in bixbyObj.GetType().GetProperties())
                    {
                        FSLogger.DebugC("Property : %s1", prop.Name);
                        switch (prop.Name)
                        {
                            case "Instance":
                                Instance = prop;
                                break;
                            case "ActionExecutionRequestedEventHandler":
                                ActionExecutionRequestedEventHandler = prop;
                                // The property's value is the handler map object itself, kept so
                                // that SetBixbyAction and UnsetBixbyAction can write into it
                                // later.
                                ExecutionRequestHandlerMap = ActionExecutionRequestedEventHandler.GetValue(bixbyObj, null);
                                break;
                        }
                    }

                    if ((Instance == null) ||
                        (ActionExecutionRequestedEventHandler == null) ||
                        (ExecutionRequestHandlerMap == null))
                    {
                        throw new Exception("BixbyProperty is missing");
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
                // Resetting bixbyObj marks the load as failed. Entries already added to methods
                // and any cached properties stay set.
                bixbyObj = null;
            }
            return false;
        }

    }
}
