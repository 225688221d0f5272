/*
 * Registers the DHCategory and WelrolorBottom component classes with the component version
 * manager. On the first successful call it also loads two resource assemblies from the package's
 * shared/res folder into the default load context, then prepares the text resources. GetComponents
 * adds each class id with its allocator and then calls LoadResources. The flagLoadResource field
 * makes that load happen once per Factory instance. Failures are logged rather than thrown, and
 * GetComponents returns true regardless.
 */
using System;
using System.Runtime.Loader;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.Tv.App.CoBA.Components.DHCategory;
using Tizen.Tv.App.CoBA.Components.WelrolorBottom;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.dhcategory";
        /// <summary>
        /// Computed during static initialization through the BASE_PATH getter, so PACKAGE_ID must
        /// stay declared above this field; static fields initialize in textual order, and a field
        /// declared lower would still be null when the getter runs.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceDHCategory.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceDHCategory.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceDHCategory.resources.dll";

        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The package manager is queried only while the cache is null, so a null result
                // leaves the cache empty and the next read queries again.
                if (null == basePath)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", s1: PACKAGE_ID, s2: basePath);
                }

                return basePath;
            }
        }

        private bool flagLoadResource = false;

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.DebugC("DHCategory GetComponents");
            cvm.Add(Components.DHCategory.CompDHCategory.CLASS_ID, new ComponentAgent(Components.DHCategory.CompDHCategory.Alloc, 100));

            cvm.Add(CompDHCategoryLayer.CLASS_ID, new ComponentAgent(CompDHCategoryLayer.Alloc, 100));
            cvm.Add(CompDHCategoryTile.CLASS_ID, new ComponentAgent(CompDHCategoryTile.Alloc, 100));
            // The dummy layer is registered with 1 where every other agent here gets 100.
            cvm.Add(CompDHCategoryDummyLayer.CLASS_ID, new ComponentAgent(CompDHCategoryDummyLayer.Alloc, 1));

            FSLogger.DebugC("WelrolorBottom GetComponents");
            cvm.Add(PrinoRiaBottom.CLASS_ID, new ComponentAgent(PrinoRiaBottom.Alloc, 100));
            cvm.Add(PrinoRiaBottomLayer.CLASS_ID, new ComponentAgent(PrinoRiaBottomLayer.Alloc, 100));
            cvm.Add(PrinoRiaBottomItem.CLASS_ID, new ComponentAgent(PrinoRiaBottomItem.Alloc, 100));

            // Runs after all registrations, so a resource-loading failure never undoes the
            // components already added.
            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.DebugC("Already loaded");
                return;
            }

            try
            {
                FSLogger.DebugC("LoadResources");

                var path = SHARED_LIB_PATH;
                FSLogger.DebugC("Load dll path : %s1", s1: path);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + RESOURCE_LOGIC_DLL);
                FSLogger.DebugC("Load dll path : %s1", s1: path);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_DLL);
                // Set only after both assemblies load; if either load throws, the flag stays false
                // and the next GetComponents call tries again.
                flagLoadResource = true;
                FSLogger.DebugC("resource load done");

                // Prepare runs inside its own try block, so a failure there is logged while the
                // flag stays set and the assemblies are not loaded again.
                LoadResource();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", s1: e.Message);
            }
        }

        private void LoadResource()
        {
            try
            {
                ResourceDHCategory.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", s1: e.Message);
            }
        }
    }
}
