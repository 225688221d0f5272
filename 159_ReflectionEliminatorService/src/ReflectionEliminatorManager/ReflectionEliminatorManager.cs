using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace ReflectionEliminatorManager
{
    /// <summary>
    /// The eliminator DLL being rewritten: each plug-in entry point added becomes a direct call in
    /// its Tizen.TV.Dotnet.ReflectionEliminator.DirectInvoker.Invoke(string dllPath), which the
    /// loaders ask before they fall back to reflection.
    /// </summary>
    public class ReflectionEliminatorManager
    {
        const string InvokerTypeName = "Tizen.TV.Dotnet.ReflectionEliminator.DirectInvoker";
        const string InvokerMethodName = "Invoke";

        readonly ModuleDefinition module;
        readonly MethodDefinition invoke;

        /// <summary>
        /// Reads the DLL into memory, so that it can be saved over the same path.
        /// </summary>
        public ReflectionEliminatorManager(string dllPath)
        {
            module = ModuleDefinition.ReadModule(dllPath, new ReaderParameters { InMemory = true });
            invoke = module.GetType(InvokerTypeName).Methods.First(m => m.Name == InvokerMethodName);
        }

        /// <summary>
        /// Adds at the start of DirectInvoker.Invoke:
        /// <c>if (dllPath == "&lt;plug-in path&gt;") return Type.Method();</c> for a static method
        /// without parameters, or, for a factory that fills its argument,
        /// <c>{ var arg = new Arg(); new Type().Method(ref arg); return arg; }</c>.
        /// </summary>
        public void AddDirectInvokeMethods(EntryPoint entryPoint)
        {
            MethodDefinition target = entryPoint.Method;
            MethodReference method = module.ImportReference(target);
            ILProcessor il = invoke.Body.GetILProcessor();
            Instruction next = invoke.Body.Instructions[0];
            var code = new List<Instruction>
            {
                il.Create(OpCodes.Ldarg_0),
                il.Create(OpCodes.Ldstr, entryPoint.AssemblyPath),
                il.Create(OpCodes.Call, StringEquality()),
                il.Create(OpCodes.Brfalse, next),
            };
            if (target.Parameters.Count == 0)
            {
                code.Add(il.Create(OpCodes.Call, method));
                if (target.ReturnType.IsValueType)
                {
                    code.Add(il.Create(OpCodes.Box, module.ImportReference(target.ReturnType)));
                }
            }
            else
            {
                TypeReference parameterType = target.Parameters[0].ParameterType;
                TypeReference argType = module.ImportReference(parameterType.GetElementType());
                var arg = new VariableDefinition(argType);
                invoke.Body.Variables.Add(arg);
                invoke.Body.InitLocals = true;
                code.Add(il.Create(OpCodes.Newobj, Constructor(argType)));
                code.Add(il.Create(OpCodes.Stloc, arg));
                if (!target.IsStatic)
                {
                    code.Add(il.Create(OpCodes.Newobj, Constructor(method.DeclaringType)));
                }
                code.Add(il.Create(parameterType.IsByReference ? OpCodes.Ldloca : OpCodes.Ldloc, arg));
                code.Add(il.Create(target.IsStatic ? OpCodes.Call : OpCodes.Callvirt, method));
                if (target.ReturnType.MetadataType != MetadataType.Void)
                {
                    code.Add(il.Create(OpCodes.Pop));
                }
                code.Add(il.Create(OpCodes.Ldloc, arg));
            }
            code.Add(il.Create(OpCodes.Ret));
            foreach (var instruction in code)
            {
                il.InsertBefore(next, instruction);
            }
        }

        public void SaveModule(string path)
        {
            module.Write(path);
        }

        MethodReference StringEquality()
        {
            var equality = new MethodReference("op_Equality", module.TypeSystem.Boolean, module.TypeSystem.String);
            equality.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            equality.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            return equality;
        }

        MethodReference Constructor(TypeReference type)
        {
            return new MethodReference(".ctor", module.TypeSystem.Void, type) { HasThis = true };
        }
    }
}
