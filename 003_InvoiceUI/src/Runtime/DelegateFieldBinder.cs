/*
 * Fills every public field of a type, found by token, with a delegate to a method found by token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace InvoiceUI.Runtime
{
  internal class DelegateFieldBinder
  {
    internal static Module manifestModule = typeof (DelegateFieldBinder).Assembly.ManifestModule;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void BindFields(int typeToken)
    {
      foreach (FieldInfo field in manifestModule.ResolveType(33554432 + typeToken).GetFields())
      {
        Type type = field.FieldType;
        // Field token plus a fixed offset selects the method, and a null SetValue target requires
        // static fields.
        MethodInfo method = (MethodInfo) manifestModule.ResolveMethod(field.MetadataToken + 100663296);
        field.SetValue((object) null, (object) (MulticastDelegate) Delegate.CreateDelegate(type, method));
      }
    }

    internal delegate void ObjectHandler(object o);
  }
}
