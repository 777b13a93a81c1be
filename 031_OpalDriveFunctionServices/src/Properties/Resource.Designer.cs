namespace OpalDriveFunctionServices.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OpalDriveFunctionServices.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Confpackage_Extension {
            get {
                return ResourceManager.GetString("Confpackage_Extension", resourceCulture);
            }
        }
        
        internal static string Confpackage_FileName {
            get {
                return ResourceManager.GetString("Confpackage_FileName", resourceCulture);
            }
        }
        
        internal static string ERROR_CANNOT_UNLOCK {
            get {
                return ResourceManager.GetString("ERROR_CANNOT_UNLOCK", resourceCulture);
            }
        }
        
        internal static string Message_ApplyCancelBeforeImport {
            get {
                return ResourceManager.GetString("Message_ApplyCancelBeforeImport", resourceCulture);
            }
        }
        
        internal static string Message_Configuration_Export_Success {
            get {
                return ResourceManager.GetString("Message_Configuration_Export_Success", resourceCulture);
            }
        }
        
        internal static string Message_Export_Configuration_NoSuccess {
            get {
                return ResourceManager.GetString("Message_Export_Configuration_NoSuccess", resourceCulture);
            }
        }
        
        internal static string Message_ImportFailedToDevice {
            get {
                return ResourceManager.GetString("Message_ImportFailedToDevice", resourceCulture);
            }
        }
        
        internal static string Message_ImportNotCompatible {
            get {
                return ResourceManager.GetString("Message_ImportNotCompatible", resourceCulture);
            }
        }
        
        internal static string Message_ImportNotCompatibleWithProject {
            get {
                return ResourceManager.GetString("Message_ImportNotCompatibleWithProject", resourceCulture);
            }
        }
        
        internal static string Message_ImportSuccesful {
            get {
                return ResourceManager.GetString("Message_ImportSuccesful", resourceCulture);
            }
        }
        
        internal static string Message_ImportSuccesfulToDevice {
            get {
                return ResourceManager.GetString("Message_ImportSuccesfulToDevice", resourceCulture);
            }
        }
        
        internal static string Message_ImportToDevice {
            get {
                return ResourceManager.GetString("Message_ImportToDevice", resourceCulture);
            }
        }
        
        internal static string Message_Title_Export_Configuration {
            get {
                return ResourceManager.GetString("Message_Title_Export_Configuration", resourceCulture);
            }
        }
        
        internal static string Message_Title_ImportConfiguration {
            get {
                return ResourceManager.GetString("Message_Title_ImportConfiguration", resourceCulture);
            }
        }
        
        internal static string PROTECTION {
            get {
                return ResourceManager.GetString("PROTECTION", resourceCulture);
            }
        }
        
        internal static string STORE_TO_DEVICE_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("STORE_TO_DEVICE_NOT_ALLOWED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] MANIFEST {
            get {
                object obj = ResourceManager.GetObject("MANIFEST", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
