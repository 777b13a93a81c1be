namespace EvbeTor.Emb.Ethernet.Service.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvbeTor.Emb.Ethernet.Service.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to AlternateDNSServer.
        /// </summary>
        internal static string AlternateDNSServer {
            get {
                return ResourceManager.GetString("AlternateDNSServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CurrentValue.
        /// </summary>
        internal static string CurrentValue {
            get {
                return ResourceManager.GetString("CurrentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DNSConfiguration.
        /// </summary>
        internal static string DNSConfiguration {
            get {
                return ResourceManager.GetString("DNSConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devicename.
        /// </summary>
        internal static string Devicename {
            get {
                return ResourceManager.GetString("Devicename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        internal static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EnableIPMaster.
        /// </summary>
        internal static string EnableIPMaster {
            get {
                return ResourceManager.GetString("EnableIPMaster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FDRConfiguration.
        /// </summary>
        internal static string FDRConfiguration {
            get {
                return ResourceManager.GetString("FDRConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gatewayaddress.
        /// </summary>
        internal static string Gatewayaddress {
            get {
                return ResourceManager.GetString("Gatewayaddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GenericEthernetSettings.
        /// </summary>
        internal static string GenericEthernetSettings {
            get {
                return ResourceManager.GetString("GenericEthernetSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IPAddress.
        /// </summary>
        internal static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IPMaster.
        /// </summary>
        internal static string IPMaster {
            get {
                return ResourceManager.GetString("IPMaster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IPMasteraddress1.
        /// </summary>
        internal static string IPMasteraddress1 {
            get {
                return ResourceManager.GetString("IPMasteraddress1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IPMasteraddress2.
        /// </summary>
        internal static string IPMasteraddress2 {
            get {
                return ResourceManager.GetString("IPMasteraddress2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IPMasteraddress3.
        /// </summary>
        internal static string IPMasteraddress3 {
            get {
                return ResourceManager.GetString("IPMasteraddress3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IPassignemntmode.
        /// </summary>
        internal static string IPassignemntmode {
            get {
                return ResourceManager.GetString("IPassignemntmode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LongLabel.
        /// </summary>
        internal static string LongLabel {
            get {
                return ResourceManager.GetString("LongLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ObtainDNSserveraddressautomatically.
        /// </summary>
        internal static string ObtainDNSserveraddressautomatically {
            get {
                return ResourceManager.GetString("ObtainDNSserveraddressautomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline.
        /// </summary>
        internal static string Offline {
            get {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreferredDNSServer.
        /// </summary>
        internal static string PreferredDNSServer {
            get {
                return ResourceManager.GetString("PreferredDNSServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Authentication_Failure_Trap.
        /// </summary>
        internal static string Print_Authentication_Failure_Trap {
            get {
                return ResourceManager.GetString("Print_Authentication_Failure_Trap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Automatic_synchro_cycle.
        /// </summary>
        internal static string Print_Automatic_synchro_cycle {
            get {
                return ResourceManager.GetString("Print_Automatic_synchro_cycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Bridge_Priority.
        /// </summary>
        internal static string Print_Bridge_Priority {
            get {
                return ResourceManager.GetString("Print_Bridge_Priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Channel.
        /// </summary>
        internal static string Print_Channel {
            get {
                return ResourceManager.GetString("Print_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Cold_Start_Trap.
        /// </summary>
        internal static string Print_Cold_Start_Trap {
            get {
                return ResourceManager.GetString("Print_Cold_Start_Trap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Connection_Type.
        /// </summary>
        internal static string Print_Connection_Type {
            get {
                return ResourceManager.GetString("Print_Connection_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Control_configuration.
        /// </summary>
        internal static string Print_Control_configuration {
            get {
                return ResourceManager.GetString("Print_Control_configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Drive_I_O_Profile.
        /// </summary>
        internal static string Print_Drive_I_O_Profile {
            get {
                return ResourceManager.GetString("Print_Drive_I_O_Profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Enable_HTTP.
        /// </summary>
        internal static string Print_Enable_HTTP {
            get {
                return ResourceManager.GetString("Print_Enable_HTTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Enable_RSTP.
        /// </summary>
        internal static string Print_Enable_RSTP {
            get {
                return ResourceManager.GetString("Print_Enable_RSTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Ethernet_Protocol.
        /// </summary>
        internal static string Print_Ethernet_Protocol {
            get {
                return ResourceManager.GetString("Print_Ethernet_Protocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Fallback_Mode.
        /// </summary>
        internal static string Print_Fallback_Mode {
            get {
                return ResourceManager.GetString("Print_Fallback_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Fast_drive_replacement.
        /// </summary>
        internal static string Print_Fast_drive_replacement {
            get {
                return ResourceManager.GetString("Print_Fast_drive_replacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Get.
        /// </summary>
        internal static string Print_Get {
            get {
                return ResourceManager.GetString("Print_Get", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Hello_Time.
        /// </summary>
        internal static string Print_Hello_Time {
            get {
                return ResourceManager.GetString("Print_Hello_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Holdup_Time.
        /// </summary>
        internal static string Print_Holdup_Time {
            get {
                return ResourceManager.GetString("Print_Holdup_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_IO_Connected_Profile.
        /// </summary>
        internal static string Print_IO_Connected_Profile {
            get {
                return ResourceManager.GetString("Print_IO_Connected_Profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_IO_Profile.
        /// </summary>
        internal static string Print_IO_Profile {
            get {
                return ResourceManager.GetString("Print_IO_Profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Input_Mode.
        /// </summary>
        internal static string Print_Input_Mode {
            get {
                return ResourceManager.GetString("Print_Input_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Input_Priority.
        /// </summary>
        internal static string Print_Input_Priority {
            get {
                return ResourceManager.GetString("Print_Input_Priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Input_Size.
        /// </summary>
        internal static string Print_Input_Size {
            get {
                return ResourceManager.GetString("Print_Input_Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Input_T_O.
        /// </summary>
        internal static string Print_Input_T_O {
            get {
                return ResourceManager.GetString("Print_Input_T_O", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Input_Trigger.
        /// </summary>
        internal static string Print_Input_Trigger {
            get {
                return ResourceManager.GetString("Print_Input_Trigger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Input_Type.
        /// </summary>
        internal static string Print_Input_Type {
            get {
                return ResourceManager.GetString("Print_Input_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Inputs_Drive_to_Controller.
        /// </summary>
        internal static string Print_Inputs_Drive_to_Controller {
            get {
                return ResourceManager.GetString("Print_Inputs_Drive_to_Controller", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Link_Down_Trap.
        /// </summary>
        internal static string Print_Link_Down_Trap {
            get {
                return ResourceManager.GetString("Print_Link_Down_Trap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Link_Up_Trap.
        /// </summary>
        internal static string Print_Link_Up_Trap {
            get {
                return ResourceManager.GetString("Print_Link_Up_Trap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Manager_1.
        /// </summary>
        internal static string Print_Manager_1 {
            get {
                return ResourceManager.GetString("Print_Manager_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Manager_2.
        /// </summary>
        internal static string Print_Manager_2 {
            get {
                return ResourceManager.GetString("Print_Manager_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Manager_IP_Address.
        /// </summary>
        internal static string Print_Manager_IP_Address {
            get {
                return ResourceManager.GetString("Print_Manager_IP_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Max_age_time.
        /// </summary>
        internal static string Print_Max_age_time {
            get {
                return ResourceManager.GetString("Print_Max_age_time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Output_Mode.
        /// </summary>
        internal static string Print_Output_Mode {
            get {
                return ResourceManager.GetString("Print_Output_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Output_O_T.
        /// </summary>
        internal static string Print_Output_O_T {
            get {
                return ResourceManager.GetString("Print_Output_O_T", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Output_Priority.
        /// </summary>
        internal static string Print_Output_Priority {
            get {
                return ResourceManager.GetString("Print_Output_Priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Output_Size.
        /// </summary>
        internal static string Print_Output_Size {
            get {
                return ResourceManager.GetString("Print_Output_Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Output_Trigger.
        /// </summary>
        internal static string Print_Output_Trigger {
            get {
                return ResourceManager.GetString("Print_Output_Trigger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Output_Type.
        /// </summary>
        internal static string Print_Output_Type {
            get {
                return ResourceManager.GetString("Print_Output_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Outputs_Controller_to_Drive.
        /// </summary>
        internal static string Print_Outputs_Controller_to_Drive {
            get {
                return ResourceManager.GetString("Print_Outputs_Controller_to_Drive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Polling_Interval.
        /// </summary>
        internal static string Print_Polling_Interval {
            get {
                return ResourceManager.GetString("Print_Polling_Interval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Port_1_path_cost.
        /// </summary>
        internal static string Print_Port_1_path_cost {
            get {
                return ResourceManager.GetString("Print_Port_1_path_cost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Port_1_priority.
        /// </summary>
        internal static string Print_Port_1_priority {
            get {
                return ResourceManager.GetString("Print_Port_1_priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Port_1_select.
        /// </summary>
        internal static string Print_Port_1_select {
            get {
                return ResourceManager.GetString("Print_Port_1_select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Port_2_path_cost.
        /// </summary>
        internal static string Print_Port_2_path_cost {
            get {
                return ResourceManager.GetString("Print_Port_2_path_cost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Port_2_priority.
        /// </summary>
        internal static string Print_Port_2_priority {
            get {
                return ResourceManager.GetString("Print_Port_2_priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Port_2_select.
        /// </summary>
        internal static string Print_Port_2_select {
            get {
                return ResourceManager.GetString("Print_Port_2_select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Profile_EtherNet_IP.
        /// </summary>
        internal static string Print_Profile_EtherNet_IP {
            get {
                return ResourceManager.GetString("Print_Profile_EtherNet_IP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Profile_Modbus_TCP.
        /// </summary>
        internal static string Print_Profile_Modbus_TCP {
            get {
                return ResourceManager.GetString("Print_Profile_Modbus_TCP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Protocols_and_Drive_Profiles.
        /// </summary>
        internal static string Print_Protocols_and_Drive_Profiles {
            get {
                return ResourceManager.GetString("Print_Protocols_and_Drive_Profiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_RPI.
        /// </summary>
        internal static string Print_RPI {
            get {
                return ResourceManager.GetString("Print_RPI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_RSTP.
        /// </summary>
        internal static string Print_RSTP {
            get {
                return ResourceManager.GetString("Print_RSTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Rstp_Request_State.
        /// </summary>
        internal static string Print_Rstp_Request_State {
            get {
                return ResourceManager.GetString("Print_Rstp_Request_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Rstp_Requested_State.
        /// </summary>
        internal static string Print_Rstp_Requested_State {
            get {
                return ResourceManager.GetString("Print_Rstp_Requested_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Rstp_Service_State.
        /// </summary>
        internal static string Print_Rstp_Service_State {
            get {
                return ResourceManager.GetString("Print_Rstp_Service_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Rstp_current_State.
        /// </summary>
        internal static string Print_Rstp_current_State {
            get {
                return ResourceManager.GetString("Print_Rstp_current_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_SNTP.
        /// </summary>
        internal static string Print_SNTP {
            get {
                return ResourceManager.GetString("Print_SNTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_SNTP_Configuration.
        /// </summary>
        internal static string Print_SNTP_Configuration {
            get {
                return ResourceManager.GetString("Print_SNTP_Configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_SNTP_Settings.
        /// </summary>
        internal static string Print_SNTP_Settings {
            get {
                return ResourceManager.GetString("Print_SNTP_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Security.
        /// </summary>
        internal static string Print_Security {
            get {
                return ResourceManager.GetString("Print_Security", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Server_1_IP_Address.
        /// </summary>
        internal static string Print_Server_1_IP_Address {
            get {
                return ResourceManager.GetString("Print_Server_1_IP_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Server_2_IP_Address.
        /// </summary>
        internal static string Print_Server_2_IP_Address {
            get {
                return ResourceManager.GetString("Print_Server_2_IP_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Set.
        /// </summary>
        internal static string Print_Set {
            get {
                return ResourceManager.GetString("Print_Set", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Storm_Protection.
        /// </summary>
        internal static string Print_Storm_Protection {
            get {
                return ResourceManager.GetString("Print_Storm_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Synchronization_mode.
        /// </summary>
        internal static string Print_Synchronization_mode {
            get {
                return ResourceManager.GetString("Print_Synchronization_mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_System_Contact.
        /// </summary>
        internal static string Print_System_Contact {
            get {
                return ResourceManager.GetString("Print_System_Contact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_System_Name.
        /// </summary>
        internal static string Print_System_Name {
            get {
                return ResourceManager.GetString("Print_System_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print_Trap.
        /// </summary>
        internal static string Print_Trap {
            get {
                return ResourceManager.GetString("Print_Trap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prints_Ports.
        /// </summary>
        internal static string Prints_Ports {
            get {
                return ResourceManager.GetString("Prints_Ports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ratesetting1.
        /// </summary>
        internal static string Ratesetting1 {
            get {
                return ResourceManager.GetString("Ratesetting1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ratesetting2.
        /// </summary>
        internal static string Ratesetting2 {
            get {
                return ResourceManager.GetString("Ratesetting2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subnetmask.
        /// </summary>
        internal static string Subnetmask {
            get {
                return ResourceManager.GetString("Subnetmask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Swapwordorder.
        /// </summary>
        internal static string Swapwordorder {
            get {
                return ResourceManager.GetString("Swapwordorder", resourceCulture);
            }
        }
    }
}
