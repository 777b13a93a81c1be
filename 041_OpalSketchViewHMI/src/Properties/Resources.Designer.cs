namespace OpalSketchViewHMI.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("OpalSketchViewHMI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AdvanceSettingsHeader
        {
            get { return ResourceManager.GetString("AdvanceSettingsHeader", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Bulb
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Bulb", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap Formula
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Formula", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap Hoisting_Enabled
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Hoisting_Enabled", resourceCulture))); }
        }

        internal static string Hoisting_MotorThermalDesc
        {
            get { return ResourceManager.GetString("Hoisting_MotorThermalDesc", resourceCulture); }
        }

        internal static string HoistingSettings_Header
        {
            get { return ResourceManager.GetString("HoistingSettings_Header", resourceCulture); }
        }

        internal static string MotorCharacteristicsAdvDesc
        {
            get { return ResourceManager.GetString("MotorCharacteristicsAdvDesc", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap PID_Enabled
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PID_Enabled", resourceCulture))); }
        }
    }
}
