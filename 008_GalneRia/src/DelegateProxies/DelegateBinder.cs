/*
 * Fills the public fields of a type, found by its number, with delegates of that same type. Each
 * delegate is bound to a method resolved from a token derived from the field's own token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DelegateProxies
{
    internal class DelegateBinder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BindDelegates(int typemdt)
        {
            // The argument is offset by 0x2000000 to form a full metadata token, which is then
            // resolved in the assembly's manifest module.
            Type type = ManifestModule.ResolveType(0x2000000 + typemdt);
            MethodInfo methodInfo2;
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo fieldInfo in fields)
            {
                // Each field's target token is its own metadata token plus a fixed offset, so each
                // field is paired with its method through the tokens.
                methodInfo2 = ((MethodInfo)ManifestModule.ResolveMethod(fieldInfo.MetadataToken + 100663296));
                fieldInfo.SetValue(null, (Delegate)Delegate.CreateDelegate(type, methodInfo2));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegateBinder()
        {
            RuntimeSupport.Bootstrap.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DelegateBinder()
        {
            RuntimeSupport.Bootstrap.Initialize();
            // ManifestModule is set here so it is ready before BindDelegates first runs, because
            // the static constructor completes before any static member is used.
            ManifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }

        internal delegate void ObjectCallback(object o);
        internal static Module ManifestModule;
    }
}
