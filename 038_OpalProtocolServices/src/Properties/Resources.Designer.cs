namespace OpalProtocolServices.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OpalProtocolServices.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR_CANNOT_UNLOCK.
        /// </summary>
        internal static string ERROR_CANNOT_UNLOCK {
            get {
                return ResourceManager.GetString("ERROR_CANNOT_UNLOCK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR_UPLOAD_ABORTED_FIRMWARE_VERSION.
        /// </summary>
        internal static string ERROR_UPLOAD_ABORTED_FIRMWARE_VERSION {
            get {
                return ResourceManager.GetString("ERROR_UPLOAD_ABORTED_FIRMWARE_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ErrorReadingFile.
        /// </summary>
        internal static string ErrorReadingFile {
            get {
                return ResourceManager.GetString("ErrorReadingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ErrorReadingFilePath.
        /// </summary>
        internal static string ErrorReadingFilePath {
            get {
                return ResourceManager.GetString("ErrorReadingFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed_Area.
        /// </summary>
        internal static string Failed_Area {
            get {
                return ResourceManager.GetString("Failed_Area", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FWC_STMT_CONNECTED_DEVICE_INCONSISTENT.
        /// </summary>
        internal static string FWC_STMT_CONNECTED_DEVICE_INCONSISTENT {
            get {
                return ResourceManager.GetString("FWC_STMT_CONNECTED_DEVICE_INCONSISTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FWC_STMT_CONNECTED_DRIVE_INCONSISTENT.
        /// </summary>
        internal static string FWC_STMT_CONNECTED_DRIVE_INCONSISTENT {
            get {
                return ResourceManager.GetString("FWC_STMT_CONNECTED_DRIVE_INCONSISTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FWC_STMT_TITLE.
        /// </summary>
        internal static string FWC_STMT_TITLE {
            get {
                return ResourceManager.GetString("FWC_STMT_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FWC_STMT_UPLOAD_AVOIDANCE_DEVICE_INCONST.
        /// </summary>
        internal static string FWC_STMT_UPLOAD_AVOIDANCE_DEVICE_INCONST {
            get {
                return ResourceManager.GetString("FWC_STMT_UPLOAD_AVOIDANCE_DEVICE_INCONST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FWC_STMT_UPLOAD_AVOIDANCE_DRIVE_INCONST.
        /// </summary>
        internal static string FWC_STMT_UPLOAD_AVOIDANCE_DRIVE_INCONST {
            get {
                return ResourceManager.GetString("FWC_STMT_UPLOAD_AVOIDANCE_DRIVE_INCONST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FWC_STMT_UPLOAD_AVOIDANCE_SUPIRIOR.
        /// </summary>
        internal static string FWC_STMT_UPLOAD_AVOIDANCE_SUPIRIOR {
            get {
                return ResourceManager.GetString("FWC_STMT_UPLOAD_AVOIDANCE_SUPIRIOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message_Online_compare_in_progress.
        /// </summary>
        internal static string Message_Online_compare_in_progress {
            get {
                return ResourceManager.GetString("Message_Online_compare_in_progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MESSAGE_REFRESH_SUCCESSFULL.
        /// </summary>
        internal static string MESSAGE_REFRESH_SUCCESSFULL {
            get {
                return ResourceManager.GetString("MESSAGE_REFRESH_SUCCESSFULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message_Refresh_Warn_EqualData.
        /// </summary>
        internal static string Message_Refresh_Warn_EqualData {
            get {
                return ResourceManager.GetString("Message_Refresh_Warn_EqualData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message_Title_Refresh_Status.
        /// </summary>
        internal static string Message_Title_Refresh_Status {
            get {
                return ResourceManager.GetString("Message_Title_Refresh_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message_Title_Upload_Status.
        /// </summary>
        internal static string Message_Title_Upload_Status {
            get {
                return ResourceManager.GetString("Message_Title_Upload_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MESSAGE_UPLOAD_SUCCESSFULL.
        /// </summary>
        internal static string MESSAGE_UPLOAD_SUCCESSFULL {
            get {
                return ResourceManager.GetString("MESSAGE_UPLOAD_SUCCESSFULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to REFRESHING_DATA.
        /// </summary>
        internal static string REFRESHING_DATA {
            get {
                return ResourceManager.GetString("REFRESHING_DATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stack_Trace.
        /// </summary>
        internal static string Stack_Trace {
            get {
                return ResourceManager.GetString("Stack_Trace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UPLOADING_CONFIG_DATA.
        /// </summary>
        internal static string UPLOADING_CONFIG_DATA {
            get {
                return ResourceManager.GetString("UPLOADING_CONFIG_DATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UploadingParameters.
        /// </summary>
        internal static string UploadingParameters {
            get {
                return ResourceManager.GetString("UploadingParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UploadParameters.
        /// </summary>
        internal static string UploadParameters {
            get {
                return ResourceManager.GetString("UploadParameters", resourceCulture);
            }
        }
    }
}
