namespace OpalDrivePanels.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("OpalDrivePanels.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ACITVE_ELECTRIC_OUTPUT_POWER
        {
            get { return ResourceManager.GetString("ACITVE_ELECTRIC_OUTPUT_POWER", resourceCulture); }
        }

        internal static string CURRENT_FAULT
        {
            get { return ResourceManager.GetString("CURRENT_FAULT", resourceCulture); }
        }

        internal static string DRIVE_RUNNING_TIME
        {
            get { return ResourceManager.GetString("DRIVE_RUNNING_TIME", resourceCulture); }
        }

        internal static string DRIVE_STATE
        {
            get { return ResourceManager.GetString("DRIVE_STATE", resourceCulture); }
        }

        internal static string LAST_ERROR
        {
            get { return ResourceManager.GetString("LAST_ERROR", resourceCulture); }
        }

        internal static string LAST_WARNING
        {
            get { return ResourceManager.GetString("LAST_WARNING", resourceCulture); }
        }

        internal static string MOTOR_RUNNING_TIME
        {
            get { return ResourceManager.GetString("MOTOR_RUNNING_TIME", resourceCulture); }
        }

        internal static string NO_FAULTS_DISPLAY_VALUE
        {
            get { return ResourceManager.GetString("NO_FAULTS_DISPLAY_VALUE", resourceCulture); }
        }

        internal static string NO_FAULT_VALUE
        {
            get { return ResourceManager.GetString("NO_FAULT_VALUE", resourceCulture); }
        }

        internal static string NO_OF_MOTOR_STARTS
        {
            get { return ResourceManager.GetString("NO_OF_MOTOR_STARTS", resourceCulture); }
        }

        internal static string PARAMETER_DETAILS
        {
            get { return ResourceManager.GetString("PARAMETER_DETAILS", resourceCulture); }
        }

        internal static string WARNING_GROUP1
        {
            get { return ResourceManager.GetString("WARNING_GROUP1", resourceCulture); }
        }

        internal static string WARNING_GROUP2
        {
            get { return ResourceManager.GetString("WARNING_GROUP2", resourceCulture); }
        }

        internal static string WARNING_GROUP3
        {
            get { return ResourceManager.GetString("WARNING_GROUP3", resourceCulture); }
        }

        internal static string WARNING_GROUP4
        {
            get { return ResourceManager.GetString("WARNING_GROUP4", resourceCulture); }
        }

        internal static string WARNING_GROUP5
        {
            get { return ResourceManager.GetString("WARNING_GROUP5", resourceCulture); }
        }
    }
}
