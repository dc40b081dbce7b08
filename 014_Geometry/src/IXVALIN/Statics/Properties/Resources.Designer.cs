using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace IXVALIN.Statics.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceManager;

        private static CultureInfo culture;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                return Resources.resourceManager;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return Resources.culture;
            }
            set
            {
                Resources.culture = value;
            }
        }

        public static string Disclaimer
        {
            get
            {
                return Resources.ResourceManager.GetString("Disclaimer", Resources.culture);
            }
        }

        public static string FailedFormat
        {
            get
            {
                return Resources.ResourceManager.GetString("FailedFormat", Resources.culture);
            }
        }

        public static string FrontLoadFormat
        {
            get
            {
                return Resources.ResourceManager.GetString("FrontLoadFormat", Resources.culture);
            }
        }

        public static string FulfilledFormat
        {
            get
            {
                return Resources.ResourceManager.GetString("FulfilledFormat", Resources.culture);
            }
        }

        public static string InProgress
        {
            get
            {
                return Resources.ResourceManager.GetString("InProgress", Resources.culture);
            }
        }

        public static string InvalidPinpointConfiguration
        {
            get
            {
                return Resources.ResourceManager.GetString("InvalidPinpointConfiguration", Resources.culture);
            }
        }

        public static string RearLoadFormat
        {
            get
            {
                return Resources.ResourceManager.GetString("RearLoadFormat", Resources.culture);
            }
        }

        public static string WarningFormat
        {
            get
            {
                return Resources.ResourceManager.GetString("WarningFormat", Resources.culture);
            }
        }

        static Resources()
        {
            Resources.resourceManager = new ResourceManager(typeof(Resources));
        }
    }
}
