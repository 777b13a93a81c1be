namespace EvbeTor.OB.Profinet.Service.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance de ResourceManager, mise en cache, utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OpalDtm.OB.Profinet.Service.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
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
        ///   Recherche une chaîne localisée semblable à Current Value.
        /// </summary>
        internal static string CurrentValue {
            get {
                return ResourceManager.GetString("CurrentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Device name.
        /// </summary>
        internal static string Devicename {
            get {
                return ResourceManager.GetString("Devicename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enable Auto Save Service.
        /// </summary>
        internal static string Enable_Auto_Save_Service {
            get {
                return ResourceManager.GetString("Enable_Auto_Save_Service", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enable IPAR fault management.
        /// </summary>
        internal static string Enable_IPAR_fault_management {
            get {
                return ResourceManager.GetString("Enable_IPAR_fault_management", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enable IPAR Service.
        /// </summary>
        internal static string Enable_IPAR_Service {
            get {
                return ResourceManager.GetString("Enable_IPAR_Service", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enable local or server config.
        /// </summary>
        internal static string Enable_local_or_server_config {
            get {
                return ResourceManager.GetString("Enable_local_or_server_config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enable Web Service.
        /// </summary>
        internal static string Enable_Web_Service {
            get {
                return ResourceManager.GetString("Enable_Web_Service", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ethernet error code.
        /// </summary>
        internal static string Ethernet_error_code {
            get {
                return ResourceManager.GetString("Ethernet_error_code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gateway address.
        /// </summary>
        internal static string Gatewayaddress {
            get {
                return ResourceManager.GetString("Gatewayaddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à IP Address.
        /// </summary>
        internal static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à IPAR Error code.
        /// </summary>
        internal static string IPAR_Error_code {
            get {
                return ResourceManager.GetString("IPAR_Error_code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à IPAR Status.
        /// </summary>
        internal static string IPAR_Status {
            get {
                return ResourceManager.GetString("IPAR_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à IPAR Time.
        /// </summary>
        internal static string IPAR_Time {
            get {
                return ResourceManager.GetString("IPAR_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à IP assignment mode.
        /// </summary>
        internal static string IPassignemntmode {
            get {
                return ResourceManager.GetString("IPassignemntmode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Long Label.
        /// </summary>
        internal static string LongLabel {
            get {
                return ResourceManager.GetString("LongLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à MAC Address.
        /// </summary>
        internal static string MACAddress {
            get {
                return ResourceManager.GetString("MACAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à PPO_Profile_used.
        /// </summary>
        internal static string PPO_Profile_used {
            get {
                return ResourceManager.GetString("PPO_Profile_used", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Subnet mask.
        /// </summary>
        internal static string Subnetmask {
            get {
                return ResourceManager.GetString("Subnetmask", resourceCulture);
            }
        }
    }
}
