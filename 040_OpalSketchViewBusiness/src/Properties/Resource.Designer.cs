namespace OpalSketchViewBusiness.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("OpalSketchViewBusiness.Properties.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DATALOGGING_STORE_TO_PC_FAIL
        {
            get { return ResourceManager.GetString("DATALOGGING_STORE_TO_PC_FAIL", resourceCulture); }
        }

        internal static string DATALOGGING_STORE_TO_PC_MSG_HEADER
        {
            get { return ResourceManager.GetString("DATALOGGING_STORE_TO_PC_MSG_HEADER", resourceCulture); }
        }

        internal static string DATALOGGING_STORE_TO_PC_SUCCESS
        {
            get { return ResourceManager.GetString("DATALOGGING_STORE_TO_PC_SUCCESS", resourceCulture); }
        }

        internal static string PARAMETER
        {
            get { return ResourceManager.GetString("PARAMETER", resourceCulture); }
        }

        internal static string SAVE_DATA_LOGGING_FILE_FILTER
        {
            get { return ResourceManager.GetString("SAVE_DATA_LOGGING_FILE_FILTER", resourceCulture); }
        }
    }
}
