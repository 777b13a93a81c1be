using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

namespace OpalSafetyParametersManagerBrick
{
    public class SafetyParametersManagerBrick : ParametersManagerBrick
    {
        private const string SystemBrickPath = "OPAL#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string O3SV_PATH = "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_O3SV";
        private const string TOPOLOGY_PROVIDER_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
		private const string MDL_path = "MDL#DeviceParameters|CFG#RAM|";
		
		private const string SM_Version_PATH = "MDL#Topology|CFG#OB3_Temp|PRM#OB3_Identification|ATB#OB3_SM_Version";
		private const string SM_Current_Version_PATH = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_SM_Version";

        /// <summary>
		/// Search in the Topology model the O3SV value
		/// and update it in the device model and the topology model
		/// </summary>
		protected override void OnInitialize()
        {
            base.OnInitialize();

            // A null result stays null and the topology update below is skipped; an element that
            // is not a SystemDeviceBrick makes the cast throw.
            SystemDeviceBrick systemDeviceBrick = (SystemDeviceBrick)(base.kernel?.ElementsProvider
                    ?.GetElement<DeviceBrick>(SystemBrickPath));

			var paramManagerBrick = base.kernel?.ElementsProvider
                    ?.GetElement<ParametersManagerBrick>(TOPOLOGY_PROVIDER_PATH);

			// When the O3SV attribute cannot be found, neither model is written.
			if (paramManagerBrick?.GetElement(O3SV_PATH) is IAttribute attribute)
            {
                ushort uVal = 1;
                // An empty or non-numeric O3SV is written as 1.
                if (!ushort.TryParse(attribute.AsString(), out uVal)) uVal = 1;
                UpdateValueInModel("O3SV", uVal);
				
				UpdateValueInTopologyModel(systemDeviceBrick, uVal);
            }
        }

        /// <summary>
        /// Disables the Safety dependencies while the data is loaded
        /// and enables them again afterwards.
        /// </summary>
        /// <param name="dataElement"></param>
        /// get the systemDeviceBrick
        /// set the dependency of Safety to false
        /// Call base.LoadingData
		/// then at the end set the dependency of safety to true		
        protected override void LoadingData(XmlElement dataElement)
        {
            // A null element loads nothing and leaves the Safety dependencies as they are.
            if(dataElement == null) return;

			SystemDeviceBrick systemDeviceBrick = (SystemDeviceBrick)(base.kernel?.ElementsProvider
                   ?.GetElement<DeviceBrick>(SystemBrickPath));

			if(systemDeviceBrick != null)
			{
				// Safety rules are disabled only when the group exists, so that setting the loaded
				// values does not trigger them one by one.
				if(systemDeviceBrick.dependenciesEngine != null && systemDeviceBrick.dependenciesEngine.GroupExists("Safety"))
					systemDeviceBrick.dependenciesEngine.DisableDependencies("Safety");
			}
			
			try
			{
				base.LoadingData(dataElement);
			}
			finally
			{
			
			if(systemDeviceBrick != null)
			{
				// Same check as before loading, so only a group that could have been disabled is
				// enabled again.
				if(systemDeviceBrick.dependenciesEngine != null && systemDeviceBrick.dependenciesEngine.GroupExists("Safety"))
					systemDeviceBrick.dependenciesEngine.EnableDependencies("Safety");
			}
			}
        }

        /// <summary>
        /// Update a parameter of the device model.
		///
		/// we update the parameter in the DeviceModule.CD.ParameterModel
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="value"></param>
        public void UpdateValueInModel(string paramId, ushort value)
        {
            // The parameter model path is prefixed with the kernel's domain id.
            if (base.kernel?.ElementsProvider?.GetElement<ParametersManagerBrick>(string.Concat(base.kernel.DomainId, DeviceModuleElementId)) is ParametersManagerBrick paramManagerBrick)
            {
                string paramPath = string.Concat("PRM#", paramId);

				// For "O3SV" the path is "MDL#DeviceParameters|CFG#RAM|PRM#O3SV|ATB#Value"; a
				// missing attribute is skipped without error.
				if(paramManagerBrick.GetElement(string.Concat(MDL_path, paramPath, "|ATB#Value")) is IAttribute attribute)
				{
					attribute.ChangeFrom(this, value, true);
				}
            }
        }
		
		/// <summary>
		/// Update the SM_Version in the topology model
		/// 
		/// SM_Version and SM_Current_Version
		/// </summary>
		/// <param name="systemDeviceBrick"></param>
		/// <param name="value"></param>
		public void UpdateValueInTopologyModel(SystemDeviceBrick systemDeviceBrick, ushort value)
		{
			if(systemDeviceBrick != null && systemDeviceBrick.ParametersManager != null)
			{
				// Both the template and the current topology entries get the same value; either
				// one is skipped if it is absent.
				systemDeviceBrick.ParametersManager.GetAttribute(SM_Version_PATH)?.ChangeFrom(this, value, true);
				systemDeviceBrick.ParametersManager.GetAttribute(SM_Current_Version_PATH)?.ChangeFrom(this, value, true);
			}
		}
    }
}
