// Stand-in for MonoMod's HookGen hook manager, handing the detour on to Lib.Harmony. A hook
// (orig, self, args...) runs in place of every call of an instance method that returns nothing;
// hooks on one method nest, the last added running first and its orig calling the one before, and
// the innermost orig runs the method's own body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using HarmonyLib;

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        private static readonly Harmony harmony = new Harmony("MonoMod.RuntimeDetour.HookGen");
        private static readonly Dictionary<MethodBase, List<Delegate>> hooks = new Dictionary<MethodBase, List<Delegate>>();

        // Set just before the innermost orig calls the method, so that its prefix lets the body run.
        [ThreadStatic] private static MethodBase bypassed;

        public static void Add(MethodBase method, Delegate hook)
        {
            if (!hooks.TryGetValue(method, out var methodHooks))
            {
                hooks.Add(method, methodHooks = new List<Delegate>());
                harmony.Patch(method, prefix: new HarmonyMethod(typeof(HookEndpointManager).GetMethod(nameof(Prefix), BindingFlags.Static | BindingFlags.NonPublic)));
            }
            methodHooks.Add(hook);
        }

        public static void Remove(MethodBase method, Delegate hook)
        {
            var index = hooks.TryGetValue(method, out var methodHooks) ? methodHooks.LastIndexOf(hook) : -1;
            if (index < 0)
            {
                return;
            }
            methodHooks.RemoveAt(index);
            if (methodHooks.Count == 0)
            {
                hooks.Remove(method);
                harmony.Unpatch(method, HarmonyPatchType.Prefix, harmony.Id);
            }
        }

        private static bool Prefix(object __instance, object[] __args, MethodBase __originalMethod)
        {
            if (bypassed == __originalMethod)
            {
                bypassed = null;
                return true;
            }
            Run(__originalMethod, hooks[__originalMethod].Count - 1, __instance, __args);
            return false;
        }

        // Runs the hook at this depth, or the method's own body below the first hook.
        private static void Run(MethodBase method, int depth, object self, object[] args)
        {
            if (depth < 0)
            {
                bypassed = method;
                Unwrapped(() => method.Invoke(self, args));
                return;
            }
            var hook = hooks[method][depth];
            var orig = Orig(hook.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType, method, depth - 1);
            Unwrapped(() => hook.DynamicInvoke(new[] { orig, self }.Concat(args).ToArray()));
        }

        // A delegate of the hook's orig type whose call runs the next hook inward.
        private static Delegate Orig(Type origType, MethodBase method, int depth)
        {
            var parameters = origType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var run = Expression.Call(
                typeof(HookEndpointManager).GetMethod(nameof(Run), BindingFlags.Static | BindingFlags.NonPublic),
                Expression.Constant(method, typeof(MethodBase)),
                Expression.Constant(depth),
                Expression.Convert(parameters[0], typeof(object)),
                Expression.NewArrayInit(typeof(object), parameters.Skip(1).Select(p => Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(origType, run, parameters).Compile();
        }

        private static void Unwrapped(Action call)
        {
            try
            {
                call();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
