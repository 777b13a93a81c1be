namespace OpalDeviceServicesV1.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OpalDeviceServicesV1.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>
        ///   Looks up a localized string similar to Due to a control activation, the drive can&#39;t be controlled..
        /// </summary>
        internal static string DTM_NOT_IN_SYNC {
            get {
                return ResourceManager.GetString("DTM_NOT_IN_SYNC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherNet/IP.
        /// </summary>
        internal static string EtherNetIP {
            get {
                return ResourceManager.GetString("EtherNetIP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Modbus TCP.
        /// </summary>
        internal static string Modbus_TCP {
            get {
                return ResourceManager.GetString("Modbus_TCP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Motor parameter applied. Please switch to quick view in case this drive displays no issue..
        /// </summary>
        internal static string MOTOR_PARM_APPLIED {
            get {
                return ResourceManager.GetString("MOTOR_PARM_APPLIED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Refresh Configuration.
        /// </summary>
        internal static string REFRESH_CONFIGURATION {
            get {
                return ResourceManager.GetString("REFRESH_CONFIGURATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WRITE_VALUE.
        /// </summary>
        internal static string WRITE_VALUE {
            get {
                return ResourceManager.GetString("WRITE_VALUE", resourceCulture);
            }
        }
    }
}
