namespace OpalDeviceServicesV1.Print
{
    /// <summary>
    /// 工程参数信息
    /// </summary>
    internal struct DeviceParam
    {
        /// <summary>
        /// 参数符号
        /// </summary>
        public string Code;

        /// <summary>
        /// 参数描述
        /// </summary>
        public string Description;

        /// <summary>
        /// 参数逻辑地址
        /// </summary> 
        public string LogicalAddress;
    }
}
