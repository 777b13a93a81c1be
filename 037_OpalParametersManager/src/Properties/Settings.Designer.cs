namespace OpalParametersManager.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("data\\TopologyFiles\\DriveRef_MotorRef_Mapping_SEMD.xml")]
        public string MotorReferenceConfigurationFilePath {
            get {
                return ((string)(this["MotorReferenceConfigurationFilePath"]));
            }
            set {
                this["MotorReferenceConfigurationFilePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("data\\Schemas\\ATV32\\DriveRef_MotorRef_MappingSchema_v1.2.xsd")]
        public string MotorReferenceSchemaFilePath {
            get {
                return ((string)(this["MotorReferenceSchemaFilePath"]));
            }
            set {
                this["MotorReferenceSchemaFilePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.drivevendor.example")]
        public string DefaultSchemaNamespace {
            get {
                return ((string)(this["DefaultSchemaNamespace"]));
            }
            set {
                this["DefaultSchemaNamespace"] = value;
            }
        }
    }
}
