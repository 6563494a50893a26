namespace TicketSelect.Properties
{
    using System.Diagnostics;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Resources;
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("TicketSelect.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }

        public static Bitmap home
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                object obj = ResourceManager.GetObject("home", resourceCulture);
                return ((Bitmap)(obj));
            }
        }
        public static Bitmap refresh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                object obj = ResourceManager.GetObject("refresh", resourceCulture);
                return ((Bitmap)(obj));
            }
        }
    }
}
