/*
 * Checks the reflection-eliminator service in Initialize mode. The test emits a small component
 * plug-in with Reflection.Emit and copies the service's assembly to its fixed platform path. It
 * clears the completion flag and runs the service. It then loads the rewritten temp assembly in a
 * collectible load context and calls its DirectInvoker.Invoke directly. The flag and the temp
 * assembly live under Base, a fixed absolute directory, so separate runs on one machine share
 * them.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Loader;
using Xunit;

namespace Tests
{
    public class ReflectionEliminatorTests
    {
        /// <summary>
        /// The trailing slash is required because every path below is built by string concatenation
        /// onto Base.
        /// </summary>
        const string Base = "/opt/usr/home/owner/share/.reflection-eliminator/";

        [Fact]
        public void InitializeAddsADirectCallOfTheComponentFactoryAndWritesTheFlag()
        {
            string res = Path.Combine(Run.NewRoot(), "res");
            Directory.CreateDirectory(res);
            string plugin = Path.Combine(res, "CompDemo.dll");
            WriteComponentPlugin(plugin);
            // The platform file that the service rewrites: the stand-in built into out/.
            Directory.CreateDirectory("/usr/share/dotnet.tizen/lib");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "reflection-eliminator.dll"), "/usr/share/dotnet.tizen/lib/reflection-eliminator.dll", true);
            // Removing an old flag means the later ReadAllText proves this run wrote "Complete".
            if (File.Exists(Base + "rewrite_complete"))
            {
                File.Delete(Base + "rewrite_complete");
            }
            // The metadata line marks the app as having external components, and sharedres points
            // its package at res, where CompDemo.dll was written.
            string[] settings =
            {
                "app.com.demo.comp.metadata.http://developer.quavilor.com/tizen/metadata/support-fs-external-component=true",
                "package.com.demo.comp.sharedres=" + res,
            };

            var run = Run.Start("159", new[] { "mode=Initialize" }, settings, "wait 12000\n");

            Assert.Contains("[Comp File] : CompDemo.dll", run.Err);
            Assert.Equal("Complete", File.ReadAllText(Base + "rewrite_complete"));
            // The rewritten DLL answers the plug-in's path with what its factory filled, without reflection.
            var context = new AssemblyLoadContext("eliminator", true);
            // The rewritten assembly references CompDemo, which is not on the probing path. This
            // handler loads it from the plug-in file and returns null for any other name.
            context.Resolving += (c, name) => name.Name == "CompDemo" ? c.LoadFromAssemblyPath(plugin) : null;
            // Loaded from a byte copy into the collectible context, which Unload releases at the
            // end.
            var eliminator = context.LoadFromStream(new MemoryStream(File.ReadAllBytes(Base + "temp/reflection-eliminator-temp.dll")));
            var invoke = eliminator.GetType("Tizen.TV.Dotnet.ReflectionEliminator.DirectInvoker").GetMethod("Invoke");
            // Invoke is static, hence the null target. Its result comes from another load context,
            // so the check compares the type's full name rather than the type.
            Assert.Equal("Demo.Registry", invoke.Invoke(null, new object[] { plugin })?.GetType().FullName);
            // A path with no generated case gives null.
            Assert.Null(invoke.Invoke(null, new object[] { Path.Combine(res, "Other.dll") }));
            context.Unload();
        }

        /// <summary>A plug-in DLL whose Tizen.Tv.App.CoBA.Components.Factory.GetComponents(ref Demo.Registry) returns true.</summary>
        static void WriteComponentPlugin(string path)
        {
            // A persisted builder can write the emitted assembly to disk. The core library is
            // taken from typeof(object).Assembly.
            var assembly = new PersistedAssemblyBuilder(new AssemblyName("CompDemo"), typeof(object).Assembly);
            var module = assembly.DefineDynamicModule("CompDemo");
            var registry = module.DefineType("Demo.Registry", TypeAttributes.Public | TypeAttributes.Class);
            registry.DefineDefaultConstructor(MethodAttributes.Public);
            var factory = module.DefineType("Tizen.Tv.App.CoBA.Components.Factory", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class);
            factory.DefineDefaultConstructor(MethodAttributes.Public);
            // The method takes the registry by ref. Its body pushes 1 and returns, so it yields
            // true without touching the argument.
            var il = factory.DefineMethod("GetComponents", MethodAttributes.Public, typeof(bool), new[] { registry.MakeByRefType() }).GetILGenerator();
            il.Emit(OpCodes.Ldc_I4_1);
            il.Emit(OpCodes.Ret);
            // Both types must be created before Save writes the assembly.
            registry.CreateType();
            factory.CreateType();
            assembly.Save(path);
        }
    }
}
