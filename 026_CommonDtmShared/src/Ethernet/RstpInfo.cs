using System;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Encapsulates Rstp EventId's.
    /// </summary>
    public class RstpInfo
    {
        /// <summary>
        /// Event ID to the get the Rstp params info such as FS value.
        /// </summary>
        public const string GetRstpInfo = "GetRstpInfo";
        
        /// <summary>
        /// Event ID to enable Rstp.
        /// </summary>
        public const string EnableRstp = "EnableRstp";

        /// <summary>
        /// Event ID to the get Rstp status
        /// </summary>
        public const string RstpStatus = "RSTPState";

        /// <summary>
        /// Bridge priority
        /// </summary>
        public const string BridgePriority = "BridgePriority";
        

        /// <summary>
        /// Hello Time
        /// </summary>
        public const string HelloTime = "HelloTime";

        /// <summary>
        /// Max Age Time
        /// </summary>
        public const string MaxAgeTime = "MaxAgeTime";

  
        /// <summary>
        /// Port 1 priority
        /// </summary>
        public const string Port1Priority = "Port1Priority";

        /// <summary>
        /// Port 1 path cost
        /// </summary>
        public const string Port1PathCost = "Port1PathCost";

        /// <summary>
        /// Port 1 select
        /// </summary>
        public const string Port1Select = "Port1Select";

        /// <summary>
        /// Port 2 priority
        /// </summary>
        public const string Port2Priority = "Port2Priority";

        /// <summary>
        /// Port 2 path cost
        /// </summary>
        public const string Port2PathCost = "Port2PathCost";

        /// <summary>
        /// Port 2 select
        /// </summary>
        public const string Port2Select = "Port2Select";
    }

    /// <summary>
    /// Encapsulates information about the device and the data shared to UI.
    /// </summary>
    [Serializable]
    public class RSTPData
    {
        /// <summary>
        /// Value read from the device, with flags and the target control for the RSTP editor.
        /// </summary>
        public string currentValue;
        public bool isDirectMode;
        public bool modifiedValue;
        public string uiControl;
        public object uiValue;
    }
}
